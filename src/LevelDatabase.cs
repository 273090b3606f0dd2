using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The campaign's levels in play order; an index here is the one the save file stores.
/// </summary>
public class LevelDatabase : ScriptableObject
{
    public List<LevelData> levels = new();
}
