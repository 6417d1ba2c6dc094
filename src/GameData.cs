/*
 * Loads the game's balances, divisions, characters and trophies from the embedded GameData.json
 * resource.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Gameplay;

/// <summary>The game's data, shipped in GameData.json.</summary>
public class GameData {
    public Dictionary<string, int> balances;
    public List<DivisionDefinition> divisions;
    public List<CharacterDefinition> characters;
    public List<TrophyDefinition> trophies;

    public static GameData Load()
        {
        using Stream stream = typeof(GameData).Assembly.GetManifestResourceStream("GameData.json");
        // IncludeFields is needed because the data lives in public fields, which System.Text.Json
        // skips by default.
        return JsonSerializer.Deserialize<GameData>(stream, new JsonSerializerOptions { IncludeFields = true });
        }
}
