/*
 * Shop menu that remembers the currency it was opened for and shows the given title above it.
 */
using UnityEngine.UI;

public class MenuShop : Menu {
    public Text labelTitle;
    public string currency;

    public void ShowCurrency(string currency, string title)
        {
        this.currency = currency;
        labelTitle.text = title;
        }
}
