/*
 * Exposes the divisions loaded from the game data and finds them by season name.
 */
using System.Collections.Generic;
using System.Linq;

public class GameProfile {
    public GameData data = GameData.Load();

    public List<DivisionDefinition> GetQuickGameDefinitions() => data.divisions;

    /// <summary>
    /// Null when no division has that name.
    /// </summary>
    public DivisionDefinition GetDivisionByName(string seasonName) => data.divisions.FirstOrDefault(division => division.seasonName == seasonName);
}

public class DivisionDefinition {
    public string seasonName;
    public List<TeamDefinition> teams;

    /// <summary>
    /// Sorted by team name into a new list on every read.
    /// </summary>
    public List<TeamDefinition> TeamsSortedName => teams.OrderBy(team => team.nameTeam).ToList();
}
