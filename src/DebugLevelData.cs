/*
 * Loads an inspector-assigned level into the GameManager on start, opens the intro dialogue when
 * the level has one or otherwise goes straight to play, then spawns each start ghost entry count
 * times.
 */
using UnityEngine;

[RequireComponent(typeof(GameManager))]
public class DebugLevelData : MonoBehaviour
{
    public LevelData levelData;
    
    void Start()
    {
        GameManager gm = GetComponent<GameManager>();
        gm.DebugSetLevelData(levelData);
        if (!string.IsNullOrWhiteSpace(levelData.dialogueIntro))
        {
            gm.TriggerLevelDialogue(true);
        }
        else
        {
            gm.CurrentGameState = GameManager.GameState.Game;
        }

        foreach (var ghost in levelData.startGhosts)
        {
            for (int i = 0; i < ghost.count; i++)
            {
                LevelManager.Instance.SpawnGhost(ghost.entity.ghostPrefab);
            }
        }
    }
}
