/*
 * Xunit tests that play the team editor scene through text commands and check the interface state,
 * the saved storage, purchases, kit and logo downloads served from a local HTTP listener, and
 * trophy rewards. Each test starts on a new temporary persistentDataPath. Restart builds a new
 * scene over the same folder, so later asserts see what the earlier steps saved. Tests do not run
 * in parallel, because Application.persistentDataPath and Console output are shared by the whole
 * process.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GameEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's scene on an empty persistentDataPath.</summary>
public class TeamEditorTests : IDisposable {
    /// <summary>
    /// xUnit creates a new instance of the class for each test, so each test gets its own folder,
    /// and Dispose deletes it.
    /// </summary>
    readonly string dataPath = Directory.CreateTempSubdirectory().FullName;
    /// <summary>
    /// Collects Console output, where the opened URLs and the analytics lines end up for the
    /// asserts.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    Scene scene;

    MenuTeamEditor editor => scene.editor;
    string Team => editor.selectedTeam.teamDefinition.nameTeam;
    string League => editor.selectedLeague.divisionDefinition.seasonName;
    /// <summary>
    /// Null when nothing holds focus, so asserts compare against the focused object's name.
    /// </summary>
    string Focus => GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject?.name;
    /// <summary>
    /// Falls back to the profile's starting balance until a purchase stores one.
    /// </summary>
    int Coins => GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance("CN");

    public TeamEditorTests()
        {
        // The path must be set before the Scene is built, so that it loads and saves under this
        // test's folder.
        Application.persistentDataPath = dataPath;
        Console.SetOut(output);
        scene = new Scene();
        }

    public void Dispose()
        {
        Directory.Delete(dataPath, true);
        }

    void Do(params string[] lines)
        {
        foreach(string line in lines)
            {
            // Commands run in order on the current scene, so after Restart they act on the new
            // one.
            scene.Do(line);
            }
        }

    void Restart(string storage = null)
        {
        if(storage != null)
            {
            // Writes a prepared save before the restart, letting a test begin from storage it
            // never produced through the interface.
            File.WriteAllText(dataPath + "/storage.json", storage);
            }
        // Nothing is cleared, so the new scene reads whatever the earlier steps saved.
        scene = new Scene();
        }

    [Fact]
    public void OpensOnFirstLeagueAndTeamAndLastTab()
        {
        // A fresh save opens on the first league and its first team, with Lewis in the first slot.
        Assert.Equal(("Premier League", "Eagles", "Lewis"), (League, Team, editor.playerNodes[0].labelName.text));
        Assert.Equal("eagles_away", editor.characterRight.meshRenderer.material.name);
        Do("players", "back");
        Assert.False(editor.teamDressPreviewLeft.activeSelf);
        Do("open");
        Assert.Equal("EDIT PLAYERS", editor.labelHeader.text);
        Assert.True(editor.teamDressPreviewRight.activeSelf);
        // Selecting another team and reopening shows that team's player in the name field.
        Do("node 5", "back", "select lions", "open");
        Assert.Equal("Adams", editor.panelEditPlayer.inputName.text);
        Do("get", "back", "open", "page 2", "buy", "deploy");
        // After buying and deploying, the slot label reads name and character, such as "Adams
        // (Keeper)".
        Assert.Equal("Adams (Keeper)", editor.playerNodes[0].labelName.text);
        }

    [Fact]
    public void UnknownSavedLeagueOrTeamFallsBackToFirst()
        {
        // A saved division that matches no league falls back to the first league and its first
        // team.
        Restart("{\"TeamEditor_Division\":\"Nowhere\"}");
        Assert.Equal(("Premier League", "Eagles"), (League, Team));
        // The team is saved under "TeamEditor_Division" plus the division name plus "_Team"; an
        // empty value there gives the division's first team, Bears.
        Restart("{\"TeamEditor_Division\":\"Second Division\",\"TeamEditor_DivisionSecond Division_Team\":\"\"}");
        Assert.Equal(("Second Division", "Bears"), (League, Team));
        }

    [Fact]
    public void TabsShowTheirHeaderAndPanel()
        {
        Do("get");
        Assert.Equal("GET PLAYERS", editor.labelHeader.text);
        Assert.True(editor.panelChangePlayers.gameObject.activeSelf && !editor.panelEditTeamLeague.gameObject.activeSelf);
        Do("players");
        Assert.Equal("EDIT PLAYERS", editor.labelHeader.text);
        Assert.Equal(Color.white, editor.buttonEditPlayer.targetGraphic.color);
        Do("team");
        Assert.True(editor.panelEditTeamLeague.gameObject.activeSelf && !editor.panelPlayerNodes.gameObject.activeSelf);
        }

    [Fact]
    public void PickedLeagueAndTeamAreRestoredPerLeague()
        {
        // League and team picks are saved per league: pick 2 is kept for league 2 and for league
        // 1, and the last league chosen is the one restored.
        Do("league 2", "pick 2", "league 1", "pick 2");
        Restart();
        Assert.Equal(("Premier League", "Lions"), (League, Team));
        Do("league 2");
        // Switching back to league 2 brings back its own saved pick, not league 1's.
        Assert.Equal("Wolves", Team);
        }

    [Fact]
    public void RestoredLeagueIsTheScrollViewsSelectedPage()
        {
        Do("league 2");
        Restart();
        GameEngineSnapScrollView leagues = editor.panelEditTeamLeague.panelLeagueSelect.scrollView;
        Assert.Equal(editor.selectedLeague.transform, leagues.selectedTransform);
        // The restored league, at index 1, is both the first visible page and the selected page.
        // The shop's scroll view, with nothing selected, reports -1.
        Assert.Equal((1, 1), (leagues.firstVisible, editor.GameEngineSnapScrollViewGetSelectedIndex(leagues)));
        Assert.Equal(-1, editor.GameEngineSnapScrollViewGetSelectedIndex(editor.panelChangePlayers.shopPanel.snapScrollView));
        }

    [Fact]
    public void SelectedTeamIsShownOnNextOpen()
        {
        Do("select wolves", "open");
        Assert.Equal(("Second Division", "Wolves"), (League, Team));
        Do("selectdivision lions", "open");
        Assert.Equal(("Premier League", "Lions"), (League, Team));
        }

    [Fact]
    public void MenuButtonsDoWhatTheirHandlersSay()
        {
        Do("edit");
        Assert.Equal("buttonLogo", Focus);
        Do("info");
        Assert.Contains("open url: http://", output.ToString());
        Do("editor");
        // The tuple also checks that the top menu is the editor's own MenuPlayerEditor instance.
        Assert.Equal((scene.editor.menuPlayerEditor, "Eagles"), (scene.menuManager.TopMenu as MenuPlayerEditor, editor.menuPlayerEditor.selectedTeam.nameTeam));
        Do("open", "home");
        Assert.Equal(scene.menuManager.menuGameMode, scene.menuManager.TopMenu);
        Do("open", "next");
        // Both home and next lead back to the game mode menu.
        Assert.Equal(scene.menuManager.menuGameMode, scene.menuManager.TopMenu);
        }

    [Fact]
    public void PlayerNodeClickFollowsTheTab()
        {
        Do("node 4");
        // Commands count nodes from 1 and the arrays from 0, so "node 4" selects playerNodes[3].
        Assert.True(editor.panelChangePlayers.gameObject.activeSelf && editor.playerNodes[3].selected);
        Assert.Equal("Owen", editor.panelChangePlayers.labelPlayer.text);
        Do("players", "node 2");
        // On the edit-players tab, a node click loads that player's name into the editor instead
        // of the shop.
        Assert.Equal("Moore", editor.panelEditPlayer.inputName.text);
        }

    [Fact]
    public void RenamedPlayersAreSavedAndRestored()
        {
        // Each rename applies to the current slot: "Ace" to slot 1, then "Bo" to slot 5 after
        // "node 5".
        Do("players", "name Ace", "node 5", "name Bo");
        Assert.Equal(("Ace", "Bo"), (editor.playerNodes[0].labelName.text, editor.playerNodes[4].labelName.text));
        Restart();
        // The names survive a new scene over the same storage.
        Assert.Equal(("Ace", "Bo"), (editor.playerNodes[0].labelName.text, editor.playerNodes[4].labelName.text));
        }

    [Fact]
    public void RenamedTeamShowsResetAndResetRestoresName()
        {
        Do("teamname Falcons");
        Assert.Equal("Falcons", editor.selectedTeam.labelName.text);
        // The reset button shows once the team name differs from its default.
        Assert.True(editor.buttonReset.gameObject.activeSelf);
        Restart();
        Assert.Equal("Falcons", Team);
        Do("reset");
        // Reset brings back the JSON name and hides the button again.
        Assert.Equal("Eagles", editor.selectedTeam.labelName.text);
        Assert.False(editor.buttonReset.gameObject.activeSelf);
        }

    [Fact]
    public void BuyingACharacterChargesAndPulsesTheOwnedCount()
        {
        Do("get", "page 2");
        // Before a copy is owned, deploy stays disabled.
        Assert.False(editor.buttonDeployPlayer.interactable);
        Do("buy");
        ShopItemCharacter page = editor.panelChangePlayers.shopPanel.snapScrollView.selectedTransform.GetComponent<ShopItemCharacter>();
        Assert.Equal((350, "1", true), (Coins, page.labelOwnCount.text, editor.buttonDeployPlayer.interactable));
        Assert.Contains("analytics: Player:Purchased:Keeper", output.ToString());
        // The owned-count pulse is checked through the tweens the iTween stub records, counting
        // those that target that label.
        Assert.Equal(8, iTween.tweens.Count(tween => (GameObject)tween["target"] == page.labelOwnCount.gameObject));
        }

    [Fact]
    public void TooLittleMoneyOpensTheShopOnThatCurrency()
        {
        Do("get", "buy", "buy");
        // The second buy finds too few coins, and the popup shows the amount and currency.
        Assert.Equal("100 CN", editor.menuOutOfCoinsPopup.labelAmount.text);
        Do("continue");
        // Continuing opens the shop menu with the title for that currency.
        Assert.Equal((editor.menuItems, "INSUFFICIENT COINS"), (scene.menuManager.TopMenu as MenuShop, editor.menuItems.labelTitle.text));
        Do("open", "get", "page 3", "buy", "continue");
        // The cash character on page 3 opens the shop on currency CA instead.
        Assert.Equal(("CA", "INSUFFICIENT CASH"), (editor.menuItems.currency, editor.menuItems.labelTitle.text));
        Assert.Equal(200, Coins);
        }

    [Fact]
    public void DeployedCharacterTakesTheSlotAndIsKept()
        {
        int deployed = 0;
        // Counts the times onPlayerDeployed is raised during the deploy.
        GameEngineSingleton<TeamManager>.Instance.onPlayerDeployed += () => ++deployed;
        Do("get", "node 3", "page 2", "buy", "deploy");
        // Deploying fills slot 3 (index 2), turns deploy off again and raises the event once.
        Assert.Equal(("Nash (Keeper)", false, 1), (editor.playerNodes[2].labelName.text, editor.buttonDeployPlayer.interactable, deployed));
        // Focus returns to the slot that was deployed to.
        Assert.Equal("playerNode3", Focus);
        Restart();
        // The deployed character is still in the slot after a restart.
        Assert.Equal("Nash (Keeper)", editor.playerNodes[2].labelName.text);
        }

    [Fact]
    public void DeployNeedsAnOwnedCopyNotInTheSlotAndReplacesIt()
        {
        Do("get", "page 2");
        Assert.False(editor.buttonDeployPlayer.interactable);
        Do("buy", "deploy");
        // Deploy turns off once the only owned copy already sits in the slot.
        Assert.False(editor.buttonDeployPlayer.interactable);
        Do("page 1", "buy", "deploy");
        Assert.Equal("Lewis (Striker)", editor.playerNodes[0].labelName.text);
        // Deploying a striker over the keeper frees the keeper copy, which counts as deployable
        // again.
        Assert.Equal(1, ((CharacterDefinition)GameEngineSingleton<Items>.Instance.GetItemDefinitionByID("keeper")).deployableCount);
        }

    /// <summary>Serves body with the status on 127.0.0.1 and gives its address.</summary>
    static string Serve(byte[] body, int status)
        {
        // Binding to port 0 makes the system pick a free port, which is then released so that
        // HttpListener can claim it.
        TcpListener port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
        port.Stop();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        // Answers one request, then stops listening, so each URL serves a single download.
        Task.Run(() =>
            {
            HttpListenerContext context = listener.GetContext();
            context.Response.StatusCode = status;
            // The status is set before the body is written, since HttpListener sends the headers
            // with the first write.
            context.Response.OutputStream.Write(body);
            context.Response.Close();
            listener.Stop();
            });
        return url;
        }

    static byte[] Png()
        {
        // A blank 2×2 image, so later asserts can check width and height of 2.
        Texture2D texture = new Texture2D(2, 2);
        return texture.EncodeToPNG();
        }

    [Fact]
    public void DownloadedKitAndLogoAreSavedAndShown()
        {
        Do("awaykit", "url " + Serve(Png(), 200), "download");
        // The kit texture takes its name from the file saved for the away material.
        Assert.Equal("TeamLogoDress_eagles_away.png", editor.characterRight.meshRenderer.material.mainTexture.name);
        Assert.Equal((true, "buttonTeamAway"), (editor.buttonReset.gameObject.activeSelf, Focus));
        // Downloads the logo too, so the restart below reloads both files.
        Do("logo", "url " + Serve(Png(), 200), "download");
        Restart();
        Assert.Equal((2, 2), (editor.selectedTeam.teamDefinition.logo.width, editor.characterRight.meshRenderer.material.mainTexture.height));
        // The logo file is keyed by team no, 2 here, and a custom file alone keeps reset visible
        // after a restart.
        Assert.True(File.Exists(dataPath + "/TeamLogoPath_2.png") && editor.buttonReset.gameObject.activeSelf);
        }

    [Fact]
    public void FailedDownloadOpensDialogAndFocusReturns()
        {
        // A 404 answer opens a dialog that has only one button.
        Do("homekit", "url " + Serve(new byte[] { 1 }, 404), "download");
        Dialog dialog = (Dialog)scene.menuManager.TopMenu;
        Assert.Equal(("DOWNLOAD", false), (dialog.labelHeader.text, dialog.panelButtonRight.activeSelf));
        Do("ok");
        // Closing the dialog returns focus to the download button.
        Assert.Equal((editor, "buttonAction"), (scene.menuManager.TopMenu as MenuTeamEditor, Focus));
        Do("url " + Serve(new byte[] { 1, 2 }, 200), "download", "cancel", "close");
        // Two bytes are not a PNG, so the home kit keeps its placeholder texture, and focus goes
        // back to the home kit button.
        Assert.Equal(("buttonTeamHome", "placeholder"), (Focus, editor.characterLeft.meshRenderer.material.mainTexture.name));
        }

    [Fact]
    public void ResetRemovesCustomKitsAndLogo()
        {
        Do("homekit", "url " + Serve(Png(), 200), "download", "logo", "url " + Serve(Png(), 200), "download", "reset");
        // Reset deletes every PNG that was saved in the data folder.
        Assert.Empty(Directory.GetFiles(dataPath, "*.png"));
        Assert.Equal(("placeholder", "placeholder"), (editor.characterLeft.meshRenderer.material.mainTexture.name, editor.selectedTeam.teamDefinition.logo.name));
        Assert.False(editor.buttonReset.gameObject.activeSelf);
        }

    [Fact]
    public void TrophyRewardUnlocksKnownTrophiesAndOpensHallOfFame()
        {
        // "nothing" is no known trophy, so only cup and shield unlock.
        Do("reward cup shield nothing");
        GameEngineRewardPopup popup = scene.menuManager.menuRewardPopup;
        Assert.False(popup.buttonDefault.gameObject.activeSelf);
        // Splitting on the marker gives one more piece than the number of matches, so this counts
        // 2 unlock lines.
        Assert.Equal(2, output.ToString().Split("analytics: Trophy:Unlocked:").Length - 1);
        Assert.Contains("Trophy:Unlocked:Shield", output.ToString());
        Do("fame");
        Assert.Equal(scene.menuManager.menuHallOfFame, scene.menuManager.TopMenu);
        Do("reward cup", "fame");
        // A repeated reward followed by fame still leaves the hall of fame on top, with the popup
        // closed.
        Assert.Equal((scene.menuManager.menuHallOfFame, false), (scene.menuManager.TopMenu, popup.IsOpen));
        }
}
