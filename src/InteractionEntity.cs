using UnityEngine;

/// <summary>
/// A ghost the player can buy. entityName is the name of its prefab's Entity, which the save file
/// keeps for known ghosts.
/// </summary>
public class InteractionEntity : ScriptableObject
{
    public string entityName;
    public GhostPawn ghostPrefab;
    public int spawnCost = 100;
    public Sprite ghostUIImage;
}
