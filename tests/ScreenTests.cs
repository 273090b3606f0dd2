/*
 * Checks the overlays around play: victory and defeat screens with their saves and buttons, the
 * post-processing fade, the drawer, hideable panels, survival countdown alerts, and the cutout and
 * divider materials. Many assertions depend on timing, so tests set Time.timeScale or advance
 * Seconds to see when a tween or music fade has finished. Volume reads the music level through
 * BGMManager.GetVolume.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;
using static SaveDatas.LevelSaveData;

public class ScreenTests : TestBase
{
    static float Volume => BGMManager.Instance.GetVolume();

    [Fact]
    public void VictoryScreenSavesAndContinues()
    {
        Start(0);
        var screen = Find<GameOverScreen>("VictoryScreen");
        // At half time scale, 110 ecto brings the victory screen in on the next frame; the defeat
        // screen's animator is left untouched.
        UIEctoBank.Instance.CurrentEcto = 110;
        Time.timeScale = 0.5f;
        Frames(1);
        Assert.Equal(true, screen.animator.parameters["ComeIn"]);
        Assert.False(Find<Animator>("DefeatScreen").parameters.ContainsKey("ComeIn"));
        Assert.Equal("VictoryStinger", AudioSource.played.Last().clip.name);
        // The level is saved as Cleared at once.
        Assert.Equal(LevelCompletionState.Cleared, SaveDatas.ReadSaveDataFromFile(false).GetLevelDataIndex(0).completionState);
        // The music is silent within 1.5 seconds; time keeps running until about 2.1 seconds, when
        // the screen stops it.
        Seconds(1.5f);
        Assert.Equal(0f, Volume);
        Assert.Equal(0.5f, Time.timeScale); // one scaled second is two here
        Seconds(0.6f);
        Assert.Equal(0f, Time.timeScale);
        // Continue restores the music and loads levels[1].
        Press("VictoryContinue");
        Seconds(3f);
        Assert.Equal(1f, Volume);
        Assert.Same(Scenes.Levels.levels[1], GM.CurrentLevelData);
    }

    [Fact]
    public void DefeatScreenOnTheLastLevelRetriesOrLeaves()
    {
        Start(3);
        Assert.Null(GameObject.Find("VictoryContinue"));
        Input.PressKey(KeyCode.F2);
        Frames(1);
        Assert.Equal(true, Find<Animator>("DefeatScreen").parameters["ComeIn"]);
        // A defeat saves nothing: the level stays at None.
        Assert.Equal(LevelCompletionState.None, SaveDatas.ReadSaveDataFromFile(false).GetLevelDataIndex(3).completionState);
        // Retry reloads the same level into Game; Menu returns to the main menu scene.
        Press("DefeatRetry");
        Seconds(3f);
        Assert.Equal(GameManager.GameState.Game, GM.CurrentGameState);
        Assert.Same(Scenes.Levels.levels[3], GM.CurrentLevelData);
        Press("DefeatMenu");
        Seconds(3f);
        Assert.Equal("Main Menu", Scene);
    }

    [Fact]
    public void ScreenFadeFadesTheVolumeAndCallsBack()
    {
        Start(0);
        var fade = ScreenFadeManager.Instance;
        // The fade drives a FadeVolumeComponent held in the Volume's profile.
        Assert.True(fade.GetComponent<Volume>().profile.TryGet(out FadeVolumeComponent component));
        bool called = false;
        // A one-second linear fade from 0 to 1 is at 0.5 after 30 frames.
        fade.FadeTo(Color.black, 0f, 1f, 1f, Ease.Linear, () => called = true);
        Frames(30);
        Assert.Equal(0.5f, fade.GetCurrentAlpha(), 2);
        Assert.True(component.IsActive());
        // Starting a new fade before the first ends still runs the first's callback.
        fade.FadeTo(Color.white, 1f, 0f, 0.5f, Ease.Linear);
        Assert.True(called);
        // Back at alpha 0 the component reports inactive.
        Seconds(0.6f);
        Assert.Equal(0f, fade.GetCurrentAlpha());
        Assert.False(component.IsActive());
    }

    [Fact]
    public void DrawerOpensOnlyInPlayAndClosesWhenPlayStops()
    {
        Start(0);
        var drawer = Find<UIDrawer>("Drawer");
        Transform option = drawer.buttonContainer.GetChild(1);
        float Size() => drawer.container.offsetMax.x;
        int opened = 0;
        drawer.onOpen.AddListener(() => opened++);
        // Closed, the drawer is 84 wide; open, it reaches 400 and its options scale to one.
        Assert.Equal(84f, Size());
        drawer.Open();
        Seconds(0.6f);
        Assert.Equal(400f, Size(), 1);
        Assert.Equal(Vector3.one, option.localScale);
        // Toggle closes the open drawer and shrinks the options to zero.
        drawer.Toggle();
        Seconds(0.6f);
        Assert.Equal(84f, Size(), 1);
        Assert.Equal(Vector3.zero, option.localScale);
        drawer.Toggle();
        Seconds(0.6f);
        // Leaving Game closes the drawer reopened by Toggle, and the later Open is refused, so
        // onOpen counted only the Open and the Toggle.
        GM.CurrentGameState = GameManager.GameState.Outro;
        Seconds(0.6f);
        Assert.Equal(84f, Size(), 1);
        drawer.Open();
        Seconds(0.6f);
        Assert.Equal(84f, Size(), 1);
        Assert.Equal(2, opened);

        UIDrawer side = null;
        // A vertical drawer usable in any state, acting as its own container.
        Engine.Build(() => side = Scenes.Make("Side", drawer.transform.parent, typeof(Image), typeof(UIDrawer)).GetComponent<UIDrawer>());
        (side.isHorizontal, side.allowOnlyInGameState) = (false, false);
        side.container = side.buttonContainer = (RectTransform)side.transform;
        // At start the closed size 84 replaces offsetMin.y and keeps x; opening restores the 300
        // it was built with.
        side.container.offsetMin = new Vector2(20f, 300f);
        Frames(1);
        Assert.Equal(new Vector2(20f, 84f), side.container.offsetMin);
        side.Open();
        Seconds(0.6f);
        Assert.Equal(new Vector2(20f, 300f), side.container.offsetMin);
    }

    [Fact]
    public void HideableElementShowsAndHides()
    {
        Start();
        var panel = Find<UIHideableElement>("MainPanel");
        var group = panel.GetComponent<CanvasGroup>();
        // A timed hide drops interactivity and raycasts at once, so Play1 does nothing and the
        // state stays Menu.
        panel.Hide(true, 1f);
        Assert.False(group.interactable || group.blocksRaycasts);
        Press("Play1");
        Assert.Equal(GameManager.GameState.Menu, GM.CurrentGameState);
        // The fade takes about a second: alpha is still above zero at 45 frames and zero at 60.
        Frames(45);
        Assert.True(group.alpha > 0f);
        Frames(15);
        Assert.Equal(0f, group.alpha);
        // Without a duration, Show and Hide take effect within the call.
        panel.Show();
        Assert.True(group.alpha == 1f && group.interactable && group.blocksRaycasts);
        panel.Hide();
        Assert.Equal(0f, group.alpha);
        panel.Show(true, 0.5f);
        Seconds(0.5f);
        Assert.Equal(1f, group.alpha);
    }

    [Fact]
    public void SurvivalAlertsWarnAsTimeRunsOut()
    {
        Start(3);
        var condition = (VictoryConditionSurvival)GM.CurrentLevelData.victoryCondition;
        // With a 61 s objective, 60 s is the first alert to come.
        condition.timeObjective = 61f;
        condition.Init();
        AngelCrosshairSpawner.Instance.enabled = false;
        var alerts = Find<UISurvivalAlerts>("SurvivalAlerts");
        float Alpha(string name) => Find<CanvasGroup>(name).alpha;
        Assert.Equal(1f, alerts.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(0f, Alpha("Alert60"));
        // After 1.1 s fewer than 60 s remain and Alert60 is fully shown.
        Seconds(1.1f);
        Assert.Equal(1f, Alpha("Alert60"));
        Assert.Equal(0f, Alpha("Alert30"));
        // Its cue plays and the music ducks to 0.1, then is back at 1 within 1.6 s more.
        Seconds(0.8f);
        Assert.Equal("Alert60Cue", AudioSource.played.Last().clip.name);
        Assert.Equal(0.1f, Volume, 3);
        Seconds(1.6f);
        Assert.Equal(1f, Volume);

        // Objective minus RemainingTime is the time already run, so adding 29.9 leaves 29.9 s; for
        // example 61 with 58.5 remaining becomes 32.4.
        condition.timeObjective = condition.timeObjective - condition.RemainingTime + 29.9f;
        Frames(1);
        // Under 30 s the music plays at pitch 1.1; taking 15 s more reaches Alert15 and 1.25.
        Assert.Equal(1f, Alpha("Alert30"));
        Assert.Equal(1.1f, BGMManager.Instance.GetComponent<AudioSource>().pitch);
        condition.timeObjective -= 15f;
        Frames(1);
        Assert.Equal(1f, Alpha("Alert15"));
        Assert.Equal(1.25f, BGMManager.Instance.GetComponent<AudioSource>().pitch);

        GM.LoadLevel(Scenes.Levels.levels[0], false);
        Frames(1);
        Assert.Equal(1f, BGMManager.Instance.GetComponent<AudioSource>().pitch); // a new clip plays at normal pitch
        alerts = Find<UISurvivalAlerts>("SurvivalAlerts");
        // In levels[0] the alerts start hidden and disabled.
        Assert.Equal(0f, alerts.GetComponent<CanvasGroup>().alpha);
        Assert.False(alerts.enabled);
    }

    [Fact]
    public void CutoutAndDividerMaterials()
    {
        Start();
        var cutout = GM.cutoutTransform.GetComponent<Image>();
        Material material = cutout.materialForRendering;
        // The rendering material gets a NotEqual stencil compare that the image's own material
        // lacks; the divider renders with a _Fade of 0.5.
        Assert.Equal((int)CompareFunction.NotEqual, material.GetInt("_StencilComp"));
        Assert.False(cutout.material.values.ContainsKey("_StencilComp"));
        Assert.Equal(0.5f, Find<Image>("Divider").materialForRendering.GetFloat("_Fade"));
    }
}
