/*
 * Exercises the ecto economy: the bank's text, pulse and change events, the shop button that
 * spends ecto to spawn a ghost and records it in the save file, the balloon that falls, lands,
 * blinks and pops, and the orb effect that carries ecto to the bank through a reused pool. Each
 * test enters the first level with Start(0), then drives the frame loop with Frames or Seconds
 * between assertions, so the call order and the frame counts are part of what is checked. Results
 * are read back through singletons such as UIEctoBank.Instance and LevelManager.Instance.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class EctoTests : TestBase
{
    [Fact]
    public void BankShowsIncomeAndSpending()
    {
        Start(0);
        var bank = UIEctoBank.Instance;
        // Level 0 starts with 100 ecto, which the income and spending checks below build on.
        Assert.Equal("Ecto: 100", bank.text.text);
        int changes = 0;
        // The counter ends at 2: one change for the income and one for the spending.
        bank.onEctoValueChanged.AddListener(() => changes++);
        bank.NotifyEctoIncome(5);
        Assert.Equal("Ecto: 105", bank.text.text);
        // Three frames in, the sprite is mid-pulse; by thirteen frames the pulse has ended and the
        // scale is back at one.
        Frames(3);
        Assert.NotEqual(Vector3.one, bank.sprite.transform.localScale);
        Frames(10);
        Assert.Equal(Vector3.one, bank.sprite.transform.localScale);
        // Spending more than the balance is not refused: 105 - 200 leaves -95.
        bank.SpendEcto(200);
        Assert.Equal(-95, bank.CurrentEcto);
        Assert.Equal(2, changes);
    }

    [Fact]
    public void ShopSpawnsForItsCostAndRemembersTheGhost()
    {
        Start(0);
        var girl = Find<UIGhostSpawnerButton>("GhostGirl");
        // interactions[1] is the entity behind the GhostGirl button; its ghostUIImage is what the
        // button shows once that ghost is known.
        var entity = Scenes.Ghosts.interactions[1];
        Assert.True(girl.GetComponent<Button>().interactable);
        Assert.Equal("100", girl.costText.text);
        // Before any spawn the button shows a sprite named Unknown.
        Assert.Equal("Unknown", girl.graphic.sprite.name);
        // The press costs the full 100 ecto, so the balance drops to 0 and a second pawn joins the
        // one the level starts with.
        Press("GhostGirl");
        Assert.Equal(2, LevelManager.Instance.GhostPawns.Count);
        Assert.Equal(0, UIEctoBank.Instance.CurrentEcto);
        Assert.Same(entity.ghostUIImage, girl.graphic.sprite);
        // The spawned ghost's name is already in the file when it is read back.
        Assert.Equal(new[] { "GhostGirl" }, SaveDatas.ReadSaveDataFromFile(false).GetKnownSpawnedGhosts());
        // With 0 ecto left the button can no longer be pressed.
        Assert.False(girl.GetComponent<Button>().interactable);
        // Calling SpawnGhost directly with too little ecto still adds no pawn.
        girl.SpawnGhost();
        Assert.Equal(2, LevelManager.Instance.GhostPawns.Count);
        // Outside the Game state even 500 ecto buys no ghost.
        GM.CurrentGameState = GameManager.GameState.Outro;
        UIEctoBank.Instance.CurrentEcto = 500;
        girl.SpawnGhost();
        Assert.Equal(2, LevelManager.Instance.GhostPawns.Count);

        // After a reload, GhostGirl's button takes its known sprite from the save, while GhostBoy,
        // never spawned, stays Unknown.
        GM.ReloadCurrentLevel(false);
        Frames(1);
        Assert.Same(entity.ghostUIImage, Find<UIGhostSpawnerButton>("GhostGirl").graphic.sprite);
        Assert.Equal("Unknown", Find<UIGhostSpawnerButton>("GhostBoy").graphic.sprite.name);
    }

    [Fact]
    public void BalloonFallsBouncesLandsBlinksAndVanishes()
    {
        Start(0);
        InteractionManager.Instance.SpawnEctoBalloon(new Vector3(0f, 4f, 0f));
        var balloon = Object.FindObjectsOfType<EctoBalloon>().Single();
        // A lock height far below the view lets it fall to the ground; zero offset and a fixed
        // one-second kill timer make the timing exact.
        balloon.lockAtYValue = -100f;
        balloon.randomMaxOffset = 0f;
        balloon.minKillTimer = balloon.maxKillTimer = 1f;
        // A fast push to the left bounces off the edge: after 30 frames the x velocity has turned
        // positive and the balloon is still right of -9.5.
        balloon.Rigidbody.velocity = new Vector2(-20f, 0f);
        Frames(30);
        Assert.True(balloon.Rigidbody.velocity.x > 0f);
        Assert.True(balloon.transform.position.x > -9.5f);
        Seconds(1.5f);
        // Once landed, the body is kinematic and the animator's IsGrounded flag is set.
        Assert.True(balloon.Rigidbody.isKinematic);
        Assert.InRange(balloon.transform.position.y, -4.8f, -4.4f); // the view's bottom, less its half height
        Assert.Equal(true, balloon.GetComponent<Animator>().parameters["IsGrounded"]);
        // With scaled time stopped, five seconds pass without the balloon being destroyed; once
        // time runs again, two seconds are enough.
        Seconds(1f);
        Time.timeScale = 0f; // blinking waits on scaled time
        Seconds(5f);
        Assert.True(balloon != null);
        Time.timeScale = 1f;
        Seconds(2f);
        Assert.True(balloon == null);

        InteractionManager.Instance.SpawnEctoBalloon(new Vector3(3f, 3f, 0f));
        balloon = Object.FindObjectsOfType<EctoBalloon>().Single();
        // A lock height inside the view stops the fall in mid-air: within half a second it is
        // kinematic near y 2.5.
        balloon.lockAtYValue = 2.5f;
        Seconds(0.5f);
        Assert.True(balloon.Rigidbody.isKinematic);
        Assert.InRange(balloon.transform.position.y, 1.3f, 3.5f);
        int pops = 0;
        balloon.onPop.AddListener(() => pops++);
        // A click during Outro is ignored, so no pop is counted.
        GM.CurrentGameState = GameManager.GameState.Outro;
        EventSystem.current.Click(ScreenOf(balloon));
        GM.CurrentGameState = GameManager.GameState.Game;
        Assert.Equal(0, pops);
        // In the Game state the click pops it: one onPop, the object gone after a frame, and ten
        // orbs in the VFX manager's pool.
        EventSystem.current.Click(ScreenOf(balloon));
        Frames(1);
        Assert.Equal(1, pops);
        Assert.True(balloon == null);
        Assert.Equal(10, EctoVFXManager.Instance.objectPool.transform.childCount);

        var animator = balloon.GetComponent<Animator>();
        // Each pair sits on one side of a boundary: up to 5 gives Color 0, 6 to 25 gives 1, 26 to
        // 50 gives 2, and 51 gives 3.
        foreach (var (value, color) in new[] { (5, 0f), (6, 1f), (25, 1f), (26, 2f), (50, 2f), (51, 3f) })
        {
            balloon.value = value;
            balloon.UpdateColor();
            Assert.Equal(color, animator.parameters["Color"]);
        }
    }

    [Fact]
    public void OrbsFlyToTheBankAndReturnToThePool()
    {
        Start(0);
        var vfx = EctoVFXManager.Instance;
        Transform pool = vfx.objectPool.transform;
        // Three orbs from the origin give the pool three children.
        vfx.SpawnEffect(Vector3.zero, 3);
        Assert.Equal(3, pool.childCount);
        Frames(2);
        Assert.NotEqual(Vector3.zero, pool.GetChild(0).position);
        Seconds(4.5f);
        // After 4.5 seconds every orb has reached the bank, each adding 1 to the starting 100.
        Assert.Equal(103, UIEctoBank.Instance.CurrentEcto);
        Assert.All(Enumerable.Range(0, 3), i => Assert.False(pool.GetChild(i).gameObject.activeInHierarchy));
        // The second burst reuses inactive orbs: the pool stays at three children, two of them
        // active.
        vfx.SpawnEffect(Vector3.zero, 2);
        Assert.Equal(3, pool.childCount);
        Assert.Equal(2, Enumerable.Range(0, 3).Count(i => pool.GetChild(i).gameObject.activeInHierarchy));
    }
}
