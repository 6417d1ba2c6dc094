/*
 * Rebuilds the shop's pages from a list of items and selects one. Existing page objects are
 * destroyed, each item gets a copy of the prefab linked to its store item and the panel's shop
 * interface, and the given page is selected.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine {

    public class GameEngineShopPanel : MonoBehaviour {
        public GameEngineSnapScrollView snapScrollView;
        public GameEngineShopItem prefabItem;
        public GameEngineShopItemInterface menuShopInterface;

        public void SetItems(IEnumerable<GameEngineItemDefinition> items, int page)
            {
            foreach(Transform node in snapScrollView.content)
                {
                Destroy(node.gameObject);
                }
            foreach(GameEngineItemDefinition item in items)
                {
                GameEngineShopItem shopItem = Instantiate(prefabItem.gameObject).GetComponent<GameEngineShopItem>();
                shopItem.transform.SetParent(snapScrollView.content);
                shopItem.storeItem = new GameEngineStoreItem { itemDefinition = item };
                shopItem.shopInterface = menuShopInterface;
                shopItem.UpdateContent();
                }
            // An index outside the pages leaves no page selected.
            snapScrollView.SelectPage(page);
            }
    }
}
