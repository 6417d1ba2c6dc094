/*
 * One player slot of a team: its position, its name, and the owned character instance assigned to
 * it, if any.
 */
using GameEngine;

public class PlayerDefinition {
    public int index;
    public string name;
    public string instanceId;

    /// <summary>
    /// instanceId has the form item id, '#', copy number, as PlayerAccount.AddItem builds it, so
    /// "keeper#1" looks up "keeper".
    /// </summary>
    public CharacterDefinition characterDefinition => IsPurchased() ? (CharacterDefinition)GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(instanceId.Split('#')[0]) : null;

    public bool IsPurchased() => instanceId != null;

    public void Assign(string instanceId)
        {
        this.instanceId = instanceId;
        }

    public void Revoke()
        {
        instanceId = null;
        }
}
