/*
 * Keyboard test harness for two leaderboards: both start hidden, Return shows them, S submits a
 * random score to each endless type, and C clears all saved scores; each change refreshes the
 * affected display.
 */
using UnityEngine;

public class LeaderboardSubmissionTest : MonoBehaviour
{
    [SerializeField] private Leaderboard tensionLeaderboard;
    [SerializeField] private Leaderboard jeepChaseLeaderboard;

    void Awake()
    {
        tensionLeaderboard.Hide();
        jeepChaseLeaderboard.Hide();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            tensionLeaderboard.Show();
            jeepChaseLeaderboard.Show();
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            SubmitRandomScore();
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            ClearScores();
        }
    }

    void ClearScores() {
        SaveManager.ClearAllLeaderboardScores();
        tensionLeaderboard.Refresh();
        jeepChaseLeaderboard.Refresh();
    }

    void SubmitRandomScore() {
        // The integer Range excludes its maximum, so scores run from 1000 to 99999.
        SaveManager.SubmitScore(EndlessType.Tension, Random.Range(1000, 100000));
        tensionLeaderboard.Refresh();

        SaveManager.SubmitScore(EndlessType.JeepChase, Random.Range(1000, 100000));
        jeepChaseLeaderboard.Refresh();
    }
}
