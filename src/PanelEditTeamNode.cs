/*
 * One row of the team list: its team, its name label, and buttons for the logo and the home and
 * away kits.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelEditTeamNode : MonoBehaviour {
    public Text labelName;
    public Button buttonLogo;
    public Button buttonTeamHome;
    public Button buttonTeamAway;
    public TeamDefinition teamDefinition;

    public void UpdateTeam()
        {
        labelName.text = teamDefinition.nameTeam;
        }
}
