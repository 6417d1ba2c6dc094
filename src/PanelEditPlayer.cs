/*
 * Name editor for one player: SetPlayer loads the name, and OnNameEdited writes the typed text
 * back and reports the player.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelEditPlayer : MonoBehaviour {
    public InputField inputName;
    public PlayerDefinition playerDefinition;

    public Action<PlayerDefinition> onPlayerEdited;

    public void SetPlayer(PlayerDefinition playerDefinition)
        {
        this.playerDefinition = playerDefinition;
        inputName.text = playerDefinition.name;
        }

    public void OnNameEdited()
        {
        // The shared PlayerDefinition changes first, so the handler already sees the new name.
        playerDefinition.name = inputName.text;
        // onPlayerEdited is called without a null check and must be assigned before a name edit.
        onPlayerEdited(playerDefinition);
        }
}
