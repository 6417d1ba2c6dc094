/*
 * Shows a reward as a pushed menu: Show records the reward, resets the buttons and pushes itself.
 * The reward item then fills the text, may add buttons and hands over the items at once.
 */
using System;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace GameEngine {

    /// <summary>Shows a reward; the item that handles the reward adds its own buttons.</summary>
    public class GameEngineRewardPopup : GameEngineMenu {
        public Text labelItems;
        public Button buttonDefault;
        public Transform panelButtons;
        public RewardButton prefabButton;

        public GameEnginePlayerAccountReward reward;

        public void Show(GameEnginePlayerAccountReward reward, GameEngineRewardItem rewardItem)
            {
            this.reward = reward;
            buttonDefault.gameObject.SetActive(true);
            // Old handler buttons are destroyed, so each showing starts with only the default
            // button.
            foreach(Transform button in panelButtons)
                {
                Destroy(button.gameObject);
                }
            // Pushed before the handler runs, so buttons it adds through AddButton land on the top
            // menu.
            GameEngineMenuManager.menuManager.PushMenu(this);
            rewardItem.SetMetadata(this);
            rewardItem.OnConsumedReward(this, reward);
            }

        public void AddButton(string text, Action onClick)
            {
            RewardButton button = Instantiate(prefabButton.gameObject).GetComponent<RewardButton>();
            button.transform.SetParent(panelButtons);
            button.labelText.text = text;
            button.onClick = onClick;
            }

        public void OnDefaultClicked()
            {
            GameEngineMenuManager.menuManager.PopMenu(false);
            }
    }
}
