/*
 * Keeps string settings in a dictionary mirrored to storage.json under the persistent data path:
 * loaded once at construction, written back whole by Save.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace GameEngine {

    public class GameEngineStorage {
        public GameEnginePlist plist = new GameEnginePlist();

        string Path => Application.persistentDataPath + "/storage.json";

        public GameEngineStorage()
            {
            // Without the file, the store starts empty.
            if(File.Exists(Path))
                {
                plist.values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path));
                }
            }

        public void Save()
            {
            // Overwrites the file with every current value.
            File.WriteAllText(Path, JsonSerializer.Serialize(plist.values));
            }
    }

    public class GameEnginePlist {
        internal Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// A missing key returns null.
        /// </summary>
        public string getString(string key) => values.GetValueOrDefault(key);

        public void setString(string key, string value)
            {
            values[key] = value;
            }
    }
}
