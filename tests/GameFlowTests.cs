/*
 * Follows the GameManager through scene loads and state changes: the single surviving instance and
 * its master volume, fading and non-fading loads through the Loading scene, reloads and the return
 * to the menu, the intro dialogue, once-only victory and defeat events, and a level started
 * straight from debug data. Tests subscribe to onGameStateChanged, onLevelVictory and
 * onLevelDefeat, count what arrives, and advance frames so each transition can finish. The
 * assertions show F1 ending a level in victory and F2 in defeat.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameManager.GameState;

public class GameFlowTests : TestBase
{
    [Fact]
    public void OneGameManagerSurvivesAndSetsTheMasterVolume()
    {
        // A linear 0.5 reaches the mixer in decibels as 20 * log10(0.5), about -6.02.
        PlayerPrefs.SetFloat("MasterVolume", 0.5f);
        Start();
        GameManager first = GM;
        Assert.True(first.masterMixer.GetFloat("MasterAttenuation", out float db));
        Assert.Equal(-6.02f, db, 2);

        GameObject copy = null;
        // A second GameManager built later is gone within a frame, and a LoadLevel call with null
        // level data keeps the first instance.
        Engine.Build(() => copy = Scenes.Add<GameManager>("Copy").gameObject);
        Frames(1);
        Assert.True(copy == null);
        GM.LoadLevel(null, false);
        Assert.Same(first, GM);
        Assert.True(GM != null);
    }

    [Fact]
    public void LoadLevelWithFadeGoesThroughTheLoadingScene()
    {
        Start();
        GameObject menu = GameObject.Find("MainMenu");
        var states = new List<GameManager.GameState>();
        GM.onGameStateChanged.AddListener(a => states.Add(a.newState));
        LevelData level = Scenes.Levels.levels[3];
        Time.timeScale = 0f; // as an end screen leaves it: the cutout still closes
        // Two loads in a row: only the first takes effect, so levels[3] is reached and the states
        // go Loading then Game once.
        GM.LoadLevel(level);
        GM.LoadLevel(Scenes.Levels.levels[0]);

        // The Loading scene stays for at least 90 frames, and the level scene is active by 95.
        Frames(30);
        Assert.Equal("Loading", Scene);
        Assert.True(menu == null);
        Frames(60);
        Assert.Equal("Loading", Scene);
        Frames(5);
        Assert.Equal("Level 1", Scene);
        Assert.Equal(new[] { Loading, Game }, states);
        Assert.Same(level, GM.CurrentLevelData);
        Assert.Equal(5, LevelManager.Instance.GhostPawns.Count);
        Assert.False(InteractionManager.Instance.spawnEcto); // the survival condition's Init
        Seconds(0.6f);
        // About 0.6 s into the level, the cutout has opened to 2400 wide and the fade screen no
        // longer blocks clicks.
        Assert.Equal(2400, GM.cutoutTransform.sizeDelta.x, 1);
        Assert.False(GM.fadeScreen.blocksRaycasts);
    }

    [Fact]
    public void LoadWithoutFadeReloadAndMainMenu()
    {
        Start(0);
        // Asked for during a frame: the intro starts on the new scene's runner.
        GM.onLevelVictory.AddListener(() => GM.LoadLevel(Scenes.Levels.levels[1], false));
        // F1 wins level 0; the listener then loads levels[1] without a fade, which opens on the
        // Intro node with a single pawn.
        Input.PressKey(KeyCode.F1);
        Frames(2);
        Assert.Equal(Intro, GM.CurrentGameState);
        Assert.Equal("Intro", LevelManager.Instance.dialogueRunner.CurrentNodeName);
        Assert.Single(LevelManager.Instance.GhostPawns);

        Time.timeScale = 0f; // as an end screen leaves it
        // Without a fade the scene switches inside the call; two frames later the time scale is
        // back at 1.
        GM.LoadLevel(Scenes.Levels.levels[3], false);
        Assert.Equal("Level 1", Scene);
        Frames(2);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(5, LevelManager.Instance.GhostPawns.Count);
        Assert.Equal(Game, GM.CurrentGameState); // the survival condition's three ghosts are there
        var manager = LevelManager.Instance;
        // Reloading destroys the old LevelManager at once and keeps the same level data.
        GM.ReloadCurrentLevel(false);
        Assert.True(manager == null);
        Assert.Same(Scenes.Levels.levels[3], GM.CurrentLevelData);
        Frames(1);
        // Returning to the menu clears CurrentLevelData and sets the Menu state.
        GM.LoadMainMenu(false);
        Frames(1);
        Assert.Equal("Main Menu", Scene);
        Assert.Equal(Menu, GM.CurrentGameState);
        Assert.Null(GM.CurrentLevelData);
    }

    [Fact]
    public void IntroDialogueRunsBeforeTheGame()
    {
        Start();
        Press("Play2"); // UIMainMenu.PlayLevel(1)
        // The fading load holds the Loading state for two seconds and reaches Intro within half a
        // second more.
        Seconds(2f);
        Assert.Equal(Loading, GM.CurrentGameState);
        Seconds(0.5f);
        Assert.Equal(Intro, GM.CurrentGameState);
        Assert.Equal("Intro", LevelManager.Instance.dialogueRunner.CurrentNodeName);
        // Stopping the dialogue runner moves straight into the Game state.
        LevelManager.Instance.dialogueRunner.Stop();
        Assert.Equal(Game, GM.CurrentGameState);
    }

    [Fact]
    public void VictoryAndDefeatFireOnce()
    {
        Start(0);
        int wins = 0;
        var reasons = new List<string>();
        GM.onLevelVictory.AddListener(() => wins++);
        GM.onLevelDefeat.AddListener(reasons.Add);
        // 110 ecto meets level 0's condition; after three frames onLevelVictory has fired just
        // once and the state is Outro.
        UIEctoBank.Instance.CurrentEcto = 110;
        Frames(3);
        Assert.Equal(1, wins);
        Assert.Equal(Outro, GM.CurrentGameState);

        GM.LoadLevel(Scenes.Levels.levels[1], false); // intro: Update waits for the Game state
        // While the intro runs, F2 brings no defeat.
        Input.PressKey(KeyCode.F2);
        Frames(1);
        Assert.Empty(reasons);
        LevelManager.Instance.dialogueRunner.Stop();
        Input.PressKey(KeyCode.F2);
        Frames(2);
        // After the dialogue ends, F2 ends the level, and the reason string reaches onLevelDefeat.
        Assert.Equal(new[] { "Time's up !" }, reasons);

        GM.LoadLevel(Scenes.Levels.levels[3], false);
        // The override replaces the level's own condition, so destroying every ghost ends nothing,
        // yet F1 still brings a second victory.
        GM.overrideVictoryCondition = new VictoryConditionEndless();
        Frames(1);
        foreach (GhostPawn ghost in LevelManager.Instance.GhostPawns.ToArray()) Object.Destroy(ghost.gameObject);
        Frames(2);
        Assert.Equal(Game, GM.CurrentGameState); // three ghosts short, but the override never ends
        Input.PressKey(KeyCode.F1);
        Frames(1);
        Assert.Equal(2, wins);
    }

    [Fact]
    public void DebugLevelDataStartsItsLevelInPlace()
    {
        // Start(3) loads levels[3] in place and goes straight to Game, with five pawns, no minimum
        // ghost count for the angel spawner and 200 starting ecto.
        Start(3);
        Assert.Equal("Level 1", Scene);
        Assert.Equal(Game, GM.CurrentGameState);
        Assert.Equal(5, LevelManager.Instance.GhostPawns.Count);
        Assert.Equal(0, AngelCrosshairSpawner.Instance.minGhostCount);
        Assert.Equal("Ecto: 200", UIEctoBank.Instance.text.text);
    }
}
