/*
 * Groups the league picker and the team list of the team tab.
 */
using UnityEngine;

public class PanelEditTeamLeague : MonoBehaviour {
    public PanelTeamLeagueSelectLeague panelLeagueSelect;
    public PanelEditTeam panelTeamSelect;
}
