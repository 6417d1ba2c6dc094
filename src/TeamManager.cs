/*
 * Saves and restores team edits in the storage plist, under "Team_" plus the team's uniqueID, as a
 * JSON string array. SaveTeam writes the array and saves the storage. Restore, which
 * TeamDefinition.OnDeserialized calls, reads it back. The class also finds teams across all quick
 * game divisions and raises an event when a player is deployed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using GameEngine;

public class TeamManager {
    public event Action onPlayerDeployed;

    static GameEngineStorage storage => GameEngineSingleton<GameEngineStorage>.Instance;

    /// <summary>
    /// Searches the teams of every quick game division and gives the first with that uniqueID, or
    /// null if none has it.
    /// </summary>
    public TeamDefinition GetTeamByUniqueId(string uniqueID) => GameEngineSingleton<GameProfile>.Instance.GetQuickGameDefinitions().SelectMany(division => division.teams).FirstOrDefault(team => team.uniqueID == uniqueID);

    /// <summary>Stores the team's name and each player's name and character.</summary>
    public void SaveTeam(TeamDefinition teamDefinition)
        {
        // Each player adds two entries, name then instanceId, and an empty slot saves a null
        // instance.
        IEnumerable<string> values = teamDefinition.players.SelectMany(player => new[] { player.name, player.instanceId });
        // Example: a team of 2 saves [nameTeam, name0, id0, name1, id1], 1 + 2 × 2 = 5 entries.
        storage.plist.setString("Team_" + teamDefinition.uniqueID, JsonSerializer.Serialize(values.Prepend(teamDefinition.nameTeam)));
        storage.Save();
        }

    internal static void Restore(TeamDefinition teamDefinition)
        {
        string saved = storage.plist.getString("Team_" + teamDefinition.uniqueID);
        // With nothing saved, the names and instances read from the JSON stay as they are.
        if(saved != null)
            {
            string[] values = JsonSerializer.Deserialize<string[]>(saved);
            teamDefinition.nameTeam = values[0];
            foreach(PlayerDefinition player in teamDefinition.players)
                {
                // Player index i reads entries 1 + 2i and 2 + 2i, so index 2 takes entries 5 and
                // 6. A saved array shorter than the team throws.
                player.name = values[1 + player.index * 2];
                player.instanceId = values[2 + player.index * 2];
                }
            }
        }

    public void OnPlayerDeployed()
        {
        // With no subscriber the event is skipped instead of throwing.
        onPlayerDeployed?.Invoke();
        }
}
