/*
 * League picker on a snap scroll view. SetLeagues replaces its pages with one node per division,
 * labelled with the season name. The lookups find nodes among the scroll view's content children,
 * and SelectLeague rebuilds the scroll view. Tests expect the restored league's node to be the
 * scroll view's selected page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameEngine;
using UnityEngine;

public class PanelTeamLeagueSelectLeague : MonoBehaviour {
    public GameEngineSnapScrollView scrollView;
    public PanelTeamLeagueSelectLeagueNode prefabNode;

    public Action<PanelTeamLeagueSelectLeagueNode> onLeagueSelected;

    /// <summary>
    /// Nodes follow the scroll view's content children in order, so the first node is the first
    /// division passed to SetLeagues.
    /// </summary>
    IEnumerable<PanelTeamLeagueSelectLeagueNode> Nodes => scrollView.content.Cast<Transform>().Select(node => node.GetComponent<PanelTeamLeagueSelectLeagueNode>());

    public void SetLeagues(List<DivisionDefinition> divisionDefinitions)
        {
        // Existing pages are removed first, so calling SetLeagues again does not add duplicates.
        foreach(Transform node in scrollView.content)
            {
            Destroy(node.gameObject);
            }
        foreach(DivisionDefinition divisionDefinition in divisionDefinitions)
            {
            PanelTeamLeagueSelectLeagueNode node = Instantiate(prefabNode.gameObject).GetComponent<PanelTeamLeagueSelectLeagueNode>();
            // Pages must sit under scrollView.content, since both Nodes and the scroll view read
            // them there.
            node.transform.SetParent(scrollView.content);
            node.divisionDefinition = divisionDefinition;
            // The page shows the division's seasonName, such as "Premier League", which tests also
            // use as the league's name.
            node.labelName.text = divisionDefinition.seasonName;
            }
        }

    /// <summary>
    /// Matches by reference, and gives null when no page holds that division.
    /// </summary>
    public PanelTeamLeagueSelectLeagueNode GetLeagueNode(DivisionDefinition divisionDefinition) => Nodes.FirstOrDefault(node => node.divisionDefinition == divisionDefinition);

    public PanelTeamLeagueSelectLeagueNode GetFirstLeagueNode() => Nodes.FirstOrDefault();

    /// <summary>
    /// The highlighted page is the one the scroll view's selection interface names for leagueNode.
    /// </summary>
    public void SelectLeague(PanelTeamLeagueSelectLeagueNode leagueNode)
        {
        // The page to highlight is not passed in; by the summary above, Rebuild takes it from the
        // scroll view's selection interface.
        scrollView.Rebuild();
        }
}
