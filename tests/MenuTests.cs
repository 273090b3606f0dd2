/*
 * Drives the main menu's credits and freeplay panels through their buttons and checks what the
 * player hears and sees. Music is read by the clip name on BGMManager's AudioSource, so each panel
 * switch can be checked by that name. The freeplay test picks music, background and angel
 * difficulty in turn, then launches and checks that the new level carries each pick.
 */
using UnityEngine;
using Xunit;

public class MenuTests : TestBase
{
    /// <summary>
    /// Name of the clip set on the background music source.
    /// </summary>
    static string Music => BGMManager.Instance.GetComponent<AudioSource>().clip.name;

    [Fact]
    public void CreditsScrollWithTheirMusic()
    {
        Start();
        Assert.Equal("Menu music", Music);
        Press("Credits");
        Frames(1);
        Assert.Equal("Credits music", Music);
        Assert.Equal(1f, Find<CanvasGroup>("CreditsPanel").alpha);
        Assert.Equal(0f, Find<CanvasGroup>("MainPanel").alpha);
        var content = Find<Transform>("CreditsContent");
        // Ten seconds in, the backdrop is at 0.95 alpha and the content has scrolled to about
        // -33.3.
        Seconds(10f);
        Assert.Equal(0.95f, Find<UnityEngine.UI.Image>("CreditsBackdrop").color.a, 2);
        Assert.Equal(-100f / 3f, content.localPosition.y, 0);
        Seconds(21f);
        Assert.Equal(-93f, content.localPosition.y, 0); // looped to the bottom
        // Back restores the menu music and clears the backdrop at once.
        Press("CreditsBack");
        Assert.Equal("Menu music", Music);
        Assert.Equal(0f, Find<UnityEngine.UI.Image>("CreditsBackdrop").color.a);
    }

    [Fact]
    public void FreeplayBuildsAnEndlessLevelFromThePicks()
    {
        Start();
        var known = SaveDatas.GetSaveDatas();
        // GhostGirl is registered as known so it appears in the freeplay level; GhostBoy is not.
        known.RegisterSpawnedGhost("GhostGirl");
        Press("Freeplay");
        // The freeplay panel has its own music, starting at Spooky; the chosen track is kept after
        // leaving and coming back.
        Assert.Equal("Spooky", Music);
        Press("MusicNext");
        Assert.Equal("Calm", Music);
        Assert.Equal("Calm", Find<TMPro.TextMeshProUGUI>("MusicLabel").text);
        Press("FreeplayBack");
        Assert.Equal("Menu music", Music);
        Press("Freeplay");
        Assert.Equal("Calm", Music);

        Assert.Equal("GRAVEYARD", Find<TMPro.TextMeshProUGUI>("BackgroundLabel").text);
        Press("BackgroundPrevious");
        Assert.Equal("FOREST", Find<TMPro.TextMeshProUGUI>("BackgroundLabel").text);
        // For about a second after a switch the old image stays beside the new one; then only the
        // new one is left.
        Transform backgrounds = Find<Transform>("BackgroundContainer");
        Assert.Equal(2, backgrounds.childCount);
        Seconds(1.1f);
        Assert.Equal(1, backgrounds.childCount);
        Assert.Equal("Forest", backgrounds.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite.name);

        var label = Find<TMPro.TextMeshProUGUI>("AngelsLabel");
        // Stepping back from the default reaches Hellish, shown red with a moving label; stepping
        // forward again gives white and a still label.
        Press("AngelsPrevious");
        Assert.Equal("Hellish", label.text);
        Assert.Equal(Color.red, label.color);
        Frames(5);
        Assert.NotEqual(Vector3.zero, label.transform.localPosition);
        Press("AngelsNext");
        Assert.Equal(Color.white, label.color);
        Assert.Equal(Vector3.zero, label.transform.localPosition);
        Press("AngelsPrevious");

        // The launched level carries every pick: a Freeplay objective, 10000 ecto, the Forest
        // backdrop, the Calm track, only known ghosts, and Hellish angel settings of minGhostCount
        // 1 and minTimer 1.6.
        Press("LaunchFreeplay");
        Seconds(2.5f);
        LevelData level = GM.CurrentLevelData;
        Assert.Equal("Freeplay !", level.victoryCondition.GetObectiveString());
        Assert.Equal("Ecto: 10000", UIEctoBank.Instance.text.text);
        Assert.Equal("Forest", Find<SpriteRenderer>("Backdrop").sprite.name);
        Assert.Equal("Calm", Music);
        Assert.NotNull(GameObject.Find("GhostGirl"));
        Assert.Null(GameObject.Find("GhostBoy"));
        Assert.Equal(1, AngelCrosshairSpawner.Instance.minGhostCount);
        Assert.Equal(8f / 5f, AngelCrosshairSpawner.Instance.minTimer);
    }
}
