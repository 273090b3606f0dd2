using System;
using System.IO;
using UnityEngine;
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
}
