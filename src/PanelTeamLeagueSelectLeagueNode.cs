/*
 * One page of the league picker: its division and the label showing its season name.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelTeamLeagueSelectLeagueNode : MonoBehaviour {
    public Text labelName;
    public DivisionDefinition divisionDefinition;
}
