/*
 * Keeps the running score for an endless run. StartScoring sets it to zero, each OnEnemyKilled
 * call adds the points configured for that enemy's wave type, and FinishScoring hands the total to
 * SaveManager before raising SignalScoringFinished. The points table is chosen on every call from
 * the endless type of the current game state, so a state must be active whenever a kill is scored
 * or scoring finishes. Every change to the score, the reset included, is broadcast through
 * SignalScoreChange.
 */
using System;
using UnityEngine;

public class EndlessScoreManager : Singleton<EndlessScoreManager>
{
    public delegate void OnScoreChangeDelegate(int Score);
    public delegate void OnScoringFinishedDelegate(int Score);

    public OnScoreChangeDelegate SignalScoreChange;
    public OnScoringFinishedDelegate SignalScoringFinished;

    /// <summary>
    /// One inspector row that pairs an enemy wave type with the points it is worth.
    /// </summary>
    [Serializable]
    private class EnemyScoreEntry
    {
        [SerializeField] private WaveEnemyType EnemyType;
        [SerializeField] private int PointValue;

        public WaveEnemyType GetEnemyType()
        {
            return EnemyType;
        }

        public int GetPointValue()
        {
            return PointValue;
        }
    }

    /// <summary>
    /// A per-mode points table, matched against the current state's endless type.
    /// </summary>
    [Serializable]
    private class ScoreMode
    {
        [SerializeField] private EndlessType EndlessMode;
        [SerializeField] private EnemyScoreEntry[] EnemyPointValues = new EnemyScoreEntry[0];

        public EndlessType GetEndlessMode()
        {
            return EndlessMode;
        }

        /// <summary>
        /// Linear scan that returns the first matching entry's value, so later duplicates are
        /// ignored and an unlisted type scores 0.
        /// </summary>
        public int GetPointsForEnemy(WaveEnemyType InType)
        {
            for (int i = 0; i < EnemyPointValues.Length; ++i)
            {
                var Entry = EnemyPointValues[i];
                var EnemyType = Entry.GetEnemyType();
                if (EnemyType == InType)
                {
                    return Entry.GetPointValue();
                }
            }

            return 0;
        }
    }

    /// <summary>
    /// Searched in order, and the first entry whose mode matches the current endless type is used.
    /// </summary>
    [SerializeField]
    private ScoreMode[] EndlessScoring;

    int Score;

    public void StartScoring(EndlessType InType)
    {
        ResetScore();
    }

    public void FinishScoring()
    {
        // The save call returns before SignalScoringFinished fires, so handlers run after
        // submission.
        SubmitScore();

        if (SignalScoringFinished != null)
        {
            SignalScoringFinished(Score);
        }
    }

    private void ResetScore()
    {
        Score = 0;
        // The reset also fires SignalScoreChange, so listeners see 0 at the start of a run.
        OnScoreChange();
    }

    private void SubmitScore()
    {
        EndlessType EndlessMode = GetEndlessType();
        SaveManager.SubmitScore(EndlessMode, Score);
    }

    public int GetCurrentScore()
    {
        return Score;
    }

    public void OnEnemyKilled(Enemy InEnemy)
    {
        WaveEnemyType Type = InEnemy.GetAssociatedWaveEnemyType();
        // Example: if the matching mode lists Raptor at 10, a Raptor kill adds 10. A type missing
        // from the table, or no matching mode at all, adds 0 but still fires SignalScoreChange.
        int Points = GetPointsForEnemy(Type);
        AddPoints(Points);
    }

    private void AddPoints(int points)
    {
        Score += points;
        OnScoreChange();
    }

    private void OnScoreChange()
    {
        if (SignalScoreChange != null)
        {
            SignalScoreChange(Score);
        }
    }

    private int GetPointsForEnemy(WaveEnemyType InType)
    {
        ScoreMode Scoring = GetScoreMode();
        if (Scoring != null)
        {
            return Scoring.GetPointsForEnemy(InType);
        }

        return 0;
    }

    /// <summary>
    /// Returns null when no entry matches the current endless type, and GetPointsForEnemy turns
    /// that into 0 points.
    /// </summary>
    private ScoreMode GetScoreMode()
    {
        var EndlessMode = GetEndlessType();
        for (int i = 0; i < EndlessScoring.Length; ++i)
        {
            var Mode = EndlessScoring[i];
            var ModeEndless = Mode.GetEndlessMode();
            if (ModeEndless == EndlessMode)
            {
                return Mode;
            }
        }

        return null;
    }

    private EndlessType GetEndlessType()
    {
        // Reads whichever state is current at call time and assumes one exists.
        var GameState = GameStateManager.GetCurrentState();
        return GameState.GetEndlessType();
    }
}
