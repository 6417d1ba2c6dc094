/*
 * Gives game menus the shared manager typed as MenuManager.
 */
using GameEngine;

public class Menu : GameEngineMenu {
    public MenuManager menuManager => (MenuManager)GameEngineMenuManager.menuManager;
}
