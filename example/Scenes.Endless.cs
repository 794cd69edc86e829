// The endless levels (LZ_Endless, JeepChase_S_Endless): a Tension level and a chase whose waves cycle, the score
// manager with its scoring table, and the end panel: the leaderboard with its rows and brackets, and the Retry and
// Main Menu cards. Also the leaderboard test scene, the debug tool beside a Tension and a jeep chase board.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        public const string LeaderboardTest = "LeaderboardTest";

        /// <summary>Points for each dino defeated, per endless mode, as the designer set them on the score manager.</summary>
        private static readonly (EndlessType Mode, (WaveEnemyType Type, int Points)[] Points)[] EndlessScoring =
        {
            (EndlessType.Tension, new[] { (WaveEnemyType.Raptor, 100), (WaveEnemyType.Compe, 50), (WaveEnemyType.Ptero, 150), (WaveEnemyType.IRex, 1000) }),
            (EndlessType.JeepChase, new[] { (WaveEnemyType.Raptor, 100), (WaveEnemyType.TRex, 500) }),
        };

        /// <summary>Five waves of raptors and compys; past the last, the waves from the third on come again.</summary>
        private static void BuildLZEndless() => BuildTensionLevel(LevelProgression.kLZ_Endless, AudioManager.MusicPlaylist.MusicPlaylist_Tension_Endless, EndlessType.Tension,
            new[] { (WaveEnemyType.Raptor, 0) },
            new[] { (WaveEnemyType.Raptor, 0), (WaveEnemyType.Compe, 0) },
            new[] { (WaveEnemyType.Compe, 0), (WaveEnemyType.Raptor, 0) },
            new[] { (WaveEnemyType.Raptor, 0), (WaveEnemyType.Raptor, 0) },
            new[] { (WaveEnemyType.Compe, 0), (WaveEnemyType.Raptor, 0) });

        /// <summary>The two stages taken in turn, each laid after the last, a wave on each; past the last wave, the waves from the second on come again.</summary>
        private static void BuildJeepChaseEndless() => BuildChaseLevel(AudioManager.MusicPlaylist.MusicPlaylist_JC_Endless, false, EndlessType.JeepChase,
            new[] { "JeepChase_A_1", "JeepChase_B_1", "JeepChase_A_1", "JeepChase_B_1", "JeepChase_A_1", "JeepChase_B_1", "JeepChase_A_1", "JeepChase_B_1" },
            new[] { (WaveEnemyType.Raptor, -1), (WaveEnemyType.Raptor, -1) },
            new[] { (WaveEnemyType.Raptor, -1), (WaveEnemyType.Raptor, -1), (WaveEnemyType.Raptor, -1) },
            new[] { (WaveEnemyType.TRex, -1), (WaveEnemyType.Raptor, -1) },
            new[] { (WaveEnemyType.Raptor, 2), (WaveEnemyType.Raptor, -1) });

        /// <summary>
        /// An endless level's score manager with its scoring table, and its end panel, which follows the camera rig,
        /// hidden until the player dies. The game state knows the panel manager.
        /// </summary>
        private static void BuildEndless(GameStateBase state)
        {
            EndlessScoreManager scoreManager = Make("EndlessScoreManager").AddComponent<EndlessScoreManager>();
            Type modeType = typeof(EndlessScoreManager).GetNestedType("ScoreMode", BindingFlags.NonPublic);
            Type entryType = typeof(EndlessScoreManager).GetNestedType("EnemyScoreEntry", BindingFlags.NonPublic);
            Array modes = Array.CreateInstance(modeType, EndlessScoring.Length);
            for (int m = 0; m < EndlessScoring.Length; m++)
            {
                Array entries = Array.CreateInstance(entryType, EndlessScoring[m].Points.Length);
                for (int e = 0; e < entries.Length; e++)
                {
                    object entry = Activator.CreateInstance(entryType, true);
                    SetFields(entry, ("EnemyType", EndlessScoring[m].Points[e].Type), ("PointValue", EndlessScoring[m].Points[e].Points));
                    entries.SetValue(entry, e);
                }
                object mode = Activator.CreateInstance(modeType, true);
                SetFields(mode, ("EndlessMode", EndlessScoring[m].Mode), ("EnemyPointValues", entries));
                modes.SetValue(mode, m);
            }
            Set(scoreManager, "EndlessScoring", modes);
            Watch(scoreManager, "Score", () => WaveNumber() is string wave ? scoreManager.GetCurrentScore() + ", wave " + wave : null);

            GameObject panels = Make("EndlessPanels");
            if (Singleton<CoreManager>.DoesExist()) Add<FollowDummy>(panels).dummy = GameController.GetCamTransform();
            MenuCardDeckManager endGame = MakeMenuCanvas("EndlessEndGamePanel", panels.transform, new Vector3(0f, 1.6f, 0f), MenuCardDeckType.EndlessEndGamePanel);
            Leaderboard board = MakeLeaderboard("Leaderboard", endGame.transform, new Vector3(0f, 110f, 200f));
            MenuCardDeck deck = MakeDeck(endGame, MenuCardDeckType.EndlessEndGamePanel, MenuNavType.RaycastSelect, localPosition: new Vector3(0f, 0f, 200f));
            deck.GetComponent<RectTransform>().sizeDelta = new Vector2(2f * CardWidth + CardSpacing, CardHeight);
            Add<HorizontalLayoutGroup>(deck.gameObject).spacing = CardSpacing;
            MakeTextCard(deck, TextMenuCardType.EndlessRetry);
            MakeTextCard(deck, TextMenuCardType.EndlessGoToMainMenu);
            EndlessEndGamePanel endGamePanel = Add<EndlessEndGamePanel>(endGame.gameObject, ("Leaderboard", board));
            endGame.gameObject.SetActive(false);

            EndlessPanelManager panelManager = Add<EndlessPanelManager>(panels, ("EndGamePanel", endGamePanel));
            Set(state, "EndlessPanelManager", panelManager);
        }

        /// <summary>The wave the level's wave manager is at (the last one it started) of its waves; null once they are cleared.</summary>
        private static string WaveNumber()
        {
            WaveManager waves = Singleton<WaveManager>.DoesExist() ? Singleton<WaveManager>.Instance : null;
            if (waves == null || waves.GetWaveData().Length == 0) return null;
            FieldInfo field = waves.GetType().GetField("WaveIndex", BindingFlags.NonPublic | BindingFlags.Instance)
                ?? typeof(WaveManager).GetField("CurrentWave", BindingFlags.NonPublic | BindingFlags.Instance);
            return field.GetValue(waves) + " of " + waves.GetWaveData().Length;
        }

        /// <summary>A leaderboard: the current score above a row for each saved high score, and the brackets a row gets.</summary>
        private static Leaderboard MakeLeaderboard(string name, Transform parent, Vector3 localPosition)
        {
            GameObject board = MakeRect(name, parent, 160f, 130f, localPosition);
            Text current = Add<Text>(MakeRect(name + "CurrentScore", board.transform, 160f, 24f, new Vector3(0f, 50f, 0f)));
            for (int i = 0; i < JurassicSaveData.HighScoreCount; i++)
            {
                GameObject row = MakeRect(name + "Row" + (i + 1), board.transform, 120f, 18f, new Vector3(0f, 25f - 20f * i, 0f));
                Add<LeaderboardHighScoreRow>(row, ("ScoreText", Add<Text>(row)));
            }
            RectTransform brackets = MakeImage("Brackets", board.transform, 130f, 20f, sprite: Blank("LeaderboardBrackets")).rectTransform;
            Leaderboard leaderboard = Add<Leaderboard>(board, ("Brackets", brackets), ("CurScoreText", current));
            Watch(leaderboard, name + " brackets", () => !board.activeInHierarchy ? null : brackets.gameObject.activeSelf
                ? "on " + brackets.parent.name + ", scaled " + Format(brackets.parent.localScale.x) : "none");
            return leaderboard;
        }

        /// <summary>
        /// The leaderboard test: a Tension and a jeep chase board side by side before the player, with the test tool
        /// beside them, in an endless Tension level's state with its score manager.
        /// </summary>
        private static void BuildLeaderboardTest()
        {
            AddCoreLoader();
            AddPlayerStart(Vector3.zero, 0f);
            GameStateTension state = Add<GameStateTension>(Make("GameStateTension"));
            state.type = GameStateType.Tension;
            state.menuPlaylist = AudioManager.MusicPlaylist.MusicPlaylist_Tension_Endless;
            state.SetEndlessType(EndlessType.Tension);
            Make("EndlessScoreManager").AddComponent<EndlessScoreManager>();

            GameObject canvas = MakeRect("LeaderboardCanvas", null, 400f, 300f, new Vector3(0f, 1.6f, 2f));
            canvas.transform.localScale = Vector3.one * CanvasScale;
            canvas.AddComponent<Canvas>();
            Leaderboard tension = MakeLeaderboard("TensionLeaderboard", canvas.transform, new Vector3(-90f, 0f, 0f));
            Leaderboard jeepChase = MakeLeaderboard("JeepChaseLeaderboard", canvas.transform, new Vector3(90f, 0f, 0f));
            Add<LeaderboardSubmissionTest>(Make("LeaderboardSubmissionTest"), ("tensionLeaderboard", tension), ("jeepChaseLeaderboard", jeepChase));
        }
    }
}
