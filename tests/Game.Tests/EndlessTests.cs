/*
 * Tests endless play by running scripted input through GameRun for set spans of seconds. Each test
 * then checks the log, the score and state singletons, named UI Text objects and the JW_SaveData
 * file. Script times are absolute from the start of the game, so each later Run continues the
 * clock where the one before it stopped. The second test uses reflection to reach WaveManager's
 * private fields, reading enemy prefabs and forcing the current wave.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    public class EndlessTests
    {
        /// <summary>
        /// Turns the head to the yaw half a second early so the card in view has focus, then
        /// presses Secondary and releases it 0.1 s later. For example, Press(3.0, -10) yields lines
        /// at 2.500, 3.000 and 3.100.
        /// </summary>
        private static string Press(double time, float yaw) => At(time - 0.5, $"head 0 {yaw} 0") + At(time, "button Secondary down") + At(time + 0.1, "button Secondary up");

        /// <summary>
        /// GameObject.Find returns null for a missing or inactive object, so a missing name fails
        /// with a NullReferenceException rather than an assertion.
        /// </summary>
        private static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

        /// <summary>
        /// From the main menu, Endless and then the chase's card; two swings score 100 and the chase's dinos kill the player
        /// at about 37 s: the score is saved under JeepChase, the type the endless chase registers as, and shown bracketed on
        /// the end panel's board, whose Retry card loads the level again with a fresh score.
        /// </summary>
        [Fact]
        public void JeepChaseEndlessScoresAStunnedRaptorAndRetriesFromItsBoard()
        {
            using GameRun game = new GameRun("MainMenu");
            // The presses at 3.0 and 4.5 pick Endless and then the chase card, and the swings at 8
            // and 10 s score 100. The 14 s run ends well before the death.
            game.Run("0.5 connect\n" + Press(3.0, -10) + Press(4.5, 35) + ChaseTests.Swing(8) + ChaseTests.Swing(10), 14f);
            Assert.True(game.Logged("scene: load " + LevelProgression.kJeepChase_S_Endless));
            Assert.Equal(EndlessType.JeepChase, GameStateManager.GetCurrentState().GetEndlessType());
            Assert.Equal(100, EndlessScoreManager.Instance.GetCurrentScore());

            // A further 26 s brings the clock to 40 s, past the death at about 37 s, so the end
            // panel is up.
            game.Run("", 26f);
            Assert.Equal(MissionCompletionState.Fail, GameStateManager.GetCurrentState().GetCompletionState());
            Assert.Equal("100", Text("LeaderboardCurrentScore"));
            // The board always has five rows, so with only one score saved, the other four read 0.
            Assert.Equal(new[] { "100", "0", "0", "0", "0" }, Enumerable.Range(1, 5).Select(i => Text("LeaderboardRow" + i)));
            Transform brackets = GameObject.Find("Brackets").transform;
            Assert.Equal("LeaderboardRow1", brackets.parent.name);
            // The bracketed row is scaled to 1.2. The comparison is to three decimal places.
            Assert.Equal(1.2f, brackets.parent.localScale.x, 3);
            // The save writes the endless type as its integer value, so the expected JSON is built
            // by casting the enum.
            Assert.Contains("{\"Type\":" + (int)EndlessType.JeepChase + ",\"Scores\":[100,0,0,0,0]}", File.ReadAllText(Path.Combine(game.DataPath, "JW_SaveData")));

            // The clock is at 40 s here, so this press lands 2 s into the run, at the same yaw as
            // the first menu press.
            game.Run(Press(42.0, -10), 4f);
            Assert.True(game.Logged("analytics: EndlessRetry Score=100"));
            // The trailing space matches only load lines for exactly this level name, and there
            // should be two: the first entry and the retry.
            Assert.Equal(2, game.Host.Log.Count(line => line.Contains("scene: load " + LevelProgression.kJeepChase_S_Endless + " ")));
            Assert.Equal(0, EndlessScoreManager.Instance.GetCurrentScore());
            Assert.False(game.Logged("exception"));
        }

        [Fact]
        public void TheScoreTableFollowsTheEndlessTypeTheBoardKeepsTheFiveBestAndTheWavesCycle()
        {
            using GameRun game = new GameRun(LevelProgression.kLZ_Endless);
            game.Run("", 0.5f);
            EndlessScoreManager scores = EndlessScoreManager.Instance;
            TensionWaveManager waves = Object.FindObjectOfType<TensionWaveManager>();
            // The prefab fields are declared on WaveManager, so they are read through that type
            // from the TensionWaveManager instance.
            Enemy Prefab(string field) => (Enemy)typeof(WaveManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(waves);
            GameStateBase state = GameStateManager.GetCurrentState();
            // Sets the type before each kill and returns only the change in score, so the running
            // total does not affect the result.
            int Points(EndlessType type, string prefab)
            {
                state.SetEndlessType(type);
                int before = scores.GetCurrentScore();
                scores.OnEnemyKilled(Prefab(prefab));
                return scores.GetCurrentScore() - before;
            }
            // Only Tension scores here: the Ptero kill gives 150, while JeepChase and None give 0
            // for their kills.
            Assert.Equal(new[] { 150, 0, 0 }, new[]
            {
                Points(EndlessType.Tension, "PteroPrefab"), Points(EndlessType.JeepChase, "CompePrefab"), Points(EndlessType.None, "RaptorPrefab")
            });

            // Six scores go in and five are kept in descending order, so 100, the lowest, drops
            // off.
            foreach (int score in new[] { 300, 900, 100, 500, 700, 200 }) SaveManager.SubmitScore(EndlessType.Tension, score);
            Assert.Equal(new[] { 900, 700, 500, 300, 200 }, SaveManager.GetLeaderboardScores(EndlessType.Tension));
            // Each endless type keeps its own board, and an untouched board reads as five zeros.
            Assert.Equal(new[] { 0, 0, 0, 0, 0 }, SaveManager.GetLeaderboardScores(EndlessType.JeepChase));

            // Past the last of its five waves, an endless level goes back to the third.
            state.SetEndlessType(EndlessType.Tension);
            FieldInfo current = typeof(WaveManager).GetField("CurrentWave", BindingFlags.NonPublic | BindingFlags.Instance);
            // Sets the wave to 5, the last of the five, so the next spawn has to wrap around.
            current.SetValue(waves, 5);
            waves.SpawnNextWave();
            Assert.Equal(3, current.GetValue(waves));
        }
    }
}
