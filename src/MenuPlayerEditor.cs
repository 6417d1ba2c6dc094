/// <summary>
/// A menu that holds only the team picked for player editing.
/// </summary>
public class MenuPlayerEditor : Menu {
    public TeamDefinition selectedTeam;
}
