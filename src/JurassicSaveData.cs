/*
 * Keeps the game's saved progress in serializable lists: a completion count per level, a top-score
 * list per endless mode, a game-complete flag and the controller type byte. Entries are found by a
 * linear search on their key and created on first use, so a level or mode missing from the lists
 * reads as zero. Score lists are padded up to HighScoreCount each time they are fetched, and
 * SubmitScore relies on that padding when it trims the list back to that length.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Everything the game saves: level completions, endless high scores and the controller type.
/// Lists only, so JsonUtility can write it.
/// </summary>
[System.Serializable]
public class JurassicSaveData : ToysSaveData
{
    /// <summary>
    /// Each leaderboard keeps this many scores, highest first, padded with zeros.
    /// </summary>
    public const int HighScoreCount = 5;

    [System.Serializable]
    private class LevelCompletion
    {
        public string LevelName;
        public int Count;
    }

    [System.Serializable]
    private class EndlessScores
    {
        public EndlessType Type;
        public List<int> Scores = new List<int>();
    }

    public bool CompletedGame;

    [SerializeField] private List<LevelCompletion> CompletedLevels = new List<LevelCompletion>();
    [SerializeField] private List<EndlessScores> HighScores = new List<EndlessScores>();
    [SerializeField] private byte ControllerType = BluetoothInterfaceCodes.UNIVERSAL_CODE;

    private EndlessScores GetEndlessScores(EndlessType InType)
    {
        EndlessScores Found = HighScores.Find(Entry => Entry.Type == InType);
        if (Found == null)
        {
            Found = new EndlessScores();
            Found.Type = InType;
            HighScores.Add(Found);
        }
        // Padding runs on every fetch, so a list that was cleared or loaded short has at least
        // HighScoreCount entries before anyone reads it.
        while (Found.Scores.Count < HighScoreCount)
        {
            Found.Scores.Add(0);
        }
        return Found;
    }

    public List<int> GetScoresForEndlessType(EndlessType InType)
    {
        return GetEndlessScores(InType).Scores;
    }

    public void ClearScores(EndlessType InType)
    {
        // Removes the mode's entry entirely; the next fetch recreates it as all zeros.
        HighScores.RemoveAll(Entry => Entry.Type == InType);
    }

    public void ClearAllScores()
    {
        HighScores.Clear();
    }

    /// <summary>
    /// The score takes its place in the sorted list; the lowest falls off the end.
    /// </summary>
    public void SubmitScore(EndlessType InType, int InScore)
    {
        List<int> Scores = GetEndlessScores(InType).Scores;
        Scores.Add(InScore);
        Scores.Sort((A, B) => B.CompareTo(A));
        // After padding and the add, the list holds at least HighScoreCount plus one entries, so
        // the count removed is never negative. For example, 9,7,5,0,0 plus 6 sorts to 9,7,6,5,0,0,
        // and the last 0 drops.
        Scores.RemoveRange(HighScoreCount, Scores.Count - HighScoreCount);
    }

    public void AddCompletedLevel(string InLevelName)
    {
        LevelCompletion Found = CompletedLevels.Find(Entry => Entry.LevelName == InLevelName);
        if (Found == null)
        {
            Found = new LevelCompletion();
            Found.LevelName = InLevelName;
            CompletedLevels.Add(Found);
        }
        Found.Count++;
    }

    public bool HasCompletedLevel(string InLevelName)
    {
        return CountLevelCompletions(InLevelName) > 0;
    }

    public int CountLevelCompletions(string InLevelName)
    {
        LevelCompletion Found = CompletedLevels.Find(Entry => Entry.LevelName == InLevelName);
        return Found != null ? Found.Count : 0;
    }

    public void SetControllerType(byte InControllerType)
    {
        ControllerType = InControllerType;
    }

    public byte GetControllerType()
    {
        return ControllerType;
    }
}
