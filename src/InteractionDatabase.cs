/*
 * The list of ghosts the game knows, which InteractionManager holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractionDatabase : ScriptableObject
{
    public List<InteractionEntity> interactions = new();
}
