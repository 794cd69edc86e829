/*
 * Static front for a persistent singleton holding one JurassicSaveData, read from a JSON file in
 * Application.persistentDataPath during Awake and rewritten whole by Save. Most static methods use
 * SaveData directly, so they need Awake's Load to have run first; HasLoaded is set at its end.
 * Level questions combine LevelProgression.LevelOrder with the saved completions.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class ToysSaveData
{
}

public class SaveManager : Singleton<SaveManager>
{
    public static bool HasLoaded = false;

    private static JurassicSaveData SaveData = null;

    private static string SaveDataFileName = "JW_SaveData";

    public static List<int> GetLeaderboardScores(EndlessType endlessType)
    {
        return SaveData.GetScoresForEndlessType(endlessType);
    }

    public static void ClearLeaderboardScores(EndlessType endlessType)
    {
        // Changes memory only; the file is updated at the next Save.
        SaveData.ClearScores(endlessType);
    }

    public static void ClearAllLeaderboardScores()
    {
        SaveData.ClearAllScores();
        Instance.Save();
    }

    public static void SubmitScore(EndlessType endlessType, int Score)
    {
        SaveData.SubmitScore(endlessType, Score);
        Instance.Save();
    }

    public static void OnLevelCompleted(string InLevelName)
    {
        SaveData.AddCompletedLevel(InLevelName);
        Instance.Save();
    }

    public static void OnNewGame()
    {
        Instance.EraseSaveData();
    }

    public static bool CanContinueGame()
    {
        // True once at least one story level is done and before all are.
        return HasCompletedAnyLevel() && !HasCompletedAllLevels();
    }

    /// <summary>
    /// Scans LevelOrder from the end and returns the latest level it finds completed. Returns an
    /// empty string when none is completed.
    /// </summary>
    public static string GetLastCompletedLevel()
    {
        for (int i = LevelProgression.LevelOrder.Length - 1; i >= 0; --i)
        {
            string levelName = LevelProgression.LevelOrder[i];
            if (HasCompletedLevel(levelName))
            {
                return levelName;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Same search as LevelProgression's, but this one logs when the name is absent.
    /// </summary>
    public static int GetIndexOfLevel(string LevelName)
    {
        for (int i = 0; i < LevelProgression.LevelOrder.Length; ++i)
        {
            string levelName = LevelProgression.LevelOrder[i];
            if (string.Equals(LevelName, levelName))
            {
                return i;
            }
        }
        Debug.LogError("level name not in level progression: " + LevelName);
        return -1;
    }

    public static string GetFirstIncompleteLevel()
    {
        for (int i = 0; i < LevelProgression.LevelOrder.Length; ++i)
        {
            string levelName = LevelProgression.LevelOrder[i];
            if (!HasCompletedLevel(levelName))
            {
                return levelName;
            }
        }
        // Empty once every level in LevelOrder is completed.
        return string.Empty;
    }

    public static bool HasCompletedAllLevels()
    {
        for (int i = 0; i < LevelProgression.LevelOrder.Length; ++i)
        {
            if (!HasCompletedLevel(LevelProgression.LevelOrder[i]))
            {
                return false;
            }
        }

        // The first time all levels are found complete, CompletedGame is set and saved, so this
        // query and CanContinueGame can write the file.
        if (!SaveData.CompletedGame)
        {
            SaveData.CompletedGame = true;
            Instance.Save();
        }
        return true;
    }

    public static bool HasGameBeenCompleted()
    {
        return SaveData.CompletedGame;
    }

    public static bool HasCompletedAnyLevel()
    {
        return !string.IsNullOrEmpty(GetLastCompletedLevel());
    }

    public static bool HasCompletedLevel(string InLevelName)
    {
        return SaveData.HasCompletedLevel(InLevelName);
    }

    public static bool HasCompletedLevel(LevelType InLevelType)
    {
        // An invalid type yields an empty name, which is then looked up like any other.
        string levelName = LevelProgression.GetLevelName(InLevelType);
        return HasCompletedLevel(levelName);
    }

    public static int LevelCompletedCount(string InLevelName)
    {
        return SaveData.CountLevelCompletions(InLevelName);
    }

    public void EraseSaveData()
    {
        // Save sees null and writes a fresh default JurassicSaveData over the file.
        SaveData = null;
        Save();
    }

    void Awake()
    {
        MakePersistent();
        Load();
    }

    public void Save()
    {
        if (SaveData == null)
        {
            SaveData = new JurassicSaveData();
        }
        // JsonUtility writes the serializable fields, and WriteAllText replaces the whole file
        // each time.
        string json = JsonUtility.ToJson(SaveData);
        string path = GetSaveDataPath();
        File.WriteAllText(path, json);
    }

    private void Load()
    {
        string path = GetSaveDataPath();
        if (File.Exists(path))
        {
            string json = File.ReadAllText(path);
            SaveData = JsonUtility.FromJson<JurassicSaveData>(json);
        }
        else
        {
            // No file yet: Save creates default data and writes it, so SaveData is non-null
            // afterwards.
            Save();
        }
        HasLoaded = true;
    }

    private string GetSaveDataPath()
    {
        // The path has no file extension, e.g. persistentDataPath + "/JW_SaveData".
        return Application.persistentDataPath + "/" + SaveDataFileName;
    }

    public void SetControllerType(byte GameID)
    {
        // Setting does not save; the value reaches disk with the next Save.
        if (SaveData != null)
        {
            SaveData.SetControllerType(GameID);
        }
    }

    public byte GetControllerType()
    {
        if (SaveData != null)
        {
            return SaveData.GetControllerType();
        }
        // Without loaded data, the universal code is returned.
        return BluetoothInterfaceCodes.UNIVERSAL_CODE;
    }
}
