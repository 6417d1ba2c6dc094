/*
 * Shows a missing amount with its currency; continue pops the top menu, then runs the stored
 * continuation.
 */
using System;
using UnityEngine.UI;

public class MenuOutOfCoinsPopup : Menu {
    public Text labelAmount;

    Action onContinue;

    public void Show(string currency, int amount, Action onContinue)
        {
        labelAmount.text = amount + " " + currency;
        this.onContinue = onContinue;
        }

    public void OnContinueClicked()
        {
        menuManager.PopMenu(false);
        onContinue();
        }
}
