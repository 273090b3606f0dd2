// What Unity's scenes and assets would hold, built in code. Art is a blank placeholder and a sound
// an empty clip of a set length.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Yarn.Unity;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// Layer numbers that Assets puts on the ghost and the balloon prefabs.
    /// </summary>
    public const int GhostLayer = 8, BalloonLayer = 9;
    /// <summary>
    /// Built once by Assets and then read by every scene builder and by Describe, so Assets has to
    /// run before any scene is loaded.
    /// </summary>
    public static LevelDatabase Levels;
    public static InteractionDatabase Ghosts;
    static GameObject balloonPrefab, orbPrefab, buttonPrefab;

    /// <summary>Names the scenes, builds what survives scene loads and opens the main menu, or
    /// level debugLevel through a DebugLevelData.</summary>
    public static void Setup(int debugLevel = -1)
    {
        Engine.Reset();
        // Added in the order Main Menu, Loading, Level 1, so the indices 0 and 2 that LoadScene
        // gets below pick the menu and the level scene.
        Engine.AddScene("Main Menu", MainMenu);
        Engine.AddScene("Loading", () => Text("Loading", null, "Loading..."));
        Engine.AddScene("Level 1", Level);
        // Puts the pointer at the centre of the screen before any scene runs; the host's mouse
        // command moves it from there.
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
        // Must come before Build: the Build callback reads Levels, and the scene builders read
        // Ghosts and the prefabs.
        Assets();
        Engine.Build(() =>
        {
            var gm = Add<GameManager>("GameManager");
            gm.levelDatabase = Levels;
            gm.masterMixer = new AudioMixer { name = "Master" };
            gm.fadeScreen = Add<CanvasGroup>("FadeScreen", gm.transform);
            gm.fadeScreen.alpha = 0f;
            // The cutout is a child of the fade screen, so it sits under that CanvasGroup; it
            // starts 2400 by 2400.
            gm.cutoutTransform = (RectTransform)Make("Cutout", gm.fadeScreen.transform, typeof(Image), typeof(CutoutMaskUI)).transform;
            gm.cutoutTransform.sizeDelta = new Vector2(2400f, 2400f);
            // debugLevel has to be a valid index into Levels.levels (0 to 3 here), or the indexer
            // throws.
            if (debugLevel >= 0) gm.gameObject.AddComponent<DebugLevelData>().levelData = Levels.levels[debugLevel];
            // BGMManager keeps itself across loads in its own Awake and destroys any later copy,
            // so one music source lasts for the whole run.
            Add<BGMManager>("BGM");
            Object.DontDestroyOnLoad(Add<EventSystem>("EventSystem"));
        });
        // With a debug level the level scene opens at once and the menu is skipped.
        SceneManager.LoadScene(debugLevel >= 0 ? 2 : 0);
    }

    static void Assets()
    {
        // Builds one ghost prefab and its shop entry. The name is used three times: as the
        // prefab's, the Entity's and the entityName. LevelManager names each shop button by
        // entityName, and Describe prints the Entity's name.
        InteractionEntity Ghost(string name, int cost)
        {
            GameObject g = Engine.Prefab(name, typeof(Entity), typeof(DragScaleFeedback), typeof(Collider2D), typeof(SpriteRenderer));
            g.layer = GhostLayer;
            g.GetComponent<Entity>().name = name;
            g.GetComponent<DragScaleFeedback>().target = g.transform;
            return new InteractionEntity { name = name, entityName = name, ghostPrefab = g.GetComponent<GhostPawn>(), spawnCost = cost, ghostUIImage = new Sprite() };
        }
        // Index 0 is GhostBoy at 50, index 1 is GhostGirl at 100, and the next line depends on
        // that order.
        Ghosts = new InteractionDatabase { interactions = { Ghost("GhostBoy", 50), Ghost("GhostGirl", 100) } };
        InteractionEntity boy = Ghosts.interactions[0], girl = Ghosts.interactions[1];

        balloonPrefab = Engine.Prefab("EctoBalloon", typeof(EctoBalloon), typeof(SpriteRenderer), typeof(Collider2D), typeof(EventTrigger));
        balloonPrefab.layer = BalloonLayer;
        var balloon = balloonPrefab.GetComponent<EctoBalloon>();
        balloon.spriteRenderer = balloonPrefab.GetComponent<SpriteRenderer>();
        balloon.lockAtYValue = -3.5f;
        // A click on a balloon calls PopBaloon through a persistent listener, the way the
        // inspector would store it.
        balloonPrefab.GetComponent<EventTrigger>().onPointerClick.AddPersistentListener(balloon.PopBaloon);
        // The orb prefab is handed out by the level's ObjectPool. LevelManager clones the button
        // prefab once for each spawnable ghost.
        orbPrefab = Engine.Prefab("EctoOrb", typeof(EctoVFXBehaviour));
        buttonPrefab = Engine.Prefab("GhostButton", typeof(UIGhostSpawnerButton));
        var spawner = buttonPrefab.GetComponent<UIGhostSpawnerButton>();
        spawner.unknownSprite = new Sprite { name = "Unknown" };
        spawner.graphic = Add<Image>("Graphic", buttonPrefab.transform);
        spawner.costText = Add<TextMeshProUGUI>("Cost", buttonPrefab.transform);
        buttonPrefab.GetComponent<Button>().onClick.AddPersistentListener(spawner.SpawnGhost);

        // Every level gets the same 120-second music clip and offers both ghosts. It keeps the
        // default scene name Level 1, the only level scene that Setup adds. Each (ghost, count)
        // pair in start becomes a StartGhost, and the list is empty when none are given.
        LevelData Level(VictoryConditionBase condition, int ecto, string intro = "", params (InteractionEntity, int)[] start) => new LevelData
        {
            victoryCondition = condition, startingEcto = ecto, dialogueIntro = intro, audioClip = Clip("Level music", 120f),
            startGhosts = start.Select(s => new LevelData.StartGhost { entity = s.Item1, count = s.Item2 }).ToList(),
            spawnableGhosts = { boy, girl },
        };
        // Indices 0 to 3 in play order; --level N and the buttons Play1 to Play4 use them. The
        // first, second and fourth levels start with one, one and five GhostBoys; the third starts
        // with none and 300 ecto.
        Levels = new LevelDatabase { levels = {
            Level(new ConditionEctoplasmCount { requiredAmount = 110 }, 100, "", (boy, 1)),
            Level(new ConditionEctoplasmCountTime { requiredAmount = 150, timeLimit = 90f }, 100, "Intro", (boy, 1)),
            Level(new VictoryConditionTypeOfGhost { requiredNumberOfGhostType = 3, ghostEntityName = "GhostGirl" }, 300),
            Level(new VictoryConditionSurvival { timeObjective = 75f, minimumAliveGhosts = 3 }, 200, "", (boy, 5)),
        } };
    }

    /// <summary>
    /// UIMainMenu.Start shows only the panel stored under the current state and hides the others,
    /// so each panel built here must end up in menu.panels below.
    /// </summary>
    static void MainMenu()
    {
        var menu = Add<UIMainMenu>("MainMenu");
        menu.menuBGMSetter = Music("MenuMusic", menu.transform, "Menu music");
        var main = Add<UIHideableElement>("MainPanel", menu.transform);
        for (int i = 0; i < Levels.levels.Count; i++)
        {
            // Copies i so that each lambda keeps its own value. If they captured i itself, every
            // button would see Levels.levels.Count after the loop, and PlayLevel would index past
            // the end. Play1 maps to index 0.
            int index = i;
            Press("Play" + (i + 1), main.transform, () => menu.PlayLevel(index));
        }
        // The numbers are MenuState values: 1 is FreeplaySelection, 2 is Credits and 0 is Main.
        Press("Freeplay", main.transform, () => menu.SetMenuState(1));
        Press("Credits", main.transform, () => menu.SetMenuState(2));
        Add<UIDividerFader>("Divider", main.transform).fade = 0.5f;
        Add<Destroyer>("Splash", main.transform).destroyOnStart = true;

        var panel = Add<UIHideableElement>("FreeplayPanel", menu.transform);
        var freeplay = panel.gameObject.AddComponent<UIFreeplaySelection>();
        freeplay.backgroundContainer = (RectTransform)Make("BackgroundContainer", panel.transform).transform;
        freeplay.bgmSetter = Add<BGMSetter>("FreeplayMusic", panel.transform);
        freeplay.backgroundSelector = Add<UIBackgroundSelector>("Backgrounds", panel.transform);
        freeplay.backgroundSelector.label = Text("BackgroundLabel", panel.transform, "");
        freeplay.backgroundSelector.backgrounds = new[] { "Graveyard", "Manor", "Forest" }.Select(n => new LevelBackground { name = n, sprite = new Sprite { name = n } }).ToList();
        // One option for each AngelCrosshairDifficulty value, in declared order from Disabled to
        // Hellish, each showing the value's name.
        freeplay.angelCrosshairDifficultySelector = Selector<UIAngelCrosshairDifficultySelector, UIAngelCrosshairDifficultySelection>("Angels", panel.transform,
            Enum.GetValues<AngelCrosshairDifficulty>().Select(d => Option<UIAngelCrosshairDifficultySelection>(d.ToString(), d)));
        // Each music option carries a 90-second clip named like the option.
        freeplay.backgroundMusicSelector = Selector<UIAudioClipSelector, UIAudioClipSelection>("Music", panel.transform,
            new[] { "Spooky", "Calm" }.Select(n => Option<UIAudioClipSelection>(n, Clip(n, 90f))));
        Press("BackgroundNext", panel.transform, freeplay.backgroundSelector.SelectNext);
        Press("BackgroundPrevious", panel.transform, freeplay.backgroundSelector.SelectPrevious);
        Press("LaunchFreeplay", panel.transform, freeplay.LaunchFreeplay);
        Press("FreeplayBack", panel.transform, () => menu.SetMenuState(0));

        var creditsPanel = Add<UIHideableElement>("CreditsPanel", menu.transform);
        var credits = creditsPanel.gameObject.AddComponent<UICredits>();
        credits.content = (RectTransform)Make("CreditsContent", creditsPanel.transform).transform;
        credits.fadeBackdrop = Add<Image>("CreditsBackdrop", creditsPanel.transform);
        // The same BGMSetter object as the menu's, not a copy.
        credits.menuBGMSetter = menu.menuBGMSetter;
        credits.creditsBGMSetter = Music("CreditsMusic", creditsPanel.transform, "Credits music");
        Press("CreditsBack", creditsPanel.transform, () => menu.SetMenuState(0));
        // ShowCurrentPanel compares against these keys. A panel left out here is never shown or
        // hidden, and Describe only finds panels through this dictionary.
        menu.panels[UIMainMenu.MenuState.Main] = main;
        menu.panels[UIMainMenu.MenuState.FreeplaySelection] = panel;
        menu.panels[UIMainMenu.MenuState.Credits] = creditsPanel;

        // Each scene builds its own InteractionManager, and each Awake overwrites Instance, so
        // Instance points at the one that woke last.
        Add<InteractionManager>("InteractionManager").InteractionDatabase = Ghosts;
    }

    /// <summary>
    /// LevelManager.Start fills this scene from GameManager's current LevelData, so the background
    /// sprite, the music and the shop buttons are left empty here.
    /// </summary>
    static void Level()
    {
        var rig = Make("CameraRig", null, typeof(CameraParallaxFeedback));
        // The rig sits at z -10, in front of the z = 0 plane where SpawnGhost puts ghosts.
        rig.transform.position = new Vector3(0f, 0f, -10f);
        var camera = Make("Main Camera", rig.transform, typeof(YAxis2DPhysicsRaycaster)).GetComponent<Camera>();
        var follow = rig.GetComponent<CameraFollowMouse>();
        follow.pivot = camera.gameObject;
        follow.maxOffset = 0.5f;
        var background = rig.GetComponent<CameraParallaxFeedback>().background = Add<ParallaxBackground>("Background");
        // The factor scales the offset that SetParallax gets. With an offset of (1, 0), Sky at 0.2
        // moves 0.2 from its start and Backdrop at 0.5 moves 0.5.
        SpriteRenderer Layer(string name, float factor)
        {
            var layer = Add<SpriteRenderer>(name, background.transform);
            layer.sprite = new Sprite { name = name };
            background.layers.Add(new ParallaxBackground.Layer { transform = layer.transform, factor = factor });
            return layer;
        }
        Layer("Sky", 0.2f);
        // A 20 by 1 collider centred at y -4.5, so its top edge is at y -4.
        var ground = Make("Ground", null, typeof(Collider2D), typeof(TestEventData));
        ground.transform.position = new Vector3(0f, -4.5f, 0f);
        ground.GetComponent<Collider2D>().size = new Vector2(20f, 1f);

        var canvas = Make("Canvas", null).transform;
        var manager = Add<LevelManager>("LevelManager");
        manager.mainCamera = camera;
        manager.dialogueRunner = Add<DialogueRunner>("DialogueRunner");
        // The Backdrop layer is also the renderer that gets the level's background sprite.
        manager.backgroundRenderer = Layer("Backdrop", 0.5f);
        manager.spawnerButtonPrefab = buttonPrefab.GetComponent<UIGhostSpawnerButton>();
        manager.spawnerButtonContainer = Make("GhostShop", canvas).transform;
        var interactions = Add<InteractionManager>("InteractionManager");
        interactions.InteractionDatabase = Ghosts;
        interactions.ectoBalloonPrefab = balloonPrefab.GetComponent<EctoBalloon>();
        // Angels take a ghost every 8 to 15 seconds, not every 5 to 10, and only while at least
        // minGhostCount ghosts (5) exist.
        var angels = Add<AngelCrosshairSpawner>("AngelSpawner");
        (angels.minTimer, angels.maxTimer) = (8f, 15f);

        var bank = Add<UIEctoBank>("EctoBank", canvas);
        bank.transform.position = new Vector3(-8f, 4.5f, 0f);
        // Describe prints this label's text as it stands.
        bank.text = Text("EctoLabel", bank.transform, "Ecto: {0}");
        bank.sprite = Add<Image>("EctoIcon", bank.transform);
        var vfx = Add<EctoVFXManager>("EctoVFX");
        vfx.uiTarget = bank;
        // Orbs come from the pool, which reuses released orbs before it instantiates orbPrefab
        // under itself.
        vfx.objectPool = Add<ObjectPool>("OrbPool");
        vfx.objectPool.prefab = orbPrefab;

        EndScreen("Victory", canvas, GameOverScreen.TriggerType.Victory);
        EndScreen("Defeat", canvas, GameOverScreen.TriggerType.Defeat);

        var alerts = Add<UISurvivalAlerts>("SurvivalAlerts", canvas);
        alerts.background = Add<UIHideableElement>("AlertBackground", alerts.transform);
        // An element and a cue are added together for each alert, so index i of alertContents and
        // of cues belong to the same alert (0 is Alert60).
        foreach (string n in new[] { "Alert60", "Alert30", "Alert15" })
        {
            alerts.alertContents.Add(Add<UIHideableElement>(n, alerts.transform));
            alerts.cues.Add(Sfx(n + "Cue", alerts.transform));
        }

        var drawer = Make("Drawer", canvas, typeof(Image), typeof(UIDrawer)).GetComponent<UIDrawer>();
        drawer.container = (RectTransform)drawer.transform;
        drawer.container.offsetMax = new Vector2(400f, 0f);
        drawer.buttonContainer = (RectTransform)Make("DrawerButtons", drawer.transform).transform;
        Press("DrawerToggle", drawer.buttonContainer, drawer.Toggle);
        Make("DrawerOption", drawer.buttonContainer);

        Add<ScreenFadeManager>("ScreenFade");
    }

    /// <summary>
    /// The buttons sit under the content object. Only the Victory screen gets a Continue button,
    /// which is kept as continueButton.
    /// </summary>
    static void EndScreen(string name, Transform canvas, GameOverScreen.TriggerType type)
    {
        var screen = Make(name + "Screen", canvas, typeof(Animator), typeof(GameOverScreen)).GetComponent<GameOverScreen>();
        screen.triggerType = type;
        screen.animator = screen.GetComponent<Animator>();
        screen.content = Make(name + "Content", screen.transform);
        screen.stinger = Sfx(name + "Stinger", screen.transform);
        screen.levelDatabase = Levels;
        if (type == GameOverScreen.TriggerType.Victory) screen.continueButton = Press(name + "Continue", screen.content.transform, screen.ContinueButtonClick).gameObject;
        Press(name + "Retry", screen.content.transform, screen.TryAgainButtonClick);
        Press(name + "Menu", screen.content.transform, screen.BackToMainMenuButtonClick);
    }

    /// <summary>
    /// Every object gets a RectTransform, so the casts to RectTransform elsewhere hold. SetParent
    /// with false keeps the local values as they are instead of keeping the world position. A null
    /// parent leaves the object at the root.
    /// </summary>
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Each call makes a new GameObject. To put several components on one object, use Make with
    /// several types.
    /// </summary>
    public static T Add<T>(string name, Transform parent = null) where T : Component => Make(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>
    /// Wires onClick as a persistent listener, the way an inspector setup would. It returns the
    /// button, as EndScreen needs for Continue.
    /// </summary>
    static Button Press(string name, Transform parent, UnityAction onClick)
    {
        var button = Add<Button>(name, parent);
        button.onClick.AddPersistentListener(onClick);
        return button;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        var label = Add<TextMeshProUGUI>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// An empty clip that carries only a name and a length; Describe prints the name of the music
    /// clip that is playing.
    /// </summary>
    public static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    /// <summary>
    /// The 120-second clip is named by clip, not by the setter's name.
    /// </summary>
    static BGMSetter Music(string name, Transform parent, string clip)
    {
        var setter = Add<BGMSetter>(name, parent);
        setter.clip = Clip(clip, 120f);
        return setter;
    }

    /// <summary>
    /// Each sound effect gets a one-second clip named after its player object, for example
    /// Alert60Cue.
    /// </summary>
    static SFXPlayer Sfx(string name, Transform parent)
    {
        var sfx = Add<SFXPlayer>(name, parent);
        sfx.clip = Clip(name, 1f);
        return sfx;
    }

    /// <summary>
    /// The label and the Next/Previous buttons are siblings of the selector under parent, not its
    /// children. They are named name plus Label, Next and Previous, for example AngelsNext.
    /// </summary>
    static TSelector Selector<TSelector, TOption>(string name, Transform parent, IEnumerable<TOption> options) where TSelector : UISelector<TOption> where TOption : IUISelectorOption
    {
        var selector = Add<TSelector>(name, parent);
        selector.text = Text(name + "Label", parent, "");
        selector.options = options.ToList();
        Press(name + "Next", parent, selector.SelectNext);
        Press(name + "Previous", parent, selector.SelectPrevious);
        return selector;
    }

    // Selector options keep their fields private for the inspector; this sets them as it would.
    static T Option<T>(string name, object data)
    {
        // Needs T to have a public parameterless constructor. GetField returns null when T has no
        // private instance field of that name, and SetValue then throws.
        object option = Activator.CreateInstance(typeof(T));
        typeof(T).GetField("name", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(option, name);
        typeof(T).GetField("data", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(option, data);
        return (T)option;
    }

    // What a CanvasGroup shows of a part: its alpha times every alpha above it.
    static float Alpha(Component c) => c.GetComponentsInParent<CanvasGroup>().Aggregate(1f, (a, g) => a * g.alpha);

    /// <summary>One line of what the screen shows and plays.</summary>
    public static string Describe()
    {
        var gm = GameManager.Instance;
        // The parts are joined with " | " in a fixed order: scene, game state, visible panels,
        // music, master level, ecto, level details, end screens, objective.
        var parts = new List<string> { SceneManager.GetActiveScene().name, gm.CurrentGameState.ToString() };
        // A panel counts only when its combined alpha is exactly 1, so a panel in mid-fade is left
        // out. With no CanvasGroup above it, Alpha gives 1.
        foreach (var panel in Object.FindObjectsOfType<UIMainMenu>().SelectMany(m => m.panels.Values).Where(p => Alpha(p) == 1f))
        {
            // Only labels whose parent is the panel itself and whose text is not empty. The
            // freeplay selectors' labels qualify because Selector puts them directly under the
            // panel.
            var labels = Object.FindObjectsOfType<TextMeshProUGUI>().Where(l => l.transform.parent == panel.transform && l.text != "").Select(l => l.text).ToList();
            parts.Add(panel.gameObject.name + (labels.Count > 0 ? ": " + string.Join(", ", labels) : ""));
        }
        AudioSource music = BGMManager.Instance.GetComponent<AudioSource>();
        if (music.clip != null)
            parts.Add("playing " + music.clip.name + (music.pitch != 1f ? $" pitch {music.pitch:0.##}" : "") + (music.volume != 1f ? $" volume {music.volume:0.##}" : ""));
        // Adds nothing when GetFloat gives no value for MasterAttenuation.
        if (gm.masterMixer.GetFloat("MasterAttenuation", out float db)) parts.Add($"master {db:0.#} dB");
        if (UIEctoBank.Instance) parts.Add(UIEctoBank.Instance.text.text);
        if (LevelManager.Instance)
        {
            Camera camera = LevelManager.Instance.mainCamera;
            string At(Component c) { Vector3 p = camera.WorldToScreenPoint(c.transform.position); return $"({p.x:0},{p.y:0})"; }
            // Ghosts in the order they were added to GhostPawns, each as its Entity name followed
            // by its screen position rounded to whole numbers, like GhostBoy(640,360).
            parts.Add("ghosts: " + string.Join(" ", LevelManager.Instance.GhostPawns.Select(g => g.Entity.name + At(g))));
            var balloons = Object.FindObjectsOfType<EctoBalloon>();
            if (balloons.Length > 0) parts.Add("balloons: " + string.Join(" ", balloons.Select(At)));
            var runner = LevelManager.Instance.dialogueRunner;
            if (runner.IsDialogueRunning) parts.Add("dialogue: " + runner.CurrentNodeName);
            // UIDrawer's open flag is private, so it is read by reflection; if there is no field
            // called isOpen, GetValue throws.
            if (Object.FindObjectsOfType<UIDrawer>().Any(d => (bool)typeof(UIDrawer).GetField("isOpen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d)))
                parts.Add("drawer open");
            foreach (var alert in Object.FindObjectsOfType<UISurvivalAlerts>().SelectMany(a => a.alertContents).Where(a => Alpha(a) == 1f)) parts.Add(alert.gameObject.name);
            // Single throws unless exactly one CameraFollowMouse exists; Level builds one, on the
            // rig.
            Vector3 offset = Object.FindObjectsOfType<CameraFollowMouse>().Single().pivot.transform.localPosition;
            if (offset != Vector3.zero) parts.Add($"camera offset ({offset.x:0.00},{offset.y:0.00})");
        }
        // An end screen counts as shown once its Animator holds a parameter named by the screen's
        // triggerName.
        foreach (var screen in Object.FindObjectsOfType<GameOverScreen>().Where(s => s.animator.parameters.ContainsKey(s.triggerName)))
            parts.Add(screen.triggerType + " screen");
        // A freeplay override takes the place of the level's own condition; ?. gives null when
        // there is no current LevelData.
        var condition = gm.overrideVictoryCondition ?? gm.CurrentLevelData?.victoryCondition;
        // Blank lines between objective paragraphs become one space, so the whole description
        // stays on one line.
        if (condition != null) parts.Add(condition.GetObectiveString().Replace("\n\n", " "));
        return string.Join(" | ", parts);
    }
}
