/*
 * Keeps the game's save state as JSON in one file under the persistent data path, with a static
 * cached copy that GetSaveDatas returns after the first read. JsonUtility reads and writes the
 * whole object at once. Instance methods change only the in-memory SaveData, and nothing reaches
 * disk until SaveDataToFile is called. Level records are matched by levelIndex, and ghost names
 * sit in a plain list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[Serializable]
public class SaveDatas
{
    [SerializeField] private SaveData datas;
    public static string FilePath { get => $"{Application.persistentDataPath}/SaveData.save";  }

    /// <summary>
    /// Set by ReadSaveDataFromFile when cache is true and cleared by Wipe, so the next GetSaveDatas
    /// after a wipe reads the file again.
    /// </summary>
    private static SaveDatas cachedSaveDatas;
    
    public static SaveDatas GetSaveDatas()
    {
        if (cachedSaveDatas != null)
            return cachedSaveDatas;

        return ReadSaveDataFromFile();
    }

    public static SaveDatas ReadSaveDataFromFile(bool cache = true)
    {
        SaveDatas output = null;
        if (File.Exists(FilePath))
        {
            try
            {
                using (StreamReader sr = new StreamReader(File.OpenRead(FilePath)))
                {
                    output = JsonUtility.FromJson<SaveDatas>(sr.ReadToEnd());
                }
            }
            catch (Exception)
            {
                // A file that cannot be read or parsed is replaced on disk by an empty save.
                output = new SaveDatas { };
                output.datas.levelDatas = new();
                
                SaveDataToFile(output);
            }
        }
        else
        {
            // A missing file yields a save with null lists, which the instance methods create on
            // demand.
            output = new SaveDatas { };
        }
        
        if(cache)
            cachedSaveDatas = output;
        return output;
    }

    public static bool SaveDataToFile(SaveDatas datas)
    {
        try
        {
            using (StreamWriter sw = new StreamWriter(FilePath))
            {
                sw.Write(JsonUtility.ToJson(datas));
            }
        }
        catch (Exception ex)
        {
            Debug.LogError($"An error occured writing save datas. {ex.Message}");
            return false;
        }
        return true;
    }

    public LevelSaveData GetLevelDataIndex(int levelIndex)
    {
        // An unknown index also yields a default record, so callers see levelIndex 0 and state
        // None in both cases.
        if (datas.levelDatas == null || datas.levelDatas.Count == 0)
            return default;
        
        return datas.levelDatas.FirstOrDefault(x => x.levelIndex == levelIndex);
    }

    public void SaveLevelDataIndex(int levelIndex, LevelSaveData saveData)
    {
        saveData.levelIndex = levelIndex;
        
        if(datas.levelDatas == null)
            datas.levelDatas = new();

        // Casting to nullable lets a missing record be told apart from a real one, since the
        // struct default would look like level 0.
        var target = datas.levelDatas.Cast<LevelSaveData?>().FirstOrDefault(x => x.Value.levelIndex == levelIndex);

        if (!target.HasValue)
        {
            datas.levelDatas.Add(saveData);
        }
        else
        {
            int index = datas.levelDatas.IndexOf(target.Value);
            datas.levelDatas[index] = saveData;
        }
    }

    public List<string> GetKnownSpawnedGhosts()
    {
        if (datas.spawnedGhosts == null)
            datas.spawnedGhosts = new();

        return datas.spawnedGhosts;
    }

    public bool RegisterSpawnedGhost(string ghostEntityName)
    {
        if (datas.spawnedGhosts == null)
            datas.spawnedGhosts = new();
        
        // No check for an existing entry is made, so a name can appear more than once, and true is
        // returned in every case.
        datas.spawnedGhosts.Add(ghostEntityName);
        
        return true;
    }

    /// <summary>
    /// Deletes the file, ignoring any failure, and drops the cache; an instance already obtained
    /// keeps its data.
    /// </summary>
    public void Wipe()
    {
        try
        {
            File.Delete(FilePath);
        }
        catch
        {
            //ignored
        }

        cachedSaveDatas = null;
    }
    
    [Serializable]
    public struct LevelSaveData
    {
        [Serializable]
        public enum LevelCompletionState
        {
            None,
            Cleared
        }
        
        public int levelIndex;
        public LevelCompletionState completionState;
    }
    
    [Serializable]
    public struct SaveData
    {
        public List<string> spawnedGhosts;
        public List<LevelSaveData> levelDatas;
    }
}
