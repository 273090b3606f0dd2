/*
 * A UI button that spends ecto to spawn a ghost prefab through the level manager. Populate fills
 * the prefab, cost and sprite from an entity and reads from save data whether that ghost was
 * spawned before. RefreshGraphics shows the placeholder sprite until then and greys out the button
 * whenever ecto is below the cost, rerunning each time the bank's value changes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class UIGhostSpawnerButton : MonoBehaviour
{
	public int spawnCost = 100;
	public Sprite unknownSprite;
	[Space]
	public Sprite ghostUISprite;
	
	public UnityEvent onSpawn = new UnityEvent();
	public GameObject ghostPrefab;

	[Space]
	public Image graphic;
	public TextMeshProUGUI costText;

	private bool isKnown;

	private Button button;

	private void Awake()
	{
		button = GetComponent<Button>();
	}

	private void Start()
	{
		// Keeps the button's interactable state in step with the bank, so it re-enables once ecto
		// reaches the cost.
		UIEctoBank.Instance.onEctoValueChanged.AddListener(() => RefreshGraphics());
		RefreshGraphics();
	}

	public void SpawnGhost(Camera camera)
	{
		// Outside the Game state a click does nothing and spends no ecto.
		if (GameManager.Instance.CurrentGameState != GameManager.GameState.Game) { return; }

		if (UIEctoBank.Instance.CurrentEcto < spawnCost)
		{
			ErrorFeedback();
			return;
		}

		// On the first spawn this marks the ghost known, swaps in its sprite and saves its name,
		// so a later Populate starts it as known.
		if (!isKnown)
		{
			isKnown = true;
			RefreshGraphics();
			SaveDatas saveDatas = SaveDatas.GetSaveDatas();
			saveDatas.RegisterSpawnedGhost(ghostPrefab.GetComponent<Entity>().name);
			SaveDatas.SaveDataToFile(saveDatas);
		}
		// SPAWN
		LevelManager.Instance.SpawnGhost(ghostPrefab.GetComponent<GhostPawn>());
		UIEctoBank.Instance.SpendEcto(spawnCost);
		onSpawn?.Invoke();
	}

	public void SpawnGhost()
	{
		SpawnGhost(Camera.main);
	}

	public void RefreshGraphics()
	{
		// Set Appearance
		Sprite appearance = isKnown ? ghostUISprite : unknownSprite;
		graphic.sprite = appearance;

		
		// Set Cost
		costText.text = spawnCost.ToString();

		// Set Interactable
		if (spawnCost > UIEctoBank.Instance.CurrentEcto)
		{
			// Equal ecto counts as affordable: with a cost of 100, 100 ecto keeps the button
			// enabled and 99 disables it.
			button.interactable = false;
		}
		else
		{
			button.interactable = true;
		}

	}

	public void ErrorFeedback()
	{
		
	}

	public void Populate(InteractionEntity entity)
	{
		ghostPrefab = entity.ghostPrefab.gameObject;
		spawnCost = entity.spawnCost;
		ghostUISprite = entity.ghostUIImage;
		isKnown = SaveDatas.GetSaveDatas().GetKnownSpawnedGhosts().Contains(entity.entityName);

		RefreshGraphics();
	}
}
