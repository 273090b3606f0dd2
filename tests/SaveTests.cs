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
        Assert.True(SaveDatas.SaveDataToFile(datas));

        SaveDatas read = SaveDatas.ReadSaveDataFromFile(false);
        Assert.Equal(LevelCompletionState.Cleared, read.GetLevelDataIndex(2).completionState);
        Assert.Equal(2, read.GetLevelDataIndex(2).levelIndex);
        Assert.Equal(LevelCompletionState.None, read.GetLevelDataIndex(1).completionState);
    }
}
