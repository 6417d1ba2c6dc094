/*
 * Indexes characters and trophies from the game data for lookup by id, and counts the owned copies
 * of a character not yet given to a player.
 */
using System.Collections.Generic;
using System.Linq;
using GameEngine;
using Gameplay;

public class Items {
    public List<CharacterDefinition> characters;
    List<GameEngineItemDefinition> all;

    public Items()
        {
        GameData data = GameEngineSingleton<GameProfile>.Instance.data;
        characters = data.characters;
        // Characters come first, so on a shared id the character wins; an unknown id gives null.
        all = characters.Concat<GameEngineItemDefinition>(data.trophies).ToList();
        }

    public GameEngineItemDefinition GetItemDefinitionByID(string id) => all.FirstOrDefault(item => item.id == id);
}

/// <summary>
/// deployableCount example: 3 owned copies with 2 team players using this character leave 1.
/// </summary>
public class CharacterDefinition : GameEngineItemDefinition {
    /// <summary>Owned copies that no player of any team has been given.</summary>
    public int deployableCount => instances.Count - GameEngineSingleton<GameProfile>.Instance.GetQuickGameDefinitions().SelectMany(division => division.teams).SelectMany(team => team.players).Count(player => player.characterDefinition == this);
}
