/*
 * Menus sit on a stack. ShowMenu clears the stack and adds a history entry, PushMenu layers a menu
 * over the current one, PopMenu closes the top, and BackMenu reshows the previous history entry.
 * Each stack entry carries its own closing callbacks, run when it is popped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine {

    /// <summary>
    /// Keeps the stack of open menus (a shown menu with what is pushed over it) and the shown menus
    /// that BackMenu returns to.
    /// </summary>
    public class GameEngineMenuManager : MonoBehaviour {
        public static GameEngineMenuManager menuManager;

        readonly List<(GameEngineMenu menu, Action onClosing, Action onClosed)> openMenus = new List<(GameEngineMenu, Action, Action)>();
        readonly List<GameEngineMenu> history = new List<GameEngineMenu>();

        /// <summary>
        /// Null while no menu is open.
        /// </summary>
        public GameEngineMenu TopMenu => openMenus.Count > 0 ? openMenus[^1].menu : null;

        public void ShowMenu(GameEngineMenu menu, Action onOpening = null, Action onOpened = null, Action onClosing = null, Action onClosed = null)
            {
            while(openMenus.Count > 0)
                {
                PopMenu(true);
                }
            history.Add(menu);
            PushMenu(menu, onOpening, onOpened, onClosing, onClosed);
            }

        public void PushMenu(GameEngineMenu menu, Action onOpening = null, Action onOpened = null, Action onClosing = null, Action onClosed = null)
            {
            // Added before Open, so TopMenu already names the new menu inside its opening hooks.
            openMenus.Add((menu, onClosing, onClosed));
            onOpening?.Invoke();
            menu.Open();
            onOpened?.Invoke();
            }

        public void PopMenu(bool immediate)
            {
            // Needs at least one open menu; the entry is removed before its callbacks run, so
            // during closing TopMenu is the menu below.
            var top = openMenus[^1];
            openMenus.RemoveAt(openMenus.Count - 1);
            top.onClosing?.Invoke();
            top.menu.Close();
            top.onClosed?.Invoke();
            }

        public void BackMenu()
            {
            // Drops the current entry, then the previous one as well because ShowMenu adds it
            // back: game then editor becomes just game, with the game menu shown.
            history.RemoveAt(history.Count - 1);
            if(history.Count > 0)
                {
                GameEngineMenu previous = history[^1];
                history.RemoveAt(history.Count - 1);
                ShowMenu(previous);
                }
            }
    }
}
