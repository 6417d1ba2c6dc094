using System.Collections.Generic;
using System.Linq;

namespace GameEngine {

    /// <summary>Handles one kind of reward in the reward popup.</summary>
    [System.Serializable]
    public class GameEngineRewardItem {
        /// <summary>Shows the names of the reward's known items.</summary>
        public virtual void SetMetadata(GameEngineRewardPopup popup)
            {
            popup.labelItems.text = string.Join(", ", popup.reward.Items.Select(GameEngineSingleton<Items>.Instance.GetItemDefinitionByID).Where(item => item != null).Select(item => item.itemName));
            }

        /// <summary>Gives the player the reward's known items.</summary>
        public virtual void OnConsumedReward(GameEngineRewardPopup popup, GameEnginePlayerAccountReward reward)
            {
            foreach(string itemId in reward.Items)
                {
                GameEngineItemDefinition item = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(itemId);
                if(item != null)
                    {
                    GameEngineSingleton<PlayerAccount>.Instance.AddItem(item);
                    }
                }
            }
    }

    public class GameEnginePlayerAccountReward {
        public List<string> Items = new List<string>();
    }
}
