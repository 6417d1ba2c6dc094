/*
 * Drives a three-tab team editor: pick a league and team, edit individual players, or swap players
 * for characters bought in a shop. The league choice is persisted under the storage key
 * "TeamEditor_Division", and each league's chosen team under
 * "TeamEditor_Division"+seasonName+"_Team". BuildLeagueNodes reads both keys back on every open to
 * restore the selection. selectedTeam is the shared state most handlers read, and SelectTeam and
 * UpdateSelectedTeam refresh the eleven player nodes and kit previews from it. The only record of
 * the active player is the selected flag on a node. Logo and kit downloads go through
 * panelDownload, whose type field decides which file is written and where focus returns.
 */
using System.IO;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using GameEngine;
using UnityEngine.UI;
using TMPro;

public class MenuTeamEditor : Menu, GameEngineShopItemInterface, IGameEngineSnapScrollViewSelection {

    /// <summary>
    /// Each value maps to one of the three panels; ShowTab switches between them and records the
    /// choice in lastTab so the next open restores it.
    /// </summary>
    public enum Tab {
        SelectTeam,
        EditPlayer,
        ChangePlayers
    };

    public Dialog prefabDialog;
    
    public Menu menuGameModeSelect;
    public Menu menuGameSettings;
    
    public MenuOutOfCoinsPopup menuOutOfCoinsPopup;    
    public MenuShop menuItems;
    public MenuPlayerEditor menuPlayerEditor;

    public Text labelHeader;
    public Text labelHeaderSmall;

    public PanelEditTeamLeague    panelEditTeamLeague;

    public PanelEditPlayer        panelEditPlayer;
    public PanelChangePlayers     panelChangePlayers;

    public Transform              panelPlayerNodes;
    
    public PanelTeamLeagueSelectLeague     panelTeamLeagueSelectLeague;
    public PanelEditTeam                panelEditTeam;

    public PanelTeamLeagueSelectLeagueNode selectedLeague;
    public PanelEditTeamNode               selectedTeam;

    public PanelPriceInfo               panelPriceInfo;

    public Button                       buttonReset;

    public RectTransform                scrollIndicatorTeams;
    public RectTransform                scrollIndicatorLeagues;
    public RectTransform                scrollIndicatorCharacters;

    public Button                       buttonEditTeam;
    public Button                       buttonChangePlayer;
    public Button                       buttonEditPlayer;
    public Button                       buttonDeployPlayer;

    /// <summary>
    /// Every loop in this class indexes entries 0 to 10, so the array must hold at least eleven
    /// nodes, matching the eleven players of a team definition. The selected flag on these nodes is
    /// the only record of which player is being edited or changed.
    /// </summary>
    public PlayerNodeSmall[]            playerNodes;

    //-------------------------------------------------------------------------

    public Tab                          lastTab = Tab.SelectTeam;

    public AudioClip                    audioClipPurchased;

    public GameObject                   teamDressPreviewLeft;
    public GameObject                   teamDressPreviewRight;

    public GameEngineAnimatedCharacter  characterLeft;
    public GameEngineAnimatedCharacter  characterRight;

    public PanelDownload                panelDownload;

    /// <summary>
    /// Right-navigation target from a character's purchase area when the deploy button is not
    /// interactable, so gamepad focus still has somewhere to go.
    /// </summary>
    public RectTransform                playerNode1;

    //-------------------------------------------------------------------------

    public void Awake()
    {
        base.Awake();

        // Subscribed once in Awake rather than in OnMenuOpening, so repeated opens of the menu do
        // not add the handler again.
        panelChangePlayers.shopPanel.snapScrollView.onPageChange += OnCharacterPageChanged;
    }
	
	/// <summary>
	/// The interfaces and the edit callback are connected on every open. The leagues are built
	/// before the last tab is shown, so that tab's contents and selection reflect the restored team.
	/// </summary>
	public override void OnMenuOpening()
        {
        base.OnMenuOpening();

        // Hides any download panel left open on a previous visit, so the menu never opens with the
        // URL prompt showing.
        panelDownload.gameObject.SetActive(false);
        
        // The two kit previews are shown only while this menu is open; OnMenuClosed hides them
        // again.
        teamDressPreviewLeft.gameObject.SetActive(true);
        teamDressPreviewRight.gameObject.SetActive(true);
        
        panelEditTeamLeague.panelLeagueSelect.scrollView.selectionInterface = this;
        panelChangePlayers.shopPanel.menuShopInterface = this;

        // Plain assignment rather than +=, so reopening replaces the callback instead of stacking
        // copies.
        panelEditPlayer.onPlayerEdited = OnPlayerEdited;

        BuildLeagueNodes();
        
        ShowTab(lastTab);
        
        VerifySelection();
    }

    public override void OnMenuClose()
        {
        base.OnMenuClose();
        }

    public override void OnMenuClosed()
        {
        // Hidden before base.OnMenuClosed, mirroring the activation in OnMenuOpening.
        teamDressPreviewLeft.gameObject.SetActive(false);
        teamDressPreviewRight.gameObject.SetActive(false);

        base.OnMenuClosed();
    }

    /// <summary>
    /// Stores the division containing the given team and that team as the division's remembered
    /// choice, so the next BuildLeagueNodes (for example on the next open) restores it. It does not
    /// call Save itself.
    /// </summary>
    public void Select(TeamDefinition teamDefinition)
        {
        List<DivisionDefinition> divisionDefinitions = GameEngineSingleton<GameProfile>.Instance.GetQuickGameDefinitions();
        foreach(DivisionDefinition divisionDefinition in divisionDefinitions)
            {
            foreach(TeamDefinition tdef in divisionDefinition.teams)
                {
                // Teams are matched by uniqueID, not by reference. The break leaves only the inner
                // team loop, so the outer loop keeps scanning the remaining divisions.
                if(teamDefinition.uniqueID == tdef.uniqueID)
                    {
                    GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditor_Division", divisionDefinition.seasonName);
                    GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditor_Division" + divisionDefinition.seasonName + "_Team", teamDefinition.uniqueID);
                    break;
                    }
                }
            }
        }

    public void ShowTab(Tab tab)
        {
        // Each case shows its panel and sets the header. lastTab is written only after the switch,
        // so the tab is remembered even if it was entered through this method from OnMenuOpening.
        switch(tab)
            {
            case Tab.SelectTeam:
                ShowEditTeam();
                labelHeader.text = "EDIT YOUR TEAM";
                break;
            case Tab.EditPlayer:
                ShowEditPlayers();
                
                // ShowEditPlayers selects no node itself, so the node already flagged as selected
                // is reused, or node 0 when none is.
                int playerToSelect = GetPlayerToSelect();
                SelectEditPlayer(playerNodes[playerToSelect]);

                labelHeader.text = "EDIT PLAYERS";
                break;
            case Tab.ChangePlayers:
                labelHeader.text = "GET PLAYERS";
                ShowChangePlayers();
                break;
        }

        lastTab = tab;
        }
    
    /// <summary>
    /// The active tab's button is drawn white and the other two grey. ShowChangePlayers and
    /// ShowEditPlayers use the same scheme.
    /// </summary>
    public void ShowEditTeam()
        {
        buttonEditTeam.targetGraphic.color      = Color.white;
        buttonChangePlayer.targetGraphic.color  = Color.gray;
        buttonEditPlayer.targetGraphic.color    = Color.gray;
        
        panelEditTeamLeague.gameObject.SetActive(true);            
        panelEditPlayer.gameObject.SetActive(false);
        panelChangePlayers.gameObject.SetActive(false);
        panelPlayerNodes.gameObject.SetActive(false);

        scrollIndicatorLeagues.gameObject.SetActive(true);
        scrollIndicatorTeams.gameObject.SetActive(true);
        scrollIndicatorCharacters.gameObject.SetActive(false);
        
        // UpdateSelectedTeam clears every node's selected flag. After visiting this tab, the next
        // player tab therefore starts at player 0.
        UpdateSelectedTeam();
        }
    
    public void ShowChangePlayers()
        {
        buttonEditTeam.targetGraphic.color      = Color.gray;
        buttonChangePlayer.targetGraphic.color  = Color.white;
        buttonEditPlayer.targetGraphic.color    = Color.gray;

        panelEditTeamLeague.gameObject.SetActive(false);
        panelEditPlayer.gameObject.SetActive(false);
        panelPlayerNodes.gameObject.SetActive(true);
        panelChangePlayers.gameObject.SetActive(true);
        buttonReset.gameObject.SetActive(false);
        scrollIndicatorLeagues.gameObject.SetActive(false);
        scrollIndicatorTeams.gameObject.SetActive(false);
        scrollIndicatorCharacters.gameObject.SetActive(true);

        // The shop is rebuilt for this player before SelectChangePlayer runs. SelectChangePlayer
        // computes the deploy button state and navigation from whatever character the rebuilt snap
        // view has selected.
        int playerToSelect = GetPlayerToSelect();
        panelChangePlayers.RebuildShop(selectedTeam.teamDefinition, playerToSelect);
        SelectChangePlayer(playerNodes[playerToSelect]);
        }
    
    public void ShowEditPlayers()
        {
        buttonEditTeam.targetGraphic.color      = Color.gray;
        buttonChangePlayer.targetGraphic.color  = Color.gray;
        buttonEditPlayer.targetGraphic.color    = Color.white;

        panelEditTeamLeague.gameObject.SetActive(false);
        panelChangePlayers.gameObject.SetActive(false);
        panelPlayerNodes.gameObject.SetActive(true);
        panelEditPlayer.gameObject.SetActive(true);
        buttonReset.gameObject.SetActive(false);

        scrollIndicatorLeagues.gameObject.SetActive(false);
        scrollIndicatorTeams.gameObject.SetActive(false);
        scrollIndicatorCharacters.gameObject.SetActive(false);
        }
    
    public void OnEditTeamClicked()
        {
        // Each tab button plays the click sound and goes through ShowTab, so lastTab and the
        // header stay in step with the visible panel.
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        
        ShowTab(Tab.SelectTeam);
        }
    
    /// <summary>
    /// Returns the index of the first selected node among the eleven, or 0 when none is selected,
    /// so callers can always index playerNodes with the result. Example: node 4 flagged gives 4; no
    /// flags gives 0.
    /// </summary>
    public int GetPlayerToSelect()
        {
        for(int i=0; i<11; ++i)
            {
            if(playerNodes[i].selected)
                {
                return i;
                }
            }
        return 0;
        }    
    
    /// <summary>
    /// Same scan as GetPlayerToSelect, but returns -1 when no node is selected.
    /// OnChangePlayerClicked and the deploy-button check use it to tell "no player chosen" apart
    /// from player 0.
    /// </summary>
    public int GetSelectedPlayer()
        {
        for(int i=0; i<11; ++i)
            {
            if(playerNodes[i].selected)
                {
                return i;
                }
            }
        return -1;
        }

    public void OnChangePlayersClicked()
        {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        ShowTab(Tab.ChangePlayers);
        }
    
    public void OnEditPlayersClicked()
        {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        ShowTab(Tab.EditPlayer);
        }
    
    /// <summary>
    /// Fills the league list from the quick-game divisions and reconnects the league and team
    /// callbacks. It then restores the stored division, falling back to the first league node when
    /// the stored name does not resolve to a node. SelectLeague then selects that league's
    /// remembered team.
    /// </summary>
    void BuildLeagueNodes()
        {
        List<DivisionDefinition> divisionDefinitions = GameEngineSingleton<GameProfile>.Instance.GetQuickGameDefinitions();

        panelEditTeamLeague.panelLeagueSelect.SetLeagues(divisionDefinitions);
       
        panelEditTeamLeague.panelLeagueSelect.onLeagueSelected = OnLeagueSelected;
        panelEditTeamLeague.panelTeamSelect.onTeamSelected = OnTeamSelected;

        string previousDivision = GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("TeamEditor_Division");
        DivisionDefinition divisionDefinition = GameEngineSingleton<GameProfile>.Instance.GetDivisionByName(previousDivision);
        selectedLeague = panelEditTeamLeague.panelLeagueSelect.GetLeagueNode(divisionDefinition);
        
        if(selectedLeague == null)
            {
            selectedLeague = panelEditTeamLeague.panelLeagueSelect.GetFirstLeagueNode();
            }

        SelectLeague(panelEditTeamLeague, selectedLeague);
                
        // Scrolls the league list so the restored league is the first one visible, instead of
        // leaving the list at its previous position.
        panelEditTeamLeague.panelLeagueSelect.scrollView.EnsureFirstVisible(selectedLeague.transform);
        }

    public void OnLeagueSelected(PanelTeamLeagueSelectLeagueNode leagueNode)
        {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // The division is stored and saved right away, so the next open restores this league even
        // if no team is picked afterwards.
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditor_Division", leagueNode.divisionDefinition.seasonName);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();

        SelectLeague(panelEditTeamLeague, leagueNode);
        }

    /// <summary>
    /// Selecting a league rebuilds the team list and picks that league's remembered team. Each
    /// division has its own key, so every league keeps its own last team: for a season name
    /// "Premier" the key is "TeamEditor_DivisionPremier_Team".
    /// </summary>
    public void SelectLeague(PanelEditTeamLeague league, PanelTeamLeagueSelectLeagueNode leagueNode)
        {
        string previousDivisionTeam = null;

        selectedLeague = leagueNode;
       
        previousDivisionTeam = "TeamEditor_Division" + selectedLeague.divisionDefinition.seasonName + "_Team";  
        
        league.panelLeagueSelect.SelectLeague(leagueNode);

        // The stored id may be missing or may name a team outside this league. GetTeamNode then
        // yields null and the first team node is used instead.
        TeamDefinition teamDefinition = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(previousDivisionTeam));
    
        // The league panel's and edit panel's Selectables are passed so the team list can link its
        // gamepad navigation to the panels above and below it.
        league.panelTeamSelect.SetTeams(leagueNode.divisionDefinition.TeamsSortedName, panelTeamLeagueSelectLeague.GetComponent<Selectable>(), panelEditTeam.GetComponent<Selectable>());
        // The team callbacks are reassigned every time the team list is rebuilt for a league.
        league.panelTeamSelect.onTeamEdited = OnTeamEdited;        
        league.panelTeamSelect.onTeamLogoEdit = OnTeamLogoEdit;
        league.panelTeamSelect.onDownloadKitHome = OnDownloadHomeDress;
        league.panelTeamSelect.onDownloadKitAway = OnDownloadAwayDress;
        
        PanelEditTeamNode newSelectTeam = league.panelTeamSelect.GetTeamNode(teamDefinition);

        if(newSelectTeam == null)
            {
            newSelectTeam = league.panelTeamSelect.GetFirstTeamNode();
            }

        // SelectTeam updates this menu's state and player nodes, and the panel call then
        // highlights the node in the list. This path does not write the team key; only
        // OnTeamSelected persists a user's team choice.
        SelectTeam(league, newSelectTeam);
        league.panelTeamSelect.SelectTeam(newSelectTeam);
        }

    public void OnTeamSelected(PanelEditTeamNode teamNode)
        {
        // Clicking the already selected team does nothing: no save, no refresh.
        if(teamNode == selectedTeam)
            {
            return;
            }

        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditor_Division" + selectedLeague.divisionDefinition.seasonName + "_Team", teamNode.teamDefinition.uniqueID);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
        
        SelectTeam(panelEditTeamLeague, teamNode);
        }

    /// <summary>
    /// Makes teamNode the current team and refreshes everything derived from it.
    /// </summary>
    public void SelectTeam(PanelEditTeamLeague league, PanelEditTeamNode teamNode)
        {
        selectedTeam = teamNode;

        UpdateSelectedTeam();

        VerifySelection();

        // Down from the league panel and up from the edit panel both lead to the current team's
        // logo button, so gamepad focus moves between the panels through the selected team.
        panelTeamLeagueSelectLeague.GetComponent<GameEngineFocusable>().SetNavigationDown(selectedTeam.buttonLogo.GetComponent<Selectable>());
        panelEditTeam.GetComponent<GameEngineFocusable>().SetNavigationUp(selectedTeam.buttonLogo.GetComponent<Selectable>());
        }

    public void UpdateSelectedTeam()
        {
        // The reset button is hidden first and shown again only for a customized team. With no
        // team selected, the method returns and leaves it hidden.
        buttonReset.gameObject.SetActive(false);
        
        if(selectedTeam == null)
            {
            return;
            }
        
        selectedTeam.teamDefinition.LoadDressTextures();

        if(selectedTeam.teamDefinition.isCustomized)
            {
            buttonReset.gameObject.SetActive(true);
            }

        scrollIndicatorTeams.gameObject.SetActive(true);
        
        selectedTeam.UpdateTeam();

        // Loads the team's eleven players into the nodes and clears every selection and fade flag,
        // so no player is highlighted after a team change.
        for(int i=0; i<11; ++i)
            {
            playerNodes[i].SetPlayer(selectedTeam.teamDefinition.players[i]);
            playerNodes[i].onPlayerNodeClicked = OnPlayerNodeSmallClicked;
            playerNodes[i].selected = false;
            playerNodes[i].fadeIfNotSelected = false;
            }
        
        // Material 0 goes to the left character and material 1 to the right. The download code
        // treats these as the home and away kits, so materialDresses needs at least two entries.
        characterLeft.meshRenderer.material    = selectedTeam.teamDefinition.materialDresses[0];
        characterRight.meshRenderer.material   = selectedTeam.teamDefinition.materialDresses[1];
        }
    
    /// <summary>
    /// Opens the URL prompt for the team logo. type tells OnDownloadImageDone which file to write
    /// and tells OnDownloadClose where focus returns. Focus moves to the panel's action button.
    /// </summary>
    public void OnTeamLogoEdit()
        {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelDownload.gameObject.SetActive(true);
        panelDownload.ShowDownloading(false);
        panelDownload.labelText.text = "Type or paste download URL for " + selectedTeam.teamDefinition.nameTeam +  " Team Logo";
        panelDownload.type = PanelDownload.DownloadType.Logo;
        GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelDownload.buttonAction.gameObject;
        }
    
    /// <summary>
    /// Same as OnTeamLogoEdit, but targets the home kit, materialDresses[0].
    /// </summary>
    public void OnDownloadHomeDress()
        {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelDownload.gameObject.SetActive(true);
        panelDownload.ShowDownloading(false);
        panelDownload.labelText.text = "Type or paste download URL for " + selectedTeam.teamDefinition.nameTeam +  " home kit";
        panelDownload.type = PanelDownload.DownloadType.Home;
        GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelDownload.buttonAction.gameObject;
        }
    
    /// <summary>
    /// Same as OnTeamLogoEdit, but targets the away kit, materialDresses[1].
    /// </summary>
    public void OnDownloadAwayDress()
        {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelDownload.gameObject.SetActive(true);
        panelDownload.ShowDownloading(false);
        panelDownload.labelText.text = "Type or paste download URL for " + selectedTeam.teamDefinition.nameTeam +  " away kit";
        panelDownload.type = PanelDownload.DownloadType.Away;
        GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelDownload.buttonAction.gameObject;
        }
    
    /// <summary>
    /// Closing without downloading returns focus to the button that opened the prompt, chosen by
    /// the same type that was set when the panel was opened.
    /// </summary>
    public void OnDownloadClose()
        {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelDownload.ShowDownloading(false);        
        panelDownload.gameObject.SetActive(false);
        
        switch(panelDownload.type)
            {
            case PanelDownload.DownloadType.Logo:
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedTeam.buttonLogo.gameObject;
                break;
            
            case PanelDownload.DownloadType.Home:
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedTeam.buttonTeamHome.gameObject;
                break;
            
            case PanelDownload.DownloadType.Away:
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedTeam.buttonTeamAway.gameObject;
                break;
            }
        }
    
    /// <summary>
    /// Shows the downloading state and clears input focus while the request runs. The result
    /// arrives in OnDownloadImageDone, with a null texture when the download fails.
    /// </summary>
    public void OnDownloadImage()
        {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelDownload.ShowDownloading(true);
        GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = null;
        GameEngineSingleton<GameEngineDownload>.Instance.DownloadImage(panelDownload.inputURL.text, OnDownloadImageDone);
        }
    
    public void OnDownloadImageDone(Texture2D texture2D)
        {
        panelDownload.ShowDownloading(false);

        // A non-null texture is re-encoded as PNG and written under persistentDataPath.
        // File.WriteAllBytes replaces any earlier file for the same target, so each download
        // overwrites the last.
        if(texture2D != null)
            {
            byte[] bytes = texture2D.EncodeToPNG();

            switch(panelDownload.type)
                {
                case PanelDownload.DownloadType.Logo:
                    // Logo files are named after the team's no; kit files are named after the
                    // material's name, so each material has one file.
                    string teamLogoPath = Application.persistentDataPath + "/TeamLogoPath_" + selectedTeam.teamDefinition.no + ".png";
                    File.WriteAllBytes(teamLogoPath, bytes);
                    selectedTeam.teamDefinition.LoadCustomLogo(teamLogoPath);
                    break;
                
                case PanelDownload.DownloadType.Home:
                    string home = Application.persistentDataPath + "/TeamLogoDress_" + selectedTeam.teamDefinition.materialDresses[0].name + ".png";
                    File.WriteAllBytes(home, bytes);
                    // The team definition is asked to reload that material so it picks up the new
                    // kit.
                    selectedTeam.teamDefinition.LoadDressTexture(selectedTeam.teamDefinition.materialDresses[0]);
                    break;
                
                case PanelDownload.DownloadType.Away:
                    string away = Application.persistentDataPath + "/TeamLogoDress_" + selectedTeam.teamDefinition.materialDresses[1].name + ".png";
                    File.WriteAllBytes(away, bytes);
                    selectedTeam.teamDefinition.LoadDressTexture(selectedTeam.teamDefinition.materialDresses[1]);
                    break;
                }
        
            // Refreshes the team node and kit previews, then closes the panel and returns focus
            // with the same mapping as OnDownloadClose.
            UpdateSelectedTeam();

            panelDownload.gameObject.SetActive(false);

            switch(panelDownload.type)
                {
                case PanelDownload.DownloadType.Logo:
                    GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedTeam.buttonLogo.gameObject;
                    break;
                
                case PanelDownload.DownloadType.Home:
                    GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedTeam.buttonTeamHome.gameObject;
                    break;
                
                case PanelDownload.DownloadType.Away:
                    GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedTeam.buttonTeamAway.gameObject;
                    break;
                }
            }
        else
            {
            // On failure, a single-button dialog is pushed and the right button is hidden. The
            // download panel stays open, and closing the dialog puts focus back on its action
            // button so another URL can be tried.
            Dialog dialog = Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();
            dialog.labelHeader.text = "DOWNLOAD";
            dialog.labelButtonLeft.text = "OK";
            dialog.labelTitle.text = "Failed to download image, please check the specified URL";
            dialog.panelButtonRight.gameObject.SetActive(false);
            dialog.onRightButton = null;
            dialog.initialSelectedGameObject = dialog.panelButtonLeft;
            dialog.onCloseIsLeft = true;

            menuManager.PushMenu(dialog, null, null, null, () => {
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelDownload.buttonAction.gameObject;
                }
                );
            }
        }

    /// <summary>
    /// Clears the team's customization, saves it, reloads both kit materials and refreshes. Focus
    /// then moves to the team list, because UpdateSelectedTeam shows the reset button only for
    /// customized teams.
    /// </summary>
    public void OnResetClicked()
        {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        selectedTeam.teamDefinition.ResetCustomize();
        GameEngineSingleton<TeamManager>.Instance.SaveTeam(selectedTeam.teamDefinition);

        selectedTeam.teamDefinition.LoadDressTexture(selectedTeam.teamDefinition.materialDresses[0]);
        selectedTeam.teamDefinition.LoadDressTexture(selectedTeam.teamDefinition.materialDresses[1]);

        UpdateSelectedTeam();
        
        GameEngineSingleton<GameEngineInput>.Instance.Select(panelEditTeamLeague.panelTeamSelect.gameObject, true);
        }

    /// <summary>
    /// Refreshes the node and previews first, then saves the edited team definition.
    /// </summary>
    public void OnTeamEdited()
        {
        UpdateSelectedTeam();
        GameEngineSingleton<TeamManager>.Instance.SaveTeam(selectedTeam.teamDefinition);
        }
   
    public void UpdateEditPlayerNode(PlayerNodeSmall playerNode)
        {
        panelEditPlayer.SetPlayer(playerNode.playerDefinition);
        }
    
    public void UpdateChangePlayerNode(PlayerNodeSmall playerNode)
        {
        panelChangePlayers.SetPlayer(playerNode.playerDefinition);
        }
    
    /// <summary>
    /// Redraws only the players' data and leaves the selection and fade flags alone, so the player
    /// being edited stays highlighted; then saves the team.
    /// </summary>
    public void OnPlayerEdited(PlayerDefinition playerDefinition)
        {
        for(int i=0; i<11; ++i)
            {
            playerNodes[i].SetPlayer(selectedTeam.teamDefinition.players[i]);
            }
                
        GameEngineSingleton<TeamManager>.Instance.SaveTeam(selectedTeam.teamDefinition);
        }

    /// <summary>
    /// Clears all eleven flags before setting one, which keeps at most one node selected.
    /// fadeIfNotSelected dims the others, unlike UpdateSelectedTeam, which turns fading off.
    /// </summary>
    public void SelectEditPlayer(PlayerNodeSmall playerNode)
        {
        for(int i=0; i<11; ++i)
            {
            playerNodes[i].selected = false;
            playerNodes[i].fadeIfNotSelected = true;
            }
        
        playerNode.selected = true;
        UpdateEditPlayerNode(playerNode);
        }

    public void SelectChangePlayer(PlayerNodeSmall playerNode)
        {
        for(int i=0; i<11; ++i)
            {
            playerNodes[i].selected = false;
            playerNodes[i].fadeIfNotSelected = true;
            }
        
        playerNode.selected = true;
        UpdateChangePlayerNode(playerNode);
        // Passing null makes the stat update use the snap view's currently selected character.
        UpdateChangePlayerSelectedCharacterStat(null);
        }

    public void OnPlayerNodeSmallClicked(PlayerNodeSmall playerNode)
        {
        // The result depends on which panel is active: in Change Players the shop is rebuilt for
        // the clicked slot, and in Edit Player the clicked node is just selected.
        if(panelChangePlayers.gameObject.activeSelf)
            {
            panelChangePlayers.RebuildShop(selectedTeam.teamDefinition, playerNode.playerDefinition.index);
            SelectChangePlayer(playerNode);
            }
        else if(panelEditPlayer.gameObject.activeSelf)
            {
            SelectEditPlayer(playerNode);
            }
        else
            {
            // Clicked from the team tab, where neither panel is active. ShowChangePlayers first
            // builds the shop for the previously selected slot (0 after UpdateSelectedTeam cleared
            // the flags); the next two calls switch it to the clicked player. ShowTab is not used,
            // so lastTab and the header text stay unchanged.
            ShowChangePlayers();
            panelChangePlayers.RebuildShop(selectedTeam.teamDefinition, playerNode.playerDefinition.index);
            SelectChangePlayer(playerNode);
            }
        }
    
    private void VerifySelection()
        {
        }

    /// <summary>
    /// Has the same effect as OnBackClicked, click sound included.
    /// </summary>
    public void OnNextClicked()
        {
        OnBackClicked();
        }
        
    public void OnBackClicked()
        {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        
        menuManager.BackMenu();
        }
    
    public void OnHomeClicked()
        {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // Jumps straight to the game mode menu through ShowMenu instead of stepping back through
        // the menu stack.
        menuManager.ShowMenu(menuManager.menuGameMode);
        }

    public void OnPlayerEditorClicked()
        {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // The player editor receives the current team definition before it is shown, so
        // selectedTeam must be set.
        menuPlayerEditor.selectedTeam = selectedTeam.teamDefinition;
        menuManager.ShowMenu(menuPlayerEditor);
        }


    public void ShopItemInterfaceOnItemPurchased(GameEngineShopItem item)
        {
        // Recomputes the deploy button and navigation for the current character, since buying can
        // change its deployable count.
        UpdateChangePlayerSelectedCharacterStat(null);

        GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Player:Purchased:" + item.storeItem.itemDefinition.itemName);
        GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(audioClipPurchased);

        Transform snapTransform = panelChangePlayers.shopPanel.snapScrollView.selectedTransform;
        if(snapTransform != null)
            {
            ShopItemCharacter shopItemCharacter = null;

            shopItemCharacter = snapTransform.GetComponent<ShopItemCharacter>();

            // Eight tweens alternate the owned-count label between 2x and 1x scale, each lasting
            // 0.25 s with delays 0, 0.25 … 1.75, so the pulse runs for 2 seconds in total.
            iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash("x", 2.0f, "y", 2.0f, "time", 0.25f, "easeType", iTween.EaseType.punch, "delay", 0));
            iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 0.25f, "easeType", iTween.EaseType.punch, "delay", 0.25f));
            iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash("x", 2.0f, "y", 2.0f, "time", 0.25f, "easeType", iTween.EaseType.punch, "delay", 0.5f));
            iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 0.25f, "easeType", iTween.EaseType.punch, "delay", 0.75f));
            iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash("x", 2.0f, "y", 2.0f, "time", 0.25f, "easeType", iTween.EaseType.punch, "delay", 1.0f));
            iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 0.25f, "easeType", iTween.EaseType.punch, "delay", 1.25f));
            iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash("x", 2.0f, "y", 2.0f, "time", 0.25f, "easeType", iTween.EaseType.punch, "delay", 1.5f));
            iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 0.25f, "easeType", iTween.EaseType.punch, "delay", 1.75f));
                
            // The particle object is switched off and on again so its enable-time behaviour runs
            // again for this purchase.
            shopItemCharacter.particleOwn.gameObject.SetActive(false);
            shopItemCharacter.particleOwn.gameObject.SetActive(true);
            }
        }

    public Menu ShopItemInterfaceGetShopHostingMenu()
        {
        return this;
        }

    /// <summary>
    /// The popup is shown with the shortfall, the price minus the current balance: a 500 price
    /// against a 320 balance gives 180. Its callback opens the shop on the coin or cash section for
    /// "CN" or "CA"; any other currency code just opens the shop.
    /// </summary>
    public void ShopItemInterfaceOnInsufficientFunds(GameEngineShopItem item, string currency, int amount)
        {
        menuManager.PushMenu(menuOutOfCoinsPopup);
        menuOutOfCoinsPopup.Show(currency, amount - GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance(currency), delegate() {
            menuManager.ShowMenu(menuItems);
            if(currency == "CN")
                {
                menuItems.ShowCurrency("CN", "INSUFFICIENT COINS");
                }
            else if(currency == "CA")
                {
                menuItems.ShowCurrency("CA", "INSUFFICIENT CASH");
                }
            });
        }

    /// <summary>
    /// Deploys the selected character onto the selected player. It returns without a sound when no
    /// player node is selected. The player's current purchased character is revoked before the new
    /// one is assigned.
    /// </summary>
    public void OnChangePlayerClicked()
        {
        int selectedIndex = GetSelectedPlayer();
        PlayerNodeSmall deployPlayerNode = null;

        if(selectedIndex == -1)
            {
            return;
            }

        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // Reads the character currently selected in the change-players snap view.
        ShopItemCharacter shopItemCharacter = panelChangePlayers.shopPanel.snapScrollView.selectedTransform.GetComponent<ShopItemCharacter>();
        PlayerDefinition player = selectedTeam.teamDefinition.players[selectedIndex];

        if(player.IsPurchased())
            {
            player.Revoke();
            }
        
        // Assigns the instance id of the character definition's first instance.
        player.Assign(shopItemCharacter.storeItem.itemDefinition.instances[0].instanceId);

        // Redraws all nodes. The selected node gets the Deployed effect and is remembered so focus
        // can move to it at the end.
        for(int i=0; i<11; ++i)
            {
            playerNodes[i].SetPlayer(selectedTeam.teamDefinition.players[i]);

            if(playerNodes[i].selected)
                {
                deployPlayerNode = playerNodes[i];
                playerNodes[i].Deployed();
                }
            }
    
        shopItemCharacter.UpdateContent();
        panelChangePlayers.UpdateAllCharacters(player);

        // Recomputes the deploy button with the new assignment. The button is disabled once the
        // selected player already holds this purchased character.
        UpdateChangePlayerSelectedCharacterStat(panelChangePlayers.shopPanel.snapScrollView.selectedTransform);

        // The team is saved before TeamManager is notified of the deploy.
        GameEngineSingleton<TeamManager>.Instance.SaveTeam(selectedTeam.teamDefinition);
        GameEngineSingleton<TeamManager>.Instance.OnPlayerDeployed();

        if(deployPlayerNode != null)
            {
            GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = deployPlayerNode.gameObject;
            }
        }
    
    /// <summary>
    /// Decides whether the deploy button is usable and wires gamepad navigation around the given
    /// character, or the snap view's selected one when node is null. With no character at all,
    /// deploy is disabled and navigation is left as it was.
    /// </summary>
    public void UpdateChangePlayerSelectedCharacterStat(Transform node)
        {
        ShopItemCharacter shopItemCharacter = null;

        if(node == null)
            {
            node = panelChangePlayers.shopPanel.snapScrollView.selectedTransform;
            }

        if(node == null)
            {
            buttonDeployPlayer.interactable = false;
            return;
            }
        
        shopItemCharacter = node.GetComponent<ShopItemCharacter>();

        // The item definition is cast to CharacterDefinition, so every item in this shop must be
        // one. Deploying needs a deployable count above zero.
        if(((CharacterDefinition)shopItemCharacter.storeItem.itemDefinition).deployableCount > 0)
            {
            buttonDeployPlayer.interactable = true;

            int selectedPlayer = GetSelectedPlayer();
            if(selectedPlayer >= 0)
                {
                PlayerDefinition playerDefinition = selectedTeam.teamDefinition.players[selectedPlayer];
            
                // Redeploying a character onto the player who already holds it is blocked.
                if(playerDefinition.IsPurchased() && playerDefinition.characterDefinition == shopItemCharacter.storeItem.itemDefinition)
                    {
                    buttonDeployPlayer.interactable = false;
                    }
                }
            }
        else
            {
            buttonDeployPlayer.interactable = false;
            }

        // While the purchase button is visible, down and confirm from the scroll view lead to the
        // purchase area, and up leads back. Right goes to deploy when it is usable, otherwise to
        // the first player node. With no purchase button, these links are cleared.
        if(shopItemCharacter.buttonPurchase.gameObject.activeSelf)
            {
            panelChangePlayers.shopPanel.snapScrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(shopItemCharacter.buttonArea.GetComponent<Selectable>());
            panelChangePlayers.shopPanel.snapScrollView.GetComponent<GameEngineFocusable>().SetNavigationConfirm(shopItemCharacter.buttonArea.GetComponent<Selectable>());
            shopItemCharacter.buttonArea.GetComponent<GameEngineFocusable>().SetNavigationUp(panelChangePlayers.shopPanel.snapScrollView.GetComponent<Selectable>());
            
            if(buttonDeployPlayer.interactable)
                {
                shopItemCharacter.buttonArea.GetComponent<GameEngineFocusable>().SetNavigationRight(buttonDeployPlayer.GetComponent<Selectable>());
                }
            else
                {
                shopItemCharacter.buttonArea.GetComponent<GameEngineFocusable>().SetNavigationRight(playerNode1.GetComponent<Selectable>());
                }
            }
        else
            {
            panelChangePlayers.shopPanel.snapScrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(null);
            panelChangePlayers.shopPanel.snapScrollView.GetComponent<GameEngineFocusable>().SetNavigationConfirm(null);
            shopItemCharacter.buttonArea.GetComponent<GameEngineFocusable>().SetNavigationUp(null);
            shopItemCharacter.buttonArea.GetComponent<GameEngineFocusable>().SetNavigationRight(null);
            }
        }
    
    public void OnCharacterPageChanged(int page, Transform node)
        {
        // The snap view passes the newly selected node, so the stat update does not need to read
        // selectedTransform.
        UpdateChangePlayerSelectedCharacterStat(node);
        }

    public void OnEnterEditModeClicked()
        {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        
        // Moves focus to the current team's logo button, the first editable control of the team.
        GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedTeam.buttonLogo.gameObject;
        }

    /// <summary>
    /// Reports which league node the league scroll view should treat as selected. It counts content
    /// children until the divisionDefinition matches selectedLeague, so the third child matching
    /// gives 2. Any other scroll view, or no match, gives -1.
    /// </summary>
    public int GameEngineSnapScrollViewGetSelectedIndex(GameEngineSnapScrollView snapScrollView)
        {
        if(snapScrollView == panelEditTeamLeague.panelLeagueSelect.scrollView)
            {
            int i=0;
            foreach(Transform node in panelEditTeamLeague.panelLeagueSelect.scrollView.content)
                {
                if(node.GetComponent<PanelTeamLeagueSelectLeagueNode>().divisionDefinition == selectedLeague.divisionDefinition)
                    {
                    return i;
                    }
                else
                    {
                    ++i;
                    }
                }
            }

        return -1;
        }
    
    /// <summary>
    /// Forwards to the selected character's purchase handler and does nothing when the snap view
    /// has no selection.
    /// </summary>
    public void OnChangePlayerNodeClicked()
        {
        ShopItemCharacter shopItemCharacter = null;
        
        Transform snapTransform = panelChangePlayers.shopPanel.snapScrollView.selectedTransform;
        if(snapTransform == null)
            {
            return;
            }

        shopItemCharacter = snapTransform.GetComponent<ShopItemCharacter>();
        shopItemCharacter.OnPurchaseClicked();
        }
    
    /// <summary>
    /// Writes the same two keys as Select, with the division given directly instead of searched
    /// for. Save is not called here.
    /// </summary>
    public void SelectDivisionAndTeam(DivisionDefinition divisionDefinition, TeamDefinition teamDefinition)
        {
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditor_Division", divisionDefinition.seasonName);
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditor_Division" + divisionDefinition.seasonName + "_Team", teamDefinition.uniqueID);
        }

    public void OnCustomizeInfoClicked() 
        {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        // Opens the external customization help page through the platform's URL handler.
        Application.OpenURL("http://www.gamestudio.example/ss18customize"); 
        }
    }
