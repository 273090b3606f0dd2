using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level: the scene it plays in, its intro dialogue, how it is won and what it starts with.
/// </summary>
public class LevelData : ScriptableObject
{
    [Serializable]
    public struct StartGhost
    {
        public InteractionEntity entity;
        public int count;
    }

    public string levelSceneName = "Level 1";
    public string dialogueIntro = "";
    [SerializeReference]
    public VictoryConditionBase victoryCondition;
    public List<StartGhost> startGhosts = new();
    public LevelBackground background;
    public bool enableRecycler;
    public List<InteractionEntity> spawnableGhosts = new();
    public AudioClip audioClip;
    public int startingEcto;
}
