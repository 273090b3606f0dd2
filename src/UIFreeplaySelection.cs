/*
 * Sets up and launches a freeplay level from the main menu's selectors for background, music and
 * angel crosshair difficulty. It crossfades background images when the selection changes and plays
 * the chosen music while the freeplay screen is open. LaunchFreeplay turns the difficulty into
 * spawner settings, limits spawnable ghosts to those recorded in the save data, and hands a
 * freshly built endless level to the game manager.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIFreeplaySelection : MonoBehaviour
{
    public UIBackgroundSelector backgroundSelector;
    public UIAngelCrosshairDifficultySelector angelCrosshairDifficultySelector;
    public UIAudioClipSelector backgroundMusicSelector;
    public RectTransform backgroundContainer;

    public AudioClip freeplayMusic;
    public BGMSetter bgmSetter;

    public List<InteractionEntity> excludedGhosts = new();

    public string freeplayLevelSceneName = "Level 1";
    
    RectTransform previousBackground;
    
    private void Awake()
    {
        UIMainMenu mainMenu = GetComponentInParent<UIMainMenu>();
        mainMenu.onMainMenuStateChanged.AddListener(args =>
        {
            if (args.NewState == UIMainMenu.MenuState.FreeplaySelection)
            {
                bgmSetter.clip = backgroundMusicSelector.CurrentSelection.Data;
                bgmSetter.SetBGM();
            }
            else if(args.OldState == UIMainMenu.MenuState.FreeplaySelection && args.NewState != UIMainMenu.MenuState.FreeplaySelection)
                mainMenu.ResetMainMenuMusic();
        });

        backgroundSelector.onSelectedBackgroundChanged.AddListener(() =>
        {
            FadeToBackground(backgroundSelector.GetSelectedBackground());
        });
        
        backgroundMusicSelector.onSelectionChanged.AddListener(() =>
        {
            bgmSetter.clip = backgroundMusicSelector.CurrentSelection.Data;
            bgmSetter.SetBGM();
        });
    }
    
    private void Start()
    {
        FadeToBackground(backgroundSelector.GetSelectedBackground());
    }

    public void FadeToBackground(LevelBackground newBackground)
    {
        // Each change builds a new image under the container instead of swapping the sprite, so
        // the old and new images can crossfade over one second.
        GameObject obj = new GameObject("Background Instance", typeof(RectTransform));
        RectTransform rt = obj.GetComponent<RectTransform>();
        rt.SetParent(backgroundContainer);
        rt.localPosition = Vector2.zero;
        rt.SetDefaultScale();
        rt.anchorMax = new Vector2(1, 1);
        rt.anchorMin = new Vector2(0, 0);
        // Corner anchors with zero size delta make the image fill the container, and
        // preserveAspect keeps the sprite unstretched inside it.
        rt.sizeDelta = Vector2.zero;
        
        Image image = obj.AddComponent<Image>();
        image.sprite = newBackground.sprite;
        image.preserveAspect = true;

        Color color = image.color;
        color.a = 0;
        image.color = color;
        
        // A local copy is captured so the callback destroys this image even after
        // previousBackground has moved on to a newer one.
        var previous = previousBackground;
        if (previous != null)
        {
            previous.GetComponent<Image>().DOFade(0, 1).OnComplete(() =>
            {
                Destroy(previous.gameObject);
            });
        }
        
        image.DOFade(1, 1);

        previousBackground = rt;
    }

    public void LaunchFreeplay()
    {
        AngelCrosshairDifficulty newAngelDifficulty = angelCrosshairDifficultySelector.CurrentSelection.Data;
        
        // These defaults of 5 and 1 apply to any difficulty the switch does not list; Disabled
        // keeps minCount 5 but sets rate 0.
        int minCount = 5;
        float rate = 1;
        
        // For example, Low gives minCount 10 and rate 0.5, while Hellish gives 1 and 5.
        switch (newAngelDifficulty)
        {
            case AngelCrosshairDifficulty.Disabled:
                rate = 0;
                break;
            case AngelCrosshairDifficulty.Low:
                minCount = 10;
                rate = 0.5f;
                break;
            case AngelCrosshairDifficulty.Normal:
                minCount = 5;
                rate = 1f;
                break;
            case AngelCrosshairDifficulty.Hell:
                minCount = 5;
                rate = 2f;
                break;
            case AngelCrosshairDifficulty.Hellish:
                minCount = 1;
                rate = 5f;
                break;
        }
        
        var saveDatas = SaveDatas.GetSaveDatas();

        List<InteractionEntity> availableGhosts = new List<InteractionEntity>(InteractionManager.Instance.InteractionDatabase.interactions);

        // Keeps database ghosts outside excludedGhosts whose entityName is recorded as spawned in
        // the save; Except also drops duplicates.
        availableGhosts = availableGhosts.Except(excludedGhosts).Where(x => saveDatas.GetKnownSpawnedGhosts().Contains(x.entityName)).ToList();

        // With no known ghosts, the first database entry is added so the list is not empty.
        if (availableGhosts.Count == 0)
        {
            availableGhosts.Add(InteractionManager.Instance.InteractionDatabase.interactions.First());
        }
        
        // The level gets no intro dialogue, no starting ghosts, 10000 starting ecto and an endless
        // victory condition carrying the difficulty values.
        LevelData data = new()
        {
            levelSceneName = freeplayLevelSceneName,
            background = backgroundSelector.GetSelectedBackground(),
            dialogueIntro = "",
            enableRecycler = true,
            spawnableGhosts = availableGhosts,
            audioClip = backgroundMusicSelector.CurrentSelection.Data,
            startGhosts = new(),
            startingEcto = 10000,
            victoryCondition = new VictoryConditionEndless()
            {
                objectiveString = "Freeplay !",
                minGhostForAngels = minCount,
                crosshairSpawnerRate = rate
            }
        };
        GameManager.Instance.LoadLevel(data, true);
    }
}
