/*
 * Shop entries buy their item through the account singleton and tell the owning shop interface the
 * outcome; subclasses redraw themselves through UpdateContent.
 */
using UnityEngine;

namespace GameEngine {

    public interface GameEngineShopItemInterface {
        void ShopItemInterfaceOnItemPurchased(GameEngineShopItem item);
        void ShopItemInterfaceOnInsufficientFunds(GameEngineShopItem item, string currency, int amount);
    }

    public class GameEngineStoreItem {
        public GameEngineItemDefinition itemDefinition;
    }

    public abstract class GameEngineShopItem : MonoBehaviour {
        public GameEngineStoreItem storeItem;
        public GameEngineShopItemInterface shopInterface;

        public abstract void UpdateContent();

        /// <summary>Buys one copy with the account's virtual currency, or reports the shortfall.</summary>
        public void OnPurchaseClicked()
            {
            GameEngineItemDefinition item = storeItem.itemDefinition;
            // A balance equal to the price is enough; below it, the interface gets the currency
            // and the full price, and nothing is bought.
            if(GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance(item.currency) < item.price)
                {
                shopInterface.ShopItemInterfaceOnInsufficientFunds(this, item.currency, item.price);
                return;
                }
            // The entry is redrawn before the interface hears of the purchase.
            GameEngineSingleton<PlayerAccount>.Instance.Purchase(item);
            UpdateContent();
            shopInterface.ShopItemInterfaceOnItemPurchased(this);
            }
    }
}
