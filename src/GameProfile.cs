using System.Collections.Generic;
using System.Linq;

public class GameProfile {
    List<DivisionDefinition> divisions = GameData.Load().divisions;

    public List<DivisionDefinition> GetQuickGameDefinitions() => divisions;

    public DivisionDefinition GetDivisionByName(string seasonName) => divisions.FirstOrDefault(division => division.seasonName == seasonName);
}

public class DivisionDefinition {
    public string seasonName;
    public List<TeamDefinition> teams;

    public List<TeamDefinition> TeamsSortedName => teams.OrderBy(team => team.nameTeam).ToList();
}
