/*
 * Menu whose left button just pops it and whose right button pops it, then runs onRightButton;
 * closing acts as whichever button onCloseIsLeft picks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Dialog : Menu {
    public Text labelHeader;
    public Text labelTitle;
    public Text labelButtonLeft;
    public GameObject panelButtonLeft;
    public GameObject panelButtonRight;

    public Action onRightButton;
    public bool onCloseIsLeft;

    public void OnLeftButtonClicked()
        {
        menuManager.PopMenu(false);
        }

    public void OnRightButtonClicked()
        {
        menuManager.PopMenu(false);
        // Runs after popping, so the callback sees the menu beneath as the top one.
        onRightButton?.Invoke();
        }

    public void OnCloseClicked()
        {
        if(onCloseIsLeft)
            {
            OnLeftButtonClicked();
            }
        else
            {
            OnRightButtonClicked();
            }
        }
}
