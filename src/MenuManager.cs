/*
 * Adds the game-mode, reward and hall-of-fame menus to the base manager.
 */
using GameEngine;

public class MenuManager : GameEngineMenuManager {
    public Menu menuGameMode;
    public GameEngineRewardPopup menuRewardPopup;
    public Menu menuHallOfFame;
}
