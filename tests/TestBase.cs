using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The stand-in engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine and an empty save folder for each test.</summary>
public abstract class TestBase : IDisposable
{
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "ghost-tests-" + Guid.NewGuid().ToString("N"));

    protected TestBase()
    {
        Engine.Reset();
        Application.persistentDataPath = folder;
        SaveDatas.GetSaveDatas().Wipe();
        UnityEngine.Random.InitState(1);
    }

    public void Dispose() => Directory.Delete(folder, true);

    protected static GameManager GM => GameManager.Instance;
    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    protected static void Frames(int n) => Engine.Run(n);
    protected static void Seconds(float s) => Engine.RunSeconds(s);

    /// <summary>The host's world, in the main menu or in a level started as DebugLevelData does.</summary>
    protected static void Start(int level = -1)
    {
        // The game's async void methods run on the frame loop as in Unity, not under xunit's context.
        SynchronizationContext.SetSynchronizationContext(null);
        Scenes.Setup(level);
        Frames(2);
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static void Press(string name) => Find<Button>(name).OnPointerClick(new PointerEventData());
    protected static Vector2 ScreenOf(Component c) => LevelManager.Instance.mainCamera.WorldToScreenPoint(c.transform.position);

    protected static string Log(Action action)
    {
        TextWriter old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(old); }
        return log.ToString();
    }
}
