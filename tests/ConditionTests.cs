/*
 * Tests each level's victory condition and the angel crosshair spawner using the Start, Frames and
 * Seconds helpers of TestBase. Each test casts the current level's victoryCondition to the type
 * that level uses. It then changes state such as the ectoplasm bank count, the time limit, the
 * game state or the ghost pawns. Finally it checks the outcome of CheckVictory, the objective text
 * or the defeat reason.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static VictoryConditionBase.VictoryStatus;

public class ConditionTests : TestBase
{
    [Fact]
    public void EctoplasmCountWinsAtTheAmountAndNeverLoses()
    {
        Start(0);
        var condition = (ConditionEctoplasmCount)GM.CurrentLevelData.victoryCondition;
        // Level 0 targets 110 ectoplasms, so 109 stays None and exactly 110 gives Victory, meaning
        // the target counts as reached.
        Assert.Equal("Collect 110 ectoplasms !", condition.GetObectiveString());
        UIEctoBank.Instance.CurrentEcto = 109;
        Assert.Equal(None, condition.CheckVictory());
        UIEctoBank.Instance.CurrentEcto = 110;
        Assert.Equal(Victory, condition.CheckVictory());
        Assert.Null(condition.GetDefeatReason());
    }

    [Fact]
    public void TimedEctoplasmLosesWhenTimeRunsOutFirst()
    {
        Start(1); // the intro holds the clock
        var condition = (ConditionEctoplasmCountTime)GM.CurrentLevelData.victoryCondition;
        // A limit of 65 seconds is shown as minutes and two-digit seconds, 1:05.
        condition.timeLimit = 65f;
        Assert.Equal("Collect 150 ectoplasms !\n\nRemaining time : 1:05", condition.GetObectiveString());
        condition.timeLimit = 0.1f;
        UIEctoBank.Instance.CurrentEcto = 0;
        // Counts the CheckVictory calls made before the result leaves None; 6 or 7 calls are
        // expected to use up the 0.1 s limit.
        int calls = 0;
        while (condition.CheckVictory() == None) calls++;
        Assert.InRange(calls, 6, 7);
        // Once the time is up, reaching 150 still gives Defeat, so the timeout wins over a late
        // count.
        UIEctoBank.Instance.CurrentEcto = 150;
        Assert.Equal(Defeat, condition.CheckVictory());
        Assert.Equal("Time's up !", condition.GetDefeatReason());
        // Init resets RemainingTime to timeLimit, and then the same 150 count gives Victory.
        condition.Init();
        Assert.Equal(0.1f, condition.RemainingTime);
        Assert.Equal(Victory, condition.CheckVictory());
    }

    [Fact]
    public void SurvivalNeedsItsGhostsUntilTheEnd()
    {
        Start(3);
        var condition = (VictoryConditionSurvival)GM.CurrentLevelData.victoryCondition;
        condition.timeObjective = 65f;
        condition.Init();
        Assert.Equal("Have 3 ghosts alive at the timer's end !\n\nRemaining time : 1:05", condition.GetObectiveString());
        Assert.False(InteractionManager.Instance.spawnEcto);
        Assert.Equal(0, AngelCrosshairSpawner.Instance.minGhostCount);
        condition.timeObjective = 0f;
        Assert.Equal(Victory, condition.CheckVictory());
        // With the timer already at zero this was a Victory; destroying three of the level's
        // ghosts has to turn it into Defeat.
        LevelManager.Instance.GhostPawns.Take(3).ToList().ForEach(g => Object.Destroy(g.gameObject));
        // Steps one frame between the destroys and the check, so the check sees the ghosts gone.
        Frames(1);
        Assert.Equal(Defeat, condition.CheckVictory());
        Assert.Equal("Too many ghosts were redeemed !", condition.GetDefeatReason());
    }

    [Fact]
    public void TypeOfGhostCountsOnlyItsGhosts()
    {
        Start(2);
        var condition = (VictoryConditionTypeOfGhost)GM.CurrentLevelData.victoryCondition;
        Assert.Equal("Have at least 3 GhostGirl ghosts !", condition.GetObectiveString());
        // Interaction 0 gives the boy prefab and interaction 1 the girl prefab. Two girls plus one
        // boy stay below the 3 needed, and a third girl reaches the target.
        GhostPawn boy = Scenes.Ghosts.interactions[0].ghostPrefab, girl = Scenes.Ghosts.interactions[1].ghostPrefab;
        LevelManager.Instance.SpawnGhost(girl);
        LevelManager.Instance.SpawnGhost(girl);
        LevelManager.Instance.SpawnGhost(boy);
        Assert.Equal(None, condition.CheckVictory());
        LevelManager.Instance.SpawnGhost(girl);
        Assert.Equal(Victory, condition.CheckVictory());
    }

    [Fact]
    public void InitSetsTheAngelSpawnerAndEndlessNeverEnds()
    {
        Start(0);
        var spawner = AngelCrosshairSpawner.Instance;
        var endless = new VictoryConditionEndless { minGhostForAngels = 2, crosshairSpawnerRate = 2f };
        endless.Init();
        Assert.Equal(2, spawner.minGhostCount);
        Assert.Equal(4f, spawner.minTimer);
        Assert.Equal(7.5f, spawner.maxTimer);
        Assert.Equal(None, endless.CheckVictory());
        Assert.Equal("Endless !", endless.GetObectiveString());
        // A rate of 0 switches the spawner off entirely instead of setting its timers.
        new VictoryConditionEndless { crosshairSpawnerRate = 0f }.Init();
        Assert.False(spawner.enabled);
    }

    [Fact]
    public void AngelsRedeemGhostsOnlyInPlayAndAboveTheMinimum()
    {
        Start(0);
        var spawner = AngelCrosshairSpawner.Instance;
        Seconds(16f);
        Assert.Single(LevelManager.Instance.GhostPawns); // one ghost, five needed
        // A minimum of 1 and both timers fixed at 1 s, followed by ResetTimer, makes the next
        // angel due after one second.
        spawner.minGhostCount = 1;
        spawner.minTimer = spawner.maxTimer = 1f;
        spawner.ResetTimer();
        // Two seconds in the Outro state leave the ghost alive, so angels redeem only during Game.
        GM.CurrentGameState = GameManager.GameState.Outro;
        Seconds(2f);
        Assert.Single(LevelManager.Instance.GhostPawns);
        GM.CurrentGameState = GameManager.GameState.Game;
        // Back in Game, 1.1 s passes the 1 s timer and the single ghost is redeemed.
        Seconds(1.1f);
        Assert.Empty(LevelManager.Instance.GhostPawns);
    }
}
