/*
 * Small button for one player slot. It shows the name with the character in brackets, passes
 * clicks on to a handler, and replays an effect on deploy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerNodeSmall : MonoBehaviour {
    public Text labelName;
    public GameObject particleDeployed;
    public PlayerDefinition playerDefinition;
    public bool selected;
    public bool fadeIfNotSelected;

    public Action<PlayerNodeSmall> onPlayerNodeClicked;

    public void SetPlayer(PlayerDefinition playerDefinition)
        {
        this.playerDefinition = playerDefinition;
        // Example: Adams with a Keeper assigned reads "Adams (Keeper)", while a slot with no
        // instance shows the name alone.
        labelName.text = playerDefinition.name + (playerDefinition.IsPurchased() ? " (" + playerDefinition.characterDefinition.itemName + ")" : "");
        }

    public void OnClicked()
        {
        // The handler is called without a null check and must be set before the button is clicked.
        onPlayerNodeClicked(this);
        }

    public void Deployed()
        {
        // Switching the effect off before switching it on restarts it even when it was already
        // showing.
        particleDeployed.SetActive(false);
        particleDeployed.SetActive(true);
        }
}
