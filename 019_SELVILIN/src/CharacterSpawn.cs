using UnityEngine;

/// <summary>
/// Where a stage places an actor: CharacterIndex 0 is the player, n is NPC child n-1.
/// </summary>
public class CharacterSpawn : MonoBehaviour
{
    public int CharacterIndex;
}
