using System.IO;
using Xunit;
using static SaveDatas.LevelSaveData;

public class SaveTests : TestBase
{
    [Fact]
    public void ClearedLevelReadsBackFromTheFile()
    {
        SaveDatas datas = SaveDatas.GetSaveDatas();
        datas.SaveLevelDataIndex(2, new SaveDatas.LevelSaveData { completionState = LevelCompletionState.Cleared });
        // True means the write succeeded.
        Assert.True(SaveDatas.SaveDataToFile(datas));

        SaveDatas read = SaveDatas.ReadSaveDataFromFile(false);
        Assert.Equal(LevelCompletionState.Cleared, read.GetLevelDataIndex(2).completionState);
        // levelIndex is filled from the slot the data was saved to.
        Assert.Equal(2, read.GetLevelDataIndex(2).levelIndex);
        // A slot never saved reads as None.
        Assert.Equal(LevelCompletionState.None, read.GetLevelDataIndex(1).completionState);
    }
}

public class SaveFileTests : TestBase
{
    [Fact]
    public void KnownGhostsOverwritesWipeAndAnUnreadableFile()
    {
        // An unreadable file gives empty data and is rewritten as valid JSON.
        File.WriteAllText(SaveDatas.FilePath, "{not json");
        SaveDatas datas = SaveDatas.ReadSaveDataFromFile(false);
        Assert.Empty(datas.GetKnownSpawnedGhosts());
        Assert.NotNull(UnityEngine.JsonUtility.FromJson<SaveDatas>(File.ReadAllText(SaveDatas.FilePath)));

        datas.RegisterSpawnedGhost("GhostBoy");
        datas.SaveLevelDataIndex(0, new SaveDatas.LevelSaveData { completionState = LevelCompletionState.Cleared });
        // A second save to the same index overwrites the first.
        datas.SaveLevelDataIndex(0, new SaveDatas.LevelSaveData { completionState = LevelCompletionState.None });
        SaveDatas.SaveDataToFile(datas);
        SaveDatas read = SaveDatas.ReadSaveDataFromFile();
        Assert.Equal(new[] { "GhostBoy" }, read.GetKnownSpawnedGhosts());
        Assert.Equal(LevelCompletionState.None, read.GetLevelDataIndex(0).completionState);
        // The default read becomes the instance that GetSaveDatas returns.
        Assert.Same(read, SaveDatas.GetSaveDatas());

        // Wipe deletes the file and clears the known ghosts.
        read.Wipe();
        Assert.False(File.Exists(SaveDatas.FilePath));
        Assert.Empty(SaveDatas.GetSaveDatas().GetKnownSpawnedGhosts());
    }
}
