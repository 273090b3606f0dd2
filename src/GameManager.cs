/*
 * Keeps one persistent manager that owns the game state, the current level and scene changes.
 * Every write to CurrentGameState raises onGameStateChanged, and Update checks the victory
 * condition only during Game, ending the level once. LoadLevel either swaps scenes at once and
 * sets the level up a frame later, or closes a UI cutout, shows a loading scene, loads the target
 * in the background and reopens the view. Level setup initialises the victory condition, spawns
 * the starting ghosts and then enters Game, Intro (when there is dialogue) or Menu.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class GameManager : MonoBehaviour
{
    public enum GameState
    {
        Menu,
        Intro,
        Game,
        Outro,
        Loading,
    }

    [System.Serializable]
    public struct OnGameStateChangedEventArgs
    {
        public GameState oldState;
        public GameState newState;
    }

    private GameState currentGameState;
    public GameState CurrentGameState
    {
        get
        {
            return currentGameState;
        }
        set
        {
            // Fires even when the new state equals the old one; listeners receive both values.
            GameState oldState = currentGameState;
            currentGameState = value;
            Debug.Log($"New Game State : {currentGameState}");

            onGameStateChanged?.Invoke(new OnGameStateChangedEventArgs() { oldState = oldState, newState = currentGameState });
        }
    }

    [HideInInspector]
    public LevelData CurrentLevelData { get; private set; }
    public static GameManager Instance { get; private set; }

    public LevelDatabase levelDatabase;

    public AudioMixer masterMixer;

    public UnityEvent<OnGameStateChangedEventArgs> onGameStateChanged = new UnityEvent<OnGameStateChangedEventArgs>();
    public UnityEvent onLevelVictory = new UnityEvent();
    public UnityEvent<string> onLevelDefeat = new UnityEvent<string>();

    private bool levelEnded;

    public VictoryConditionBase overrideVictoryCondition;

    public int mainMenuSceneIndex;
    public int loadingSceneIndex = 1;

    public CanvasGroup fadeScreen;
    public RectTransform cutoutTransform;

    void Awake()
    {
        // A later copy destroys itself, so the first one, kept across scene loads, stays the only
        // Instance.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    private void Start()
    {
        if (masterMixer != null && PlayerPrefs.HasKey("MasterVolume"))
        {
            // The stored volume is linear, and 20·log10 turns it into decibels, so 1 gives 0 dB
            // and 0.5 gives about -6 dB.
            masterMixer.SetFloat("MasterAttenuation", Mathf.Log10(PlayerPrefs.GetFloat("MasterVolume")) * 20f);
        }
    }

    void Update()
    {
        // levelEnded makes victory or defeat fire only once per level, until a load resets it.
        if (levelEnded || currentGameState != GameState.Game || CurrentLevelData == null)
        {
            return;
        }

        // An override set at runtime takes precedence over the level's own condition; both load
        // paths clear it.
        var vic = overrideVictoryCondition != null ? overrideVictoryCondition : CurrentLevelData.victoryCondition;

        if (vic != null)
        {
            var victory = vic.CheckVictory();

            // F1 and F2 force victory or defeat, replacing the result checked this frame.
            if (Input.GetKeyDown(KeyCode.F1))
            {
                victory = VictoryConditionBase.VictoryStatus.Victory;
            }
            else if (Input.GetKeyDown(KeyCode.F2))
            {
                victory = VictoryConditionBase.VictoryStatus.Defeat;
            }

            if (victory == VictoryConditionBase.VictoryStatus.Victory)
            {
                levelEnded = true;

                // The state changes to Outro before the event fires, so listeners already see the
                // level as over.
                CurrentGameState = GameState.Outro;
                onLevelVictory?.Invoke();
            }
            else if (victory == VictoryConditionBase.VictoryStatus.Defeat)
            {
                levelEnded = true;

                CurrentGameState = GameState.Outro;
                onLevelDefeat?.Invoke(vic.GetDefeatReason());
            }
        }
    }

    public void LoadLevel(LevelData levelData, bool fade = true)
    {
        // Calls made during a load are ignored; the state leaves Loading only when level setup or
        // dialogue changes it.
        if (CurrentGameState == GameState.Loading)
        {
            return;
        }

        CurrentGameState = GameState.Loading;

        if (!fade)
        {
            // An end screen may have stopped time; the fade path restores it the same way.
            Time.timeScale = 1f;
            if (levelData != null)
                SceneManager.LoadScene(levelData.levelSceneName);
            else
                SceneManager.LoadScene(mainMenuSceneIndex);
            
            CurrentLevelData = levelData;
            levelEnded = false;
            overrideVictoryCondition = null;
            StartCoroutine(_LevelLoadedInternal(levelData));
            return;
        }

        fadeScreen.blocksRaycasts = true;
        fadeScreen.alpha = 1f;

        // SetUpdate(true) runs the tween on unscaled time, so it still plays after an end screen
        // has set timeScale to 0.
        cutoutTransform.DOSizeDelta(new Vector2(0f, 0f), 0.5f).SetEase(Ease.OutExpo).SetUpdate(true).OnComplete(() => {
            Time.timeScale = 1f;
            SceneManager.LoadScene(loadingSceneIndex);
            // The coroutine survives the scene change because this object is kept with
            // DontDestroyOnLoad.
            StartCoroutine(_LoadingSceneInternal(levelData));
        });
    }

    public void LoadMainMenu(bool fade = true)
    {
        LoadLevel(null, fade);
    }

    public void ReloadCurrentLevel(bool fade = true)
    {
        LoadLevel(CurrentLevelData, fade);
    }

    private IEnumerator _LevelLoadedInternal(LevelData levelData)
    {
        // LoadScene finishes at the end of this frame, so the new scene's LevelManager is awake
        // only on the next one.
        yield return null;

        if (levelData != null)
        {
            if (levelData.victoryCondition != null)
            {
                levelData.victoryCondition.Init();
            }

            // Each start entry spawns count copies of its ghost prefab, so entries of 3 and 2 give
            // 5 ghosts.
            foreach (var ghost in levelData.startGhosts)
            {
                for (int i = 0; i < ghost.count; i++)
                {
                    LevelManager.Instance.SpawnGhost(ghost.entity.ghostPrefab);
                }
            }

            if (string.IsNullOrWhiteSpace(levelData.dialogueIntro))
            {
                CurrentGameState = GameState.Game;
            }
            else
            {
                TriggerLevelDialogue(true);
            }
        }
        else
        {
            CurrentGameState = GameState.Menu;
        }
    }

    private IEnumerator _LoadingSceneInternal(LevelData levelData)
    {
        // Waits one frame so the loading scene is active before the overlay is hidden.
        yield return null;

        overrideVictoryCondition = null;
        fadeScreen.alpha = 0f;

        AsyncOperation op;
        if (levelData != null)
            op = SceneManager.LoadSceneAsync(levelData.levelSceneName);
        else
            op = SceneManager.LoadSceneAsync(mainMenuSceneIndex);

        // While activation is held back, Unity stops progress at 0.9, so the loop below waits for
        // a scene that is fully loaded but not yet active.
        op.allowSceneActivation = false;

        while (op.progress < 0.9f)
        {
            yield return null;
        }

        // Keeps the loading scene up for at least one more second.
        yield return new WaitForSeconds(1.0f);
        // Set before activation, so the Awake and Start calls of the new scene already find the
        // new level data.
        CurrentLevelData = levelData;
        levelEnded = false;

        op.allowSceneActivation = true;

        while (!op.isDone)
        {
            yield return null;
        }

        // The overlay comes back on so the reveal below starts from a closed view.
        fadeScreen.alpha = 1f;
        yield return null;

        if (levelData != null)
        {
            if (levelData.victoryCondition != null)
            {
                levelData.victoryCondition.Init();
            }

            foreach (var ghost in levelData.startGhosts)
            {
                for (int i = 0; i < ghost.count; i++)
                {
                    LevelManager.Instance.SpawnGhost(ghost.entity.ghostPrefab);
                }
            }

            // When there is an intro, the state stays Loading until the reveal finishes and the
            // dialogue starts.
            if (string.IsNullOrWhiteSpace(levelData.dialogueIntro))
            {
                CurrentGameState = GameState.Game;
            }
        }
        else
        {
            CurrentGameState = GameState.Menu;
        }

        // Runs on scaled time, which LoadLevel has already set back to 1.
        cutoutTransform.DOSizeDelta(
            new Vector2(2400f, 2400f), 0.5f
        ).SetEase(Ease.InExpo).OnComplete(() => {
            fadeScreen.blocksRaycasts = false;
            if (levelData != null && !string.IsNullOrWhiteSpace(levelData.dialogueIntro))
            {
                TriggerLevelDialogue(true);
            }
        });
    }

    public void DebugSetLevelData(LevelData levelData)
    {
        // Writes the field directly, so no state event fires; no ghosts are spawned and levelEnded
        // is not reset.
        currentGameState = GameState.Intro;
        Debug.Log("Debug level data loaded.");
        CurrentLevelData = levelData;

        if (levelData.victoryCondition != null)
        {
            levelData.victoryCondition.Init();
        }
    }

    public void TriggerLevelDialogue(bool changeStateOnCompletion)
    {
        if (CurrentLevelData != null && !string.IsNullOrWhiteSpace(CurrentLevelData.dialogueIntro))
        {
            // When the dialogue completes, the state moves from Intro to Game, which lets Update
            // start checking for victory.
            CurrentGameState = GameState.Intro;
            LevelManager.Instance.dialogueRunner.StartDialogue(CurrentLevelData.dialogueIntro);
            LevelManager.Instance.dialogueRunner.onDialogueComplete.AddListener(() => {
                CurrentGameState = GameState.Game;
            });
        }
    }
}
