/*
 * Tests that play the JeepChase_S_01 level through the GameRun harness and check the chase: how
 * its tiles are laid, how waves and runners behave, and how it ends in success or failure. Each
 * test opens its own GameRun in a using block and moves it forward with Run(script, seconds),
 * where the script is built from At and Mash entries. It then checks scene objects and the host's
 * log, including the order of log lines through IndexOf. Some tests read or replace private
 * members of game classes by reflection, or destroy a manager, to set up a case that normal play
 * would not reach.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    public class ChaseTests
    {
        /// <summary>An orb and a sideways swing of the baton.</summary>
        internal static string Swing(double t) =>
            At(t, "button Primary down") + At(t + 0.2, "controller 0 90 0") + At(t + 0.5, "controller 0 0 0") + At(t + 0.7, "button Primary up");

        /// <summary>A swing every 2 s, with A mashed in between to recharge.</summary>
        private static string Swings(double from, double to)
        {
            // Example: Swings(4, 22) gives swings at 4, 6, … 20, which is nine swings. For t = 4,
            // the orb is pressed at 4, the baton turns to 90 degrees at 4.2 and back at 4.5, the
            // button is released at 4.7, and A is mashed from 4.95 to 5.8.
            string script = "";
            for (double t = from; t < to; t += 2) script += Swing(t) + Mash(t + 0.95, t + 1.8);
            return script;
        }

        /// <summary>
        /// Takes the first root object of the named scene. This throws if the scene has no root
        /// objects, and gives null if that first object has no T.
        /// </summary>
        private static T Root<T>(string scene) => SceneManager.GetSceneByName(scene).GetRootGameObjects()[0].GetComponent<T>();

        [Fact]
        public void AChaseLaysItsTilesRunsWavesStunsRunnersAndSucceedsAtThePathsEnd()
        {
            using GameRun game = new GameRun("JeepChase_S_01");
            // Two seconds with no input, so only the opening lay-out and the first trigger have
            // happened.
            game.Run("", 2f);

            GameplayTile first = Root<GameplayTile>("JeepChase_A_1"), second = Root<GameplayTile>("JeepChase_B_1");
            Assert.Equal(Vector3.zero, first.GetSelection(SnapSelection.Start));
            // The next stage waits parked 1000 below the route and inactive until it is snapped
            // on.
            Assert.Equal(-1000f, second.GetSelection(SnapSelection.Start).y);
            Assert.False(second.gameObject.activeSelf);
            Assert.Equal(Vector3.zero, Root<EnvironmentTile>("JeepChase_B_E").GetSelection(SnapSelection.End));
            Assert.True(game.Logged("The trigger WaveTrigger was activated by rigidbody Jeep"));

            // The swings cover 4 to 22 s, so the runners of the first waves can be hit and the A
            // presses recharge between swings.
            game.Run(Swings(4f, 22f), 20f);
            Assert.True(second.gameObject.activeSelf);
            // Once laid, each stage starts exactly where the previous one ends, for both the
            // gameplay tiles and the scenery.
            Assert.Equal(first.GetSelection(SnapSelection.End), second.GetSelection(SnapSelection.Start));
            EnvironmentTile firstScenery = Root<EnvironmentTile>("JeepChase_A_E"), secondScenery = Root<EnvironmentTile>("JeepChase_B_E");
            Assert.Equal(firstScenery.GetSelection(SnapSelection.End), secondScenery.GetSelection(SnapSelection.Start));
            // The camera rides exactly 0.5 above the jeep's position.
            Assert.Equal(ChaseVehicle.Instance.transform.position + new Vector3(0f, 0.5f, 0f), GameController.GetCamTransform().position);
            // The order of log lines shows that an orb hit killed a raptor before the wave-cleared
            // voice line played.
            Assert.True(game.IndexOf("OrbMelee") < game.IndexOf("Raptor_Die"));
            Assert.True(game.IndexOf("Raptor_Die") < game.IndexOf("VO_ChaseWaveCleared"));
            // The boarding prompt showed from the start and ended when the first runner boarded.
            Assert.True(game.Logged("text: BoardingText"));
            Assert.Null(GameObject.Find("BoardingText"));
            // By this point the wave-start voice line has played exactly twice.
            Assert.Equal(2, game.Host.Log.Count(line => line.Contains("VO_ChaseWaveStart")));
            Transform indicator = GameObject.Find("Indicator").transform;
            Assert.InRange(indicator.localPosition.y, 0.11f, 0.13f);

            // The second run carries the swings on to 40 s, through to the end of the path.
            game.Run(Swings(22f, 40f), 20f);
            Assert.True(Vector3.Distance(new Vector3(0f, 0.2f, 0f), indicator.localPosition) <= 0.005f, indicator.localPosition.ToString("F3"));
            Assert.False(firstScenery.gameObject.activeSelf);
            Assert.True(game.IndexOf("SFX_Jeep Crash") < game.IndexOf("Chase Success"));
            // The completed count in the save is exactly 1 for this level after a single success.
            Assert.Equal(1, SaveManager.LevelCompletedCount("JeepChase_S_01"));
            Assert.True(game.Logged("3. Going to LZ1"));
            Assert.False(game.Logged("exception"));
        }

        [Fact]
        public void RunnersLeftOnTheJeepKillThePlayerAndTheLevelFails()
        {
            using GameRun game = new GameRun("JeepChase_S_01");
            // With no input for 24 s, no runner is knocked off, so the level has to fail.
            game.Run("", 24f);

            Assert.True(game.Logged("VO_ChaseClimb"));
            Assert.True(game.IndexOf("Chase Fail") < game.IndexOf("load MainMenu"));
            Assert.False(game.Logged("Chase Success"));
        }

        [Fact]
        public void SpawnPointsInRangeIncludeParkedStagesAndASnappedTileRearmsItsWaveTrigger()
        {
            using GameRun game = new GameRun("JeepChase_S_01");
            game.Run("", 2f);

            // Stage B_1 lies parked: its points count where it will be laid, 120 to 240 along the route.
            ScenarioSpawnPoint[] buffer = new ScenarioSpawnPoint[10];
            // The buffer holds 10, more than the 6 points expected here, so no point is cut off by
            // its size.
            int found = ChaseScenario.Instance.GetSpawnPointsInRange(buffer, 200f, 150f);
            Assert.Equal(new[] { 155f, 155f, 175f, 175f, 195f, 195f }, buffer.Take(found).Select(p => p.Position.z).OrderBy(z => z));
            Assert.All(buffer.Take(found), p => Assert.Equal("JeepChase_B_1", p.Object.gameObject.scene.name));

            GameplayTile first = Root<GameplayTile>("JeepChase_A_1");
            GameObject trigger = first.transform.Find("WaveTrigger").gameObject;
            Assert.False(trigger.activeSelf);
            TileSnapEventParams? snapped = null;
            first.TileSnapped += info => snapped = info;
            // The snap places the tile's start at z 240. The trigger sits 15 further along, at
            // 255, and is active again afterwards.
            first.Snap(SnapSelection.Start, new Vector3(0f, 0f, 240f));
            Assert.Equal(240f, trigger.transform.position.z - 15f);
            Assert.Same(first, snapped.Value.Tile);
            Assert.True(trigger.activeSelf);

            // A turned tile meets its snap point too.
            first.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            first.Snap(SnapSelection.Start, new Vector3(0f, 0f, 360f));
            Assert.True(Vector3.Distance(new Vector3(0f, 0f, 360f), first.GetSelection(SnapSelection.Start)) < 0.001f);

            // In the editor's design layout, a neighbour that shares the focus's scenery is still laid after it.
            SceneManager.LoadScene("JeepChase_A_2", LoadSceneMode.Additive);
            game.Run("", 0.1f);
            // Replaces the private stage list with two stages, so that focus index 0 is A_1 and
            // A_2 is its neighbour.
            typeof(ChaseScenario).GetField("Stages", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(ChaseScenario.Instance, new System.Collections.Generic.List<string> { "JeepChase_A_1", "JeepChase_A_2" });
            ChaseScenario.Instance.SetEditorDesignFocus(0, false);
            Assert.Equal(first.GetSelection(SnapSelection.End), Root<GameplayTile>("JeepChase_A_2").GetSelection(SnapSelection.Start));
        }

        [Fact]
        public void ARunnerLeapsForItsNearestJumpPointOrTurnsToAFreeOneWhenItIsTakenAndRecoversFromAShot()
        {
            using GameRun game = new GameRun("JeepChase_S_01");
            game.Run("", 1.5f);
            // Keeps the raptor prefab, then destroys the wave manager so that only the runners
            // made below are in play.
            Enemy prefab = (Enemy)typeof(WaveManager).GetField("RaptorPrefab", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(Singleton<WaveManager>.Instance);
            Object.Destroy(Singleton<WaveManager>.Instance.gameObject);
            ChaseVehicle jeep = ChaseVehicle.Instance;
            VehicleJumpPoint right = jeep.JumpPointGroup[0], left = jeep.JumpPointGroup[1];

            // The runner starts 8 to the side and 12 ahead of the jeep. It is expected on jump
            // point 0.
            ChaseRunner first = (ChaseRunner)Object.Instantiate(prefab, jeep.transform.position + new Vector3(8f, 0f, 12f), Quaternion.identity);
            first.SetChaseVehicle(jeep);
            game.Run("", 2f);
            Assert.Same(first, right.AtLocation);
            Assert.Same(right.transform, first.transform.parent);

            // The runner starts from the same place, but point 0 is now taken, so it must turn to
            // point 1.
            ChaseRunner second = (ChaseRunner)Object.Instantiate(prefab, jeep.transform.position + new Vector3(8f, 0f, 12f), Quaternion.identity);
            second.SetChaseVehicle(jeep);
            game.Run("", 2f);
            Assert.Same(second, left.AtLocation);
            Assert.Equal(JeepBehaviour.Status.OnVehicle, second.GetChaseBehavior().CurrentStatus);

            // A runner shot on the ground that lives runs at full speed once it has recovered.
            ChaseRunner third = (ChaseRunner)Object.Instantiate(prefab, jeep.transform.position + new Vector3(8f, 0f, -30f), Quaternion.identity);
            third.SetChaseVehicle(jeep);
            // Health 2 and a hit of 1 leave it alive at 1, so the test can check its speed once it
            // has recovered.
            third.SetHealth(2);
            third.ProjectileHit(new ProjectileHitInfo(Vector3.zero, Vector3.zero, 1));
            game.Run("", 1.5f);
            Assert.Equal(1, third.GetHealth());
            Assert.Equal(14f, third.GetComponent<FollowTarget>().MoveSpeed);
        }

        [Fact]
        public void TheSuccessSequenceEndsInSuccessWithoutItsRadioSound()
        {
            using GameRun game = new GameRun("JeepChase_S_01");
            game.Run("", 1f);
            // The success sound is given a name with no asset behind it, and success must still be
            // reached.
            typeof(ChaseScenario).GetField("SuccessAudioGroup", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ChaseScenario.Instance, "NoSuchSound");
            ChaseScenario.OnSucceedState();
            game.Run("", 2f);
            Assert.True(game.Logged("Chase Success"));
        }

        [Fact]
        public void APickupHitByADartHealsFiftyOnce()
        {
            using GameRun game = new GameRun("JeepChase_S_01");
            game.Run("", 1f);
            // The chase wave manager is removed so that no runners interfere while the pickup is
            // tested.
            Object.Destroy(Object.FindObjectOfType<ChaseWaveManager>().gameObject);
            game.Run("", 5.5f);
            Pickup pickup = Object.FindObjectOfType<Pickup>();
            PlayerHealth health = JWGameController.GetHealth();
            // Together, the asserts below require that one heal of 50 is added to what is left
            // after the loss of 70. The second dart must then leave health unchanged at 80.
            health.Change(-70);

            for (int dart = 0; dart < 2; dart++)
            {
                GameObject go = new GameObject("Dart");
                // The dart starts 1.5 above the pickup and falls at 10 per second, so it gets
                // there in about 0.15 s, well inside each 0.3 s run.
                go.transform.position = pickup.transform.position + new Vector3(0f, 1.5f, 0f);
                go.AddComponent<SphereCollider>().radius = 0.05f;
                go.AddComponent<Rigidbody>().velocity = new Vector3(0f, -10f, 0f);
                go.AddComponent<ProjectileWeaponCollider>();
                game.Run("", 0.3f);
                Assert.Equal(80, health.GetCurrentHealth());
            }
            Assert.Equal(1, game.Host.Log.Count(line => line.Contains("SFX_HealthPickup")));
            game.Run("", 1f);
            // This uses the bool conversion of Unity's Object, which is false once the pickup has
            // been destroyed.
            Assert.False(pickup);
        }
    }
}
