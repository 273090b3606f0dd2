using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While the game runs with at least minGhostCount ghosts, an angel redeems a random ghost each time
/// its timer, between minTimer and maxTimer seconds, runs out.
/// </summary>
public class AngelCrosshairSpawner : MonoBehaviour
{
    public static AngelCrosshairSpawner Instance { get; private set; }

    public int minGhostCount = 5;
    public float minTimer = 5f;
    public float maxTimer = 10f;

    private float timer;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        List<GhostPawn> ghosts = LevelManager.Instance.GhostPawns;
        if (GameManager.Instance.CurrentGameState != GameManager.GameState.Game || ghosts.Count == 0 || ghosts.Count < minGhostCount)
        {
            return;
        }

        timer -= Time.deltaTime;
        if (timer > 0f)
        {
            return;
        }

        Destroy(ghosts[Random.Range(0, ghosts.Count)].gameObject);
        ResetTimer();
    }

    public void ResetTimer()
    {
        timer = Random.Range(minTimer, maxTimer);
    }
}
