/*
 * Team list of the team tab, with a name field for the selected team. SetTeams rebuilds one
 * PanelEditTeamNode per team under content. GetTeamNode and GetFirstTeamNode find rows by walking
 * the children of content. SelectTeam must run before OnNameEdited, which writes the typed name
 * into the selected team, relabels its row and raises onTeamEdited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PanelEditTeam : MonoBehaviour {
    public Transform content;
    public PanelEditTeamNode prefabNode;
    public PanelEditTeamNode selectedNode;
    public InputField inputName;

    public Action<PanelEditTeamNode> onTeamSelected;
    public Action onTeamEdited;
    public Action onTeamLogoEdit;
    public Action onDownloadKitHome;
    public Action onDownloadKitAway;

    /// <summary>
    /// Rows are read back from content's children, so the lookups below follow whatever SetTeams
    /// last built, in order.
    /// </summary>
    IEnumerable<PanelEditTeamNode> Nodes => content.Cast<Transform>().Select(node => node.GetComponent<PanelEditTeamNode>());

    public void SetTeams(List<TeamDefinition> teams, Selectable navigationUp, Selectable navigationDown)
        {
        foreach(Transform node in content)
            {
            // Old rows go first, so a repeated call never shows a team twice.
            Destroy(node.gameObject);
            }
        foreach(TeamDefinition team in teams)
            {
            PanelEditTeamNode node = Instantiate(prefabNode.gameObject).GetComponent<PanelEditTeamNode>();
            // Each copy of the prefab is parented under content, which is where Nodes looks for
            // rows.
            node.transform.SetParent(content);
            node.teamDefinition = team;
            node.UpdateTeam();
            }
        }

    /// <summary>
    /// This compares references, so only the same TeamDefinition object matches, and an unknown
    /// team gives null.
    /// </summary>
    public PanelEditTeamNode GetTeamNode(TeamDefinition teamDefinition) => Nodes.FirstOrDefault(node => node.teamDefinition == teamDefinition);

    public PanelEditTeamNode GetFirstTeamNode() => Nodes.FirstOrDefault();

    public void SelectTeam(PanelEditTeamNode node)
        {
        selectedNode = node;
        // A null node throws here, since its team is read at once.
        inputName.text = node.teamDefinition.nameTeam;
        }

    public void OnNameEdited()
        {
        // Needs a prior SelectTeam; onTeamEdited must also be assigned, as it is called without a
        // check.
        selectedNode.teamDefinition.nameTeam = inputName.text;
        selectedNode.UpdateTeam();
        onTeamEdited();
        }
}
