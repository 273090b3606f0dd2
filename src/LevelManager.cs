using System.Collections.Generic;
using UnityEngine;
using Yarn.Unity;

/// <summary>
/// Runs a level scene: sets it up from the current LevelData and keeps the list of ghosts alive.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance { get; private set; }

    public Camera mainCamera;
    public DialogueRunner dialogueRunner;
    public SpriteRenderer backgroundRenderer;
    public UIGhostSpawnerButton spawnerButtonPrefab;
    public Transform spawnerButtonContainer;

    public List<GhostPawn> GhostPawns { get; } = new List<GhostPawn>();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        LevelData levelData = GameManager.Instance.CurrentLevelData;

        if (levelData.background != null)
        {
            backgroundRenderer.sprite = levelData.background.sprite;
        }

        if (levelData.audioClip != null)
        {
            BGMManager.Instance.PlayClip(levelData.audioClip);
        }

        // One shop button per ghost the level lets the player buy, named after that ghost.
        foreach (var entity in levelData.spawnableGhosts)
        {
            UIGhostSpawnerButton button = Instantiate(spawnerButtonPrefab, spawnerButtonContainer);
            button.gameObject.name = entity.entityName;
            button.Populate(entity);
        }
    }

    /// <summary>
    /// Places the ghost at a random point of the camera's view; it leaves GhostPawns when its Entity
    /// is destroyed.
    /// </summary>
    public void SpawnGhost(GhostPawn prefab)
    {
        float halfHeight = mainCamera.orthographicSize;
        float halfWidth = halfHeight * mainCamera.aspect;
        Vector3 center = mainCamera.transform.position;

        GhostPawn ghost = Instantiate(prefab);
        ghost.transform.position = new Vector3(center.x + Random.Range(-halfWidth, halfWidth), center.y + Random.Range(-halfHeight, halfHeight), 0f);
        GhostPawns.Add(ghost);
        ghost.Entity.onDestroy.AddListener(() => GhostPawns.Remove(ghost));
    }
}
