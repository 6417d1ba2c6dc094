/*
 * Panel for the get-players tab, where the character shop is paged one character per page.
 * RebuildShop fills the shop from the Items character list and opens it on the character in the
 * chosen team slot. SetPlayer puts that slot's player name in the label, and UpdateAllCharacters
 * redraws every page after a purchase or a deploy.
 */
using System;
using System.Collections.Generic;
using GameEngine;
using UnityEngine;
using UnityEngine.UI;

public class PanelChangePlayers : MonoBehaviour {
    public GameEngineShopPanel shopPanel;
    public Text labelPlayer;

    /// <summary>One page per character, opened on the character that the slot holds.</summary>
    public void RebuildShop(TeamDefinition teamDefinition, int playerIndex)
        {
        List<CharacterDefinition> characters = GameEngineSingleton<Items>.Instance.characters;
        // IndexOf gives -1 when the slot has no character (characterDefinition is null until an
        // instance is assigned) or the character is not in the list, so Math.Max sends both cases
        // to page 0.
        shopPanel.SetItems(characters, Math.Max(0, characters.IndexOf(teamDefinition.players[playerIndex].characterDefinition)));
        }

    public void SetPlayer(PlayerDefinition playerDefinition)
        {
        labelPlayer.text = playerDefinition.name;
        }

    public void UpdateAllCharacters(PlayerDefinition playerDefinition)
        {
        foreach(Transform page in shopPanel.snapScrollView.content)
            {
            // Each child of the content must carry a GameEngineShopItem, such as
            // ShopItemCharacter, whose UpdateContent redraws the price and the owned count.
            page.GetComponent<GameEngineShopItem>().UpdateContent();
            }
        }
}
