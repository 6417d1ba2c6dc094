/*
 * Builds the team-editor screen from plain objects by reflection and drives it with text. The
 * constructor drops all singletons, wires the manager, editor and shop page, and registers each
 * wired menu. It then hides the menus through Awake and shows the game mode followed by the
 * editor. Each command word maps to a handler, and most handlers first pass the visibility check
 * in On. Do splits a typed line into word and argument, and View rebuilds a text picture of
 * whatever menu is on top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using GameEngine;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds the objects that the scene and its prefabs hold, wires every public
/// field as the inspector would, calls Awake, opens the team editor, turns typed lines into the
/// clicks and typing that the UI delivers, and tells what the screen shows.
/// </summary>
public class Scene {
    public MenuManager menuManager;
    public MenuTeamEditor editor;

    readonly List<GameEngineMenu> menus = new List<GameEngineMenu>();
    readonly Dictionary<string, Action<string>> commands;

    public Scene()
        {
        // Drops singletons left by an earlier scene, so account balances, teams and profile data
        // are created afresh on first use.
        GameEngineSingleton.UnloadAll();
        // Wiring the manager creates its game-mode, reward and hall-of-fame menus as children and
        // records each in menus.
        menuManager = Wire(new GameObject("MenuManager").AddComponent<MenuManager>());
        // Set before any menu opens, because Menu.menuManager and the reward popup read this
        // static.
        GameEngineMenuManager.menuManager = menuManager;

        // Some editor fields are set by hand before Wire(editor), which keeps fields already set,
        // so the editor shares the league panel's own league and team panels instead of getting
        // copies.
        editor = new GameObject("MenuTeamEditor").AddComponent<MenuTeamEditor>();
        PanelEditTeamLeague league = editor.panelEditTeamLeague = Wire(Child<PanelEditTeamLeague>(editor, "panelEditTeamLeague"));
        editor.panelTeamLeagueSelectLeague = league.panelLeagueSelect;
        editor.panelEditTeam = league.panelTeamSelect;
        // Template player node, a RectTransform child with the node component added; it is wired
        // after the editor and copied eleven times below.
        PlayerNodeSmall playerNode = Child<RectTransform>(editor, "playerNode").gameObject.AddComponent<PlayerNodeSmall>();
        Wire(editor);
        Wire(playerNode);
        // This panel exists only because wiring the editor built panelChangePlayers and its
        // children.
        GameEngineShopPanel shop = editor.panelChangePlayers.shopPanel;
        // prefabItem is typed as the abstract GameEngineShopItem, which Wire skips, so a concrete
        // character page is created and wired here.
        ShopItemCharacter page = Wire(Child<ShopItemCharacter>(shop, "prefabItem"));
        shop.prefabItem = page;
        // Wire only fills fields and never adds components to existing objects, so these focus
        // targets get their Selectable and focus links here.
        foreach(Component focusable in new Component[] { league.panelLeagueSelect, league.panelTeamSelect, shop.snapScrollView, page.buttonArea, playerNode })
            {
            focusable.gameObject.AddComponent<Selectable>();
            focusable.gameObject.AddComponent<GameEngineFocusable>();
            }
        // Range(1, 11) yields 1 to 11, giving copies playerNode1 to playerNode11 under the editor;
        // 'node 3' clicks playerNodes[2].
        editor.playerNodes = Enumerable.Range(1, 11).Select(i => Instantiate(playerNode, editor.transform, "playerNode" + i)).ToArray();
        editor.playerNode1 = (RectTransform)editor.playerNodes[0].transform;

        // GameEngineMenu.Awake is not virtual, so the loop runs the base Awake on every wired
        // menu, the editor included, leaving each inactive until the manager opens it.
        editor.Awake();
        foreach(GameEngineMenu menu in menus)
            {
            menu.Awake();
            }
        // ShowMenu records history, so the history holds the game mode, then the editor, and
        // BackMenu from the editor returns to the game mode.
        menuManager.ShowMenu(menuManager.menuGameMode);
        menuManager.ShowMenu(editor);

        PanelEditTeam teams = league.panelTeamSelect;
        PanelDownload download = editor.panelDownload;
        Component coins = editor.menuOutOfCoinsPopup, popup = menuManager.menuRewardPopup;
        // Handlers receive the rest of the line. Those wrapped in On check visibility first; ok,
        // cancel, open, select, selectdivision and reward act directly, and ok and cancel cast the
        // top menu to Dialog, so they fail under any other menu. Numbers are 1-based: 'league 2'
        // takes the second league node, 'page 3' selects page index 2. selectdivision uses the
        // first division whose teams hold that id and throws when none does.
        commands = new Dictionary<string, Action<string>>
            {
            ["team"] = On(editor.buttonEditTeam, _ => editor.OnEditTeamClicked()),
            ["players"] = On(editor.buttonEditPlayer, _ => editor.OnEditPlayersClicked()),
            ["get"] = On(editor.buttonChangePlayer, _ => editor.OnChangePlayersClicked()),
            ["league"] = On(league, n => league.panelLeagueSelect.onLeagueSelected(Node<PanelTeamLeagueSelectLeagueNode>(league.panelLeagueSelect.scrollView.content, n))),
            ["pick"] = On(teams, n => teams.onTeamSelected(Node<PanelEditTeamNode>(teams.content, n))),
            ["teamname"] = On(teams, text => { teams.inputName.text = text; teams.OnNameEdited(); }),
            ["logo"] = On(teams, _ => teams.onTeamLogoEdit()),
            ["homekit"] = On(teams, _ => teams.onDownloadKitHome()),
            ["awaykit"] = On(teams, _ => teams.onDownloadKitAway()),
            ["node"] = On(editor, n => editor.playerNodes[int.Parse(n) - 1].OnClicked()),
            ["name"] = On(editor.panelEditPlayer, text => { editor.panelEditPlayer.inputName.text = text; editor.panelEditPlayer.OnNameEdited(); }),
            ["page"] = On(editor.panelChangePlayers, n => shop.snapScrollView.SelectPage(int.Parse(n) - 1)),
            ["buy"] = On(editor.panelChangePlayers, _ => editor.OnChangePlayerNodeClicked()),
            ["deploy"] = On(editor.buttonDeployPlayer, _ => editor.OnChangePlayerClicked()),
            ["continue"] = On(coins, _ => editor.menuOutOfCoinsPopup.OnContinueClicked()),
            ["url"] = On(download, text => download.inputURL.text = text),
            ["download"] = On(download, _ => editor.OnDownloadImage()),
            ["close"] = On(download, _ => editor.OnDownloadClose()),
            ["ok"] = _ => ((Dialog)menuManager.TopMenu).OnLeftButtonClicked(),
            ["cancel"] = _ => ((Dialog)menuManager.TopMenu).OnCloseClicked(),
            ["reset"] = On(editor.buttonReset, _ => editor.OnResetClicked()),
            ["back"] = On(editor, _ => editor.OnBackClicked()),
            ["next"] = On(editor, _ => editor.OnNextClicked()),
            ["home"] = On(editor, _ => editor.OnHomeClicked()),
            ["editor"] = On(editor, _ => editor.OnPlayerEditorClicked()),
            ["info"] = On(editor, _ => editor.OnCustomizeInfoClicked()),
            ["edit"] = On(editor, _ => editor.OnEnterEditModeClicked()),
            ["fame"] = On(popup, _ => menuManager.menuRewardPopup.panelButtons.GetChild(0).GetComponent<RewardButton>().OnClicked()),
            ["open"] = _ => menuManager.ShowMenu(editor),
            ["select"] = id => editor.Select(GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(id)),
            ["selectdivision"] = id => editor.SelectDivisionAndTeam(GameEngineSingleton<GameProfile>.Instance.GetQuickGameDefinitions().First(d => d.teams.Any(t => t.uniqueID == id)), GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(id)),
            ["reward"] = ids => menuManager.menuRewardPopup.Show(new GameEnginePlayerAccountReward { Items = ids.Split(' ').ToList() }, new RewardTrophy()),
            };
        }

    /// <summary>
    /// A click or typing reaches its target only while it is shown, enabled and in the top menu.
    /// </summary>
    Action<string> On(Component target, Action<string> action) => text =>
        {
        // Walks up to the first object carrying a menu, stopping early at any inactive object;
        // that object has no menu, so the check below fails while a menu is on top.
        Transform shown = target.transform;
        while(shown.GetComponent<GameEngineMenu>() == null && shown.gameObject.activeSelf)
            {
            shown = shown.parent;
            }
        // Passes only when that menu is the top one, so targets under a pushed popup are refused,
        // and a Selectable target must also be interactable, e.g. 'deploy' while its button is
        // disabled.
        if(shown.GetComponent<GameEngineMenu>() != menuManager.TopMenu || target is Selectable { interactable: false })
            {
            throw new InvalidOperationException(target.gameObject.name + " is not on screen");
            }
        action(text);
        };

    /// <summary>
    /// Help text placed in the error for an unknown command word.
    /// </summary>
    public static string Commands => "team players get | league N  pick N  teamname TEXT | node N  name TEXT | page N  buy  deploy  continue | logo homekit awaykit  url URL  download  close  ok  cancel  reset | back next home editor info edit open | select TEAM  selectdivision TEAM | reward ID...  fame | quit";

    public void Do(string line)
        {
        // Splits once at the first space after trimming: 'teamname Red Lions' gives the word
        // teamname and the argument 'Red Lions' with its inner space kept. An empty line yields
        // one empty word, which matches no command.
        string[] words = line.Trim().Split(' ', 2);
        if(!commands.TryGetValue(words[0], out Action<string> command))
            {
            throw new ArgumentException("commands: " + Commands);
            }
        // A missing argument becomes an empty string, so number commands then fail in int.Parse
        // and the caller reports it.
        command(words.Length > 1 ? words[1] : "");
        }

    public string View()
        {
        StringBuilder view = new StringBuilder();
        // TopMenu is null when nothing is open, and the header then prints an empty name.
        GameEngineMenu top = menuManager.TopMenu;
        PlayerAccount account = GameEngineSingleton<PlayerAccount>.Instance;
        view.AppendLine("== " + top?.gameObject.name + " ==  coins " + account.GetVirtualCurrencyBalance("CN") + "  cash " + account.GetVirtualCurrencyBalance("CA"));
        // Only the top menu's details are written; in the editor each section appears only while
        // its panel object is active.
        if(top == editor)
            {
            view.AppendLine(editor.labelHeader.text);
            GameEngineSnapScrollView leagues = editor.panelEditTeamLeague.panelLeagueSelect.scrollView;
            if(editor.panelEditTeamLeague.gameObject.activeSelf)
                {
                // List brackets the selected entry; firstVisible is 0-based, so index 0 prints as
                // 'scrolled to 1'.
                view.AppendLine("leagues: " + List(leagues.content, node => node == leagues.selectedTransform, node => node.GetComponent<PanelTeamLeagueSelectLeagueNode>().labelName.text) + "  (scrolled to " + (leagues.firstVisible + 1) + ")");
                view.AppendLine("teams: " + List(editor.panelEditTeam.content, node => node.GetComponent<PanelEditTeamNode>() == editor.selectedTeam, node => node.GetComponent<PanelEditTeamNode>().labelName.text) + (editor.buttonReset.gameObject.activeSelf ? "  [reset]" : ""));
                }
            if(editor.teamDressPreviewLeft.activeSelf)
                {
                view.AppendLine("logo " + editor.selectedTeam.teamDefinition.logo.name + ", home kit " + editor.characterLeft.meshRenderer.material.mainTexture.name + ", away kit " + editor.characterRight.meshRenderer.material.mainTexture.name);
                }
            if(editor.panelDownload.gameObject.activeSelf)
                {
                view.AppendLine(editor.panelDownload.labelText.text + ": " + editor.panelDownload.inputURL.text + (editor.panelDownload.panelDownloading.activeSelf ? "  downloading..." : ""));
                }
            // Nodes are numbered from 1 to match 'node N', with '*' before selected ones, e.g. '*1
            // A  2 B'.
            view.AppendLine(string.Join("  ", editor.playerNodes.Select((node, i) => (node.selected ? "*" : "") + (i + 1) + " " + node.labelName.text)));
            if(editor.panelEditPlayer.gameObject.activeSelf)
                {
                view.AppendLine("name: " + editor.panelEditPlayer.inputName.text);
                }
            GameEngineSnapScrollView pages = editor.panelChangePlayers.shopPanel.snapScrollView;
            // No shop line when no page is selected, as after SelectPage with an index outside the
            // pages.
            if(editor.panelChangePlayers.gameObject.activeSelf && pages.selectedTransform != null)
                {
                ShopItemCharacter page = pages.selectedTransform.GetComponent<ShopItemCharacter>();
                // Position is the selected child's index plus one over the child count, e.g. the
                // second of five prints 'page 2/5'; [deploy] shows only when its button is
                // interactable, matching what On allows.
                view.AppendLine("for " + editor.panelChangePlayers.labelPlayer.text + ": page " + (pages.content.Cast<Transform>().ToList().IndexOf(pages.selectedTransform) + 1) + "/" + pages.content.childCount + " " + page.labelName.text + ", " + page.labelPrice.text + ", owned " + page.labelOwnCount.text + "  [buy]" + (editor.buttonDeployPlayer.interactable ? " [deploy]" : ""));
                }
            }
        else if(top is Dialog dialog)
            {
            view.AppendLine(dialog.labelHeader.text + ": " + dialog.labelTitle.text + "  [" + dialog.labelButtonLeft.text + "]");
            }
        else if(top == editor.menuOutOfCoinsPopup)
            {
            view.AppendLine("not enough money, missing " + editor.menuOutOfCoinsPopup.labelAmount.text + "  [continue]");
            }
        else if(top == editor.menuItems)
            {
            view.AppendLine(editor.menuItems.labelTitle.text + " (" + editor.menuItems.currency + ")");
            }
        else if(top == editor.menuPlayerEditor)
            {
            view.AppendLine("team: " + editor.menuPlayerEditor.selectedTeam.nameTeam);
            }
        else if(top == menuManager.menuRewardPopup)
            {
            view.AppendLine("reward: " + menuManager.menuRewardPopup.labelItems.text + "  " + List(menuManager.menuRewardPopup.panelButtons, node => false, node => "[" + node.GetComponent<RewardButton>().labelText.text + "]") + (menuManager.menuRewardPopup.buttonDefault.gameObject.activeSelf ? "  [OK]" : ""));
            }
        // Opening a menu sets focus to its initialSelectedGameObject, which Wire leaves empty
        // unless menu code sets it.
        view.Append("focus: " + GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject?.name);
        return view.ToString();
        }

    /// <summary>
    /// Joins child texts with two spaces and brackets marked ones: children A, B, C with B marked
    /// give 'A  [B]  C'.
    /// </summary>
    static string List(Transform content, Func<Transform, bool> marked, Func<Transform, string> text) => string.Join("  ", content.Cast<Transform>().Select(node => marked(node) ? "[" + text(node) + "]" : text(node)));

    /// <summary>
    /// n is 1-based: '2' fetches the component on child index 1.
    /// </summary>
    static T Node<T>(Transform content, string n) => content.GetChild(int.Parse(n) - 1).GetComponent<T>();

    static T Child<T>(Component owner, string name) where T : Component => (T)Child(owner, name, typeof(T));

    /// <summary>
    /// Creates a fresh object named after the field and parents it to the owner, so the hierarchy
    /// mirrors the field tree.
    /// </summary>
    static Component Child(Component owner, string name, Type type)
        {
        Component component = new GameObject(name).AddComponent(type);
        component.transform.SetParent(owner.transform);
        return component;
        }

    static T Instantiate<T>(T prefab, Transform parent, string name) where T : Component
        {
        // Copies the prefab's whole object, then renames and reparents the copy and returns its
        // matching component.
        GameObject copy = UnityEngine.Object.Instantiate(prefab.gameObject);
        copy.name = name;
        copy.transform.SetParent(parent);
        return copy.GetComponent<T>();
        }

    /// <summary>
    /// Gives each empty public field of an object or component type a new child, as the scene
    /// holds them; selections and runtime links stay empty.
    /// </summary>
    T Wire<T>(T owner) where T : Component
        {
        // Collected so the constructor can run Awake on each menu after wiring.
        if(owner is GameEngineMenu menu)
            {
            menus.Add(menu);
            }
        foreach(FieldInfo field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
            Type type = field.FieldType;
            // Left as found: fields already set, selection and initial-focus fields such as
            // selectedTeam, and abstract types, which can't be added as components. Other types
            // that are neither GameObject nor Component fall through untouched.
            if(field.GetValue(owner) != null || field.Name.StartsWith("selected") || field.Name.StartsWith("initial") || type.IsAbstract)
                {
                continue;
                }
            if(type == typeof(GameObject))
                {
                field.SetValue(owner, Child<Transform>(owner, field.Name).gameObject);
                }
            else if(typeof(Component).IsAssignableFrom(type))
                {
                // Each component field gets a child of exactly its type, wired in turn, so panels,
                // their scroll views and labels are built all the way down.
                field.SetValue(owner, Wire(Child(owner, field.Name, type)));
                }
            }
        return owner;
        }
}
