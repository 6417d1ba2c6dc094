/*
 * Team data read from JSON. After deserialization the team remembers its default name, gets a home
 * and an away kit material, numbers its players and restores saved edits through TeamManager. A
 * custom logo and custom kits are PNG files in persistentDataPath: LoadDressTextures reads them,
 * or placeholders where they are missing. ResetCustomize deletes them and restores the default
 * name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Serialization;
using UnityEngine;

public class TeamDefinition : IJsonOnDeserialized {
    public string uniqueID;
    public int no;
    public string nameTeam;
    public List<PlayerDefinition> players;
    public Material[] materialDresses;
    public Texture2D logo;

    string defaultName;

    /// <summary>
    /// The logo file is keyed by the team's no, so team 2 uses TeamLogoPath_2.png.
    /// </summary>
    string LogoPath => Application.persistentDataPath + "/TeamLogoPath_" + no + ".png";

    /// <summary>
    /// Kit files are keyed by material name, so the Eagles away kit is
    /// TeamLogoDress_eagles_away.png.
    /// </summary>
    static string DressPath(Material material) => Application.persistentDataPath + "/TeamLogoDress_" + material.name + ".png";

    /// <summary>True while a downloaded logo or kit, or an edited name, stands.</summary>
    public bool isCustomized => nameTeam != defaultName || File.Exists(LogoPath) || materialDresses.Any(material => File.Exists(DressPath(material)));

    public void OnDeserialized()
        {
        // The JSON name is captured before Restore can overwrite it, so that isCustomized and
        // ResetCustomize compare against the original name.
        defaultName = nameTeam;
        // Index 0 is always the home kit and index 1 the away kit, and both are named from
        // uniqueID, which fixes their file paths.
        materialDresses = new[] { new Material { name = uniqueID + "_home" }, new Material { name = uniqueID + "_away" } };
        for(int i=0; i<players.Count; ++i)
            {
            // Restore finds each player's saved values by index, so every index must be set before
            // it runs.
            players[i].index = i;
            }
        // Restore must come last, after defaultName and the indexes are set.
        TeamManager.Restore(this);
        }

    public void LoadDressTextures()
        {
        LoadDressTexture(materialDresses[0]);
        LoadDressTexture(materialDresses[1]);
        // Without a logo file the logo becomes the 1×1 placeholder, replacing any earlier one.
        LoadCustomLogo(LogoPath);
        }

    public void LoadDressTexture(Material material)
        {
        // Without a kit file the material gets the placeholder texture, so a reset kit shows blank
        // after reloading.
        material.mainTexture = LoadTexture(DressPath(material));
        }

    public void LoadCustomLogo(string path)
        {
        logo = LoadTexture(path);
        }

    public void ResetCustomize()
        {
        nameTeam = defaultName;
        // File.Delete does not throw for a missing file, and the persistentDataPath getter creates
        // the folder, so a team with nothing customized resets without error.
        File.Delete(LogoPath);
        File.Delete(DressPath(materialDresses[0]));
        File.Delete(DressPath(materialDresses[1]));
        }

    /// <summary>A missing or unreadable file gives the blank placeholder.</summary>
    static Texture2D LoadTexture(string path)
        {
        // Starts as the 1×1 placeholder; the name changes only on a successful load, and callers
        // check that name.
        Texture2D texture = new Texture2D(1, 1) { name = "placeholder" };
        if(File.Exists(path) && texture.LoadImage(File.ReadAllBytes(path)))
            {
            texture.name = Path.GetFileName(path);
            }
        return texture;
        }
}
