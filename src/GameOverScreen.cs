/*
 * Runs one end-of-level panel, set up for either victory or defeat. Start subscribes to the
 * matching GameManager event and OnDestroy removes the listener. When triggered, the panel plays
 * its animator trigger, mutes the music, plays a stinger, freezes time a second later and, on
 * victory, saves the level as cleared. Its buttons restore the music volume and load the next
 * level, the same level or the main menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameOverScreen : MonoBehaviour
{
    public Animator animator;
    public GameObject content;

    public SFXPlayer stinger;

    public LevelDatabase levelDatabase;

    public enum TriggerType
    {
        Victory,
        Defeat
    }

    public string triggerName = "ComeIn";
    public TriggerType triggerType = TriggerType.Defeat;

    public GameObject continueButton;


    void Start()
    {
        if (triggerType == TriggerType.Defeat)
        {
            GameManager.Instance.onLevelDefeat.AddListener(OnTriggerDefeat);
        }
        else if (triggerType == TriggerType.Victory)
        {   
            GameManager.Instance.onLevelVictory.AddListener(OnTriggerVictory);
        }

        content.SetActive(true);

        if (levelDatabase == null)
        {   
            if (continueButton != null)
                continueButton.SetActive(false);
        }
        else
        {
            var levelIndex = levelDatabase.levels.IndexOf(GameManager.Instance.CurrentLevelData);
            // Continue is hidden when the current level is missing from the list (-1) or is the
            // last one; with 4 levels, index 3 hides it.
            if (levelIndex >= levelDatabase.levels.Count - 1 || levelIndex == -1)
            {
                if (continueButton != null)
                    continueButton.SetActive(false);
            }
        }
    }

    void OnDestroy()
    {
        // Skips unsubscribing when no GameManager instance remains.
        if (GameManager.Instance != null)
        {
            if (triggerType == TriggerType.Defeat)
            {   
                GameManager.Instance.onLevelDefeat.RemoveListener(OnTriggerDefeat);
            }
            else if (triggerType == TriggerType.Victory)
            {   
                GameManager.Instance.onLevelVictory.RemoveListener(OnTriggerVictory);
            }
        }
    }

    public void ContinueButtonClick()
    {
        if (levelDatabase == null)
        {
            return;
        }

        var bgmPlayer = BGMManager.Instance;
        if (bgmPlayer != null)
        {
            // Undoes the mute applied in OnTrigger before loading.
            bgmPlayer.SetVolume(1f, 0.25f);
        }

        var levelIndex = levelDatabase.levels.IndexOf(GameManager.Instance.CurrentLevelData);
        // Same end-of-list guard as in Start, so a click can never index past the list.
        if (levelIndex >= levelDatabase.levels.Count - 1 || levelIndex == -1)
        {
            return;
        }

        GameManager.Instance.LoadLevel(levelDatabase.levels[levelIndex + 1]);
    }

    public void TryAgainButtonClick()
    {
        var bgmPlayer = BGMManager.Instance;
        if (bgmPlayer != null)
        {
            bgmPlayer.SetVolume(1f, 0.25f);
        }

        // The fade path of LoadLevel sets timeScale back to 1 after the freeze from
        // _StopTimeDelay.
        GameManager.Instance.LoadLevel(GameManager.Instance.CurrentLevelData);
    }

    public void BackToMainMenuButtonClick()
    {
        var bgmPlayer = BGMManager.Instance;
        if (bgmPlayer != null)
        {
            bgmPlayer.SetVolume(1f, 0.25f);
        }

        GameManager.Instance.LoadMainMenu();
    }

    void OnTriggerDefeat(string reason)
    {   
        OnTrigger(false);
    }

    void OnTriggerVictory()
    {   
        OnTrigger(true);
    }

    void OnTrigger(bool saveAsCompleted)
    {
        animator.SetTrigger(triggerName);
        var bgmPlayer = BGMManager.Instance;
        if (bgmPlayer != null)
        {
            bgmPlayer.SetVolume(0f, 0.25f);
        }

        stinger?.Play();
        // WaitForSeconds uses scaled time, so the outro plays for one second before timeScale 0
        // freezes the game.
        StartCoroutine(_StopTimeDelay(1f));

        if (saveAsCompleted)
        {
            var datas = SaveDatas.GetSaveDatas();
            // Looks the level up in GameManager's database rather than this screen's; a level
            // missing from it is not saved.
            var index = GameManager.Instance.levelDatabase.levels.IndexOf(GameManager.Instance.CurrentLevelData);
            if (index < 0)
            {
                return;
            }

            // Overwrites the entry for this index with the Cleared state, then writes the save
            // data to file.
            datas.SaveLevelDataIndex(index, new SaveDatas.LevelSaveData() { 
                levelIndex = index,
                completionState = SaveDatas.LevelSaveData.LevelCompletionState.Cleared
            });

            SaveDatas.SaveDataToFile(datas);
        }
    }

    IEnumerator _StopTimeDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        Time.timeScale = 0f;
    }
}
