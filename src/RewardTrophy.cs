/*
 * Reward item for trophies. When it is shown in a reward popup, it swaps the default button for
 * one that leads to the hall of fame menu. When the reward is consumed, it sends one analytics
 * event for each granted item that is a trophy.
 */
using GameEngine;
using Gameplay;
using UnityEngine.UI;

[System.Serializable]
public class RewardTrophy : GameEngineRewardItem
{
  public override void SetMetadata(GameEngineRewardPopup popup)
  {
    base.SetMetadata(popup);
    // The default button is hidden so that the added hall-of-fame button stands in its place.
    popup.buttonDefault.gameObject.SetActive(false);
    ((MenuManager) GameEngineMenuManager.menuManager).menuRewardPopup.AddButton("ADD TO HALL OF FAME", () =>
    {
      GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
      // If the hall of fame is already open, only the popup is popped instead of opening that menu
      // again.
      if (!((MenuManager) GameEngineMenuManager.menuManager).menuHallOfFame.IsOpen)
      {
        GameEngineMenuManager.menuManager.PopMenu(true);
        GameEngineMenuManager.menuManager.ShowMenu(((MenuManager) GameEngineMenuManager.menuManager).menuHallOfFame);
      }
      else
        GameEngineMenuManager.menuManager.PopMenu(false);
    });
  }

  public override void OnConsumedReward(GameEngineRewardPopup popup, GameEnginePlayerAccountReward reward)
  {
    base.OnConsumedReward(popup, reward);
    // A null or empty item list has nothing to report.
    if (reward.Items == null || reward.Items.Count <= 0)
      return;
    foreach (string itemId in reward.Items)
    {
      GameEngineItemDefinition definition = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(itemId);
      if (definition == null)
        continue;
      // Unknown ids and non-trophy items are skipped. A trophy named Gold sends
      // "Trophy:Unlocked:Gold".
      TrophyDefinition trophy = definition as TrophyDefinition;
      if (trophy != null)
        GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Trophy:Unlocked:" + trophy.itemName);
    }
  }
}
