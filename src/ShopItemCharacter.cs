/*
 * Shop page for one character: the name, the price with its currency, the number of copies owned,
 * and an owned effect.
 */
using GameEngine;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemCharacter : GameEngineShopItem {
    public Text labelName;
    public Text labelPrice;
    public Text labelOwnCount;
    public GameObject particleOwn;
    public Button buttonPurchase;
    public Button buttonArea;

    public override void UpdateContent()
        {
        GameEngineItemDefinition item = storeItem.itemDefinition;
        // The owned count is the number of instances of the item, so it grows with each purchase.
        int owned = item.instances.Count;
        labelName.text = item.itemName;
        // Price comes before the currency code, so a price of 100 in CN reads "100 CN".
        labelPrice.text = item.price + " " + item.currency;
        labelOwnCount.text = owned.ToString();
        // The owned effect appears only while at least one copy is owned.
        particleOwn.SetActive(owned > 0);
        }
}
