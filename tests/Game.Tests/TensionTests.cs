/*
 * Tests the tension levels: a full LZ1 play-through, the lane and zone geometry, flight splines,
 * ptero turn-taking, raptor behaviour and the IRex's attack game. Throw builds a timed script that
 * aims, grows an orb, swings down and releases. Wave builds a wave from a list of enemy types, and
 * Level loads a level, gives the player 1000 health and spawns that wave. InState checks an
 * animator's base-layer state by name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    public class TensionTests
    {
        /// <summary>Aims head (looking down by pitch) and baton, grows an orb, swings the baton down frame by frame and lets go.</summary>
        private static string Throw(double t, float yaw, int steps = 5, int step = 10, float pitch = 0f)
        {
            // Throw(6.6, −14.47, pitch: 0.91) aims the head and a pitch-60 controller at 6.0 s and
            // presses at 6.1 s. It then lowers the pitch 10° a frame to 10 by 6.6 + 5/60 s and
            // releases at 6.6 + 8/60 ≈ 6.733 s.
            string s = At(t - 0.6, $"head {pitch} {yaw} 0") + At(t - 0.6, $"controller 60 {yaw} 0") + At(t - 0.5, "button Primary down");
            // steps is the number of frames in the swing and step the degrees per frame.
            // Throw(16.3, …, 1, 20, …) is a single 20° drop.
            for (int i = 1; i <= steps; i++) s += At(t + i / 60.0, $"controller {60 - step * i} {yaw} 0");
            return s + At(t + (steps + 3) / 60.0, "button Primary up");
        }

        private static TensionWaveData Wave(params WaveEnemyType[] types)
        {
            TensionWaveData wave = new TensionWaveData { AutoStartNextWave = false };
            // WaveEnemies is set by name through Scenes.Set, with one entry per given type in
            // order.
            Scenes.Set(wave, "WaveEnemies", types.Select(t => new TensionWaveEnemyData { EnemyType = t }).ToArray());
            // This sound group is what the IRex test looks for once a hit has ended the wave.
            wave.EndEvent.WhimsyParams.SoundGroup = "RaptorCallout";
            return wave;
        }

        /// <summary>A level whose own first wave is replaced by the given one before anything spawns; the player can take a lot.</summary>
        private static GameRun Level(string level, TensionWaveData wave)
        {
            GameRun game = new GameRun(level);
            // The short run loads the level before its health is raised. Reset then fills the
            // player to the new maximum of 1000.
            game.Run("", 0.1f);
            JWGameController.GetHealth().SetMaxHealth(1000);
            JWGameController.GetHealth().Reset();
            Object.FindObjectOfType<TensionWaveManager>().SpawnWave(wave);
            return game;
        }

        /// <summary>
        /// Looks only at layer 0 of the animator.
        /// </summary>
        private static bool InState(Component c, string state) => c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

        [Fact]
        public void LZ1IsPlayedThroughByStunningTheDinosAndPterosAndBeatingTheIRexGame()
        {
            using GameRun game = new GameRun(LevelProgression.kLZ1);
            // The script mashes to charge, throws at the first wave, mashes again, and throws at
            // the second wave. It then plays the IRex's game from the turret and finishes with two
            // throws.
            game.Run("0.5 connect\n1.0 controller 60 0 0\n3.5 button Primary down\n4.1 button Primary up\n" + Throw(6.6, -14.47f, pitch: 0.91f) + Throw(16.3, 45.99f, 1, 20, 8.91f)
                + Mash(20, 24) + Throw(27.2, -14.47f, pitch: 0.91f) + Throw(32.99, 0, 2) + Mash(37.5, 41.5)
                // The IRex's game straight ahead: slot into the turret, shoot its three targets, then the compy perched on the left.
                + At(45.3, "head 0 0 0") + At(45.3, "controller 60 0 0") + At(45.5, "dpad up") + At(45.7, "dpad none") + At(47.1, "head -10.6 -9.7 0")
                + At(47.2, "button Primary down") + At(47.8, "head -10.6 9.7 0") + At(48.4, "head 1.3 0 0") + At(48.9, "head -1.4 -29.7 0")
                + At(49.9, "button Primary up") + At(50.0, "head 0 0 0") + At(50.1, "dpad up") + At(50.3, "dpad none")
                + Throw(52.5, -25.77f, 1, 20, 2.87f) + Throw(60.23, 0, 2), 65f);

            Assert.True(game.Logged("Baton charges: 4, orb held"));
            // Each wave's kill is logged before the wave-cleared line, and the last ptero's death
            // before the level's success.
            Assert.True(game.IndexOf("Raptor 3: GoDie") < game.IndexOf("VO_Tension_WaveCleared"));
            Assert.True(game.IndexOf("Ptero 4: Dead") < game.IndexOf("IRex 7: Awake"));
            Assert.True(game.IndexOf("IRex 7: HitReact, health 2") < game.IndexOf("Compy 9: GoDie"));
            // Two darts at the perched compy: it is knocked off, and dies once down.
            Assert.True(game.IndexOf("Compy 9: GoToJumpPoint in InnerMiddle, lane 3 (HitReact)") < game.IndexOf("Compy 9: GoDie"));
            // The compy is knocked to its jump point first and never dies while still perched in
            // HitReact.
            Assert.False(game.Logged("Compy 9: GoDie in InnerMiddle, lane 3 (HitReact)"));
            Assert.True(game.IndexOf("Ptero 8: Dead") < game.IndexOf("Tension Success"));
            Assert.Contains("\"LevelName\":\"LZ1\",\"Count\":1", File.ReadAllText(Path.Combine(game.DataPath, "JW_SaveData")));
        }

        [Fact]
        public void LanesCountTheFrontArcFromTheRightAndZonesRingThePlayer()
        {
            using GameRun game = new GameRun(LevelProgression.kLZ1);
            game.Run("", 0.1f);
            LaneManager lanes = LaneManager.Instance;
            // The angle is measured from +x toward +z in the ground plane, so Dir(90, 10) = (0, 0,
            // 10) and Dir(0, 1) = +x.
            Vector3 Dir(float degrees, float distance) => new Vector3(Mathf.Cos(degrees * Mathf.Deg2Rad), 0f, Mathf.Sin(degrees * Mathf.Deg2Rad)) * distance;

            // 75° lies in lane 2, and −90° (behind) in lane 5.
            Assert.Equal(new[] { 2, 5 }, new[] { 75f, -90f }.Select(d => lanes.GetLaneAtPosition(Dir(d, 10f))));
            // Straight ahead, 3.9 m is Danger and 4 m is already InnerMiddle, so the 4 m boundary
            // belongs to InnerMiddle. 12 m is Stalker.
            Assert.Equal(new[] { TensionZone.Danger, TensionZone.InnerMiddle, TensionZone.Stalker },
                new[] { 3.9f, 4f, 12f }.Select(d => lanes.GetZoneAtPosition(Dir(90f, d))));

            Vector3 start = lanes.GetLaneZoneStart(2, TensionZone.Stalker);
            Assert.Equal(2, lanes.GetLaneAtPosition(start));
            // The start of lane 2 in the Stalker zone lies 18 m from the origin.
            Assert.Equal(18f, start.magnitude, 3);
            // A fractional lane of 2.5 rotates +x onto the 75° direction.
            Assert.True(Vector3.Distance(Dir(75f, 1f), lanes.GetLaneInterpRotation(2.5f) * Vector3.right) < 1E-4f);
            // 6 maps back to 5.
            Assert.Equal(5, lanes.RepeatLaneNum(6));
            // The direction is +1 toward a higher lane and −1 toward a lower one.
            Assert.Equal(new[] { 1, -1 }, new[] { lanes.GetDirectionToLane(1, 4), lanes.GetDirectionToLane(4, 1) });
        }

        [Fact]
        public void FlightSplinesMapAlphaToPointsAndTheSwoopsStayPinnedToLoopAndAnchor()
        {
            using GameRun game = new GameRun(LevelProgression.kLZ1);
            game.Run("", 0.1f);
            FlightSplineLoop loop = Object.FindObjectOfType<FlightSplineLoop>();
            static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);

            Near(new Vector3(10f, 10f, 16f), loop.GetWorldPointFromAlpha(0f));
            // Alpha 0 and alpha 1 give the same point, so the loop closes on itself.
            Near(new Vector3(10f, 10f, 16f), loop.GetWorldPointFromAlpha(1f));
            Near(Vector3.left, loop.GetDirection(0.25f));
            Assert.Equal(0.5f, loop.GetCorePointContainerClosestToDirection(Vector3.forward).Alpha);
            // 1 / (2π·10) is the reciprocal of a radius-10 circle's circumference, about 0.0159.
            Assert.Equal(1f / (2f * Mathf.PI * 10f), loop.GetAlphaSpeed(), 4);
            // The nearest entrance to alpha 0.8 is the endpoint at 0.75.
            Assert.Equal(0.75f, loop.GetNearestSwoopEndpoint(0.8f, SwoopEndpointType.Entrance).GetLoopPointContainer().Alpha);

            FlightSplineSwoop down = GameObject.Find("SwoopDown").GetComponent<FlightSplineSwoop>();
            Near(new Vector3(0f, 10f, 26f), down.GetWorldPointFromAlpha(0f));
            GameObject.Find("SwoopAnchor").transform.position = new Vector3(1f, 2f, 4f);
            game.Run("", 0.05f);
            // After the anchor moves and a 0.05 s run, the end of SwoopDown and the start of
            // SwoopUpLeft both sit on the anchor's new position.
            Near(new Vector3(1f, 2f, 4f), down.GetWorldPointFromAlpha(1f));
            Near(new Vector3(1f, 2f, 4f), GameObject.Find("SwoopUpLeft").GetComponent<FlightSplineSwoop>().GetWorldPointFromAlpha(0f));
        }

        [Fact]
        public void PterosTakeTurnsToSwoopAtThePlayer()
        {
            using GameRun game = Level(LevelProgression.kLZ1, Wave(WaveEnemyType.Ptero, WaveEnemyType.Ptero));
            HashSet<TensionPtero> attacked = new HashSet<TensionPtero>();
            Dictionary<TensionPtero, float> onLoopSince = new Dictionary<TensionPtero, float>();
            bool shot = false;
            // 45 s at 60 frames a second.
            for (int frame = 0; frame < 45 * 60; frame++)
            {
                game.Run("", 1f / 60f);
                TensionPtero[] attacking = Object.FindObjectsOfType<TensionPtero>().Where(p => p.IsAttacking()).ToArray();
                // No frame may have two pteros attacking at once.
                Assert.True(attacking.Length <= 1, "frame " + frame);
                attacked.UnionWith(attacking);
                foreach (TensionPtero p in Object.FindObjectsOfType<TensionPtero>())
                {
                    // onLoopSince holds the time each ptero entered TensionAirOnLoop, and the
                    // entry is dropped as soon as it leaves that state.
                    if (p.GetPhysics().GetCurrentStateType() != PhysicsStateType.TensionAirOnLoop) onLoopSince.Remove(p);
                    else if (!onLoopSince.ContainsKey(p)) onLoopSince[p] = Time.time;
                }
                // One on the loop past its longest dive delay is waiting for the other's swoop to end: shot then, it swoops no more.
                TensionPtero waiting = onLoopSince.Keys.FirstOrDefault(p => Time.time - onLoopSince[p] > 8f);
                // The shot happens once, only after both pteros have attacked, while one is
                // attacking and the other has been on the loop for more than 8 s.
                if (!shot && attacked.Count == 2 && attacking.Length == 1 && waiting != null)
                {
                    shot = true;
                    waiting.name = "ShotPtero";
                    // The hit is placed at the ptero's own position.
                    waiting.ProjectileHit(new ProjectileHitInfo(Vector3.zero, waiting.transform.position, 0));
                }
            }
            Assert.Equal(2, attacked.Count);
            Assert.True(game.Logged("sound: PlayerHurt"));
            Assert.True(shot);
            // The renamed, shot ptero never logs another swoop intro.
            Assert.False(game.Logged("SwoopIntro at ShotPtero"));
        }

        [Fact]
        public void ARaptorKeepsItsSkinDashesFromTheScreenEdgeHidesAlongItsLaneAndRunsOffToDie()
        {
            using GameRun game = Level(LevelProgression.kLZ1, Wave(WaveEnemyType.Raptor));
            game.Run("", 3f);
            TensionRaptor raptor = Object.FindObjectOfType<TensionRaptor>();
            // Sets the courage that decides its reaction, turns the NavMeshAgent's rotation
            // updates back on, and hits it where it stands.
            void HitWith(int courage)
            {
                raptor.Courage = courage;
                raptor.GetPhysics().GetNavMeshAgent().updateRotation = true;
                raptor.ProjectileHit(new ProjectileHitInfo(Vector3.zero, raptor.transform.position, 0));
            }
            // Its mesh assigner picks its skin and goes; the raptor stays.
            SkinnedMeshRenderer skin = raptor.GetComponentInChildren<SkinnedMeshRenderer>();
            Mesh striped = new Mesh { name = "Raptor_Striped" };
            EnemyMeshAssigner assigner = raptor.gameObject.AddComponent<EnemyMeshAssigner>();
            // Renderers and MeshVariants are assigned by name through Scenes.Set, one variant with
            // one LOD mesh.
            Scenes.Set(assigner, "Renderers", new[] { skin });
            Scenes.Set(assigner, "MeshVariants", new[] { new LODMeshGroup { LODMeshes = new[] { striped } } });
            game.Run("", 0.1f);
            // The assigner swaps the skinned mesh and the raptor object stays alive.
            Assert.True(raptor != null);
            Assert.Same(striped, skin.sharedMesh);

            // Already near the screen's edge, the surprise dash is on at once.
            raptor.transform.position = new Vector3(8f, 0f, 12f);
            raptor.GetPhysics().ChangeState(PhysicsStateType.TensionSurpriseApproach);
            game.Run("", 0.5f);
            Assert.InRange(raptor.transform.position.magnitude, 0f, 12f);

            // Hit in the rightmost lane with courage 2, it hides on its lane's side; hit with courage 5, it runs off to die
            // and no lane change stops it.
            raptor.transform.position = new Vector3(12f, 0f, 6f);
            HitWith(2);
            game.Run("", 1f);
            Assert.Equal(PhysicsStateType.TensionGoToPoint, raptor.GetPhysics().GetCurrentStateType());
            // With courage 2 it heads to a point and stays on the right, with x past 9.
            Assert.True(raptor.transform.position.x > 9f, raptor.transform.position.ToString());
            // 0.2 s puts a lane change due within the next second, yet with courage 5 the raptor
            // stays in TensionGoDie.
            raptor.MaxTimeInLane = 0.2f;
            HitWith(5);
            game.Run("", 1f);
            Assert.Equal(PhysicsStateType.TensionGoDie, raptor.GetPhysics().GetCurrentStateType());
        }

        [Fact]
        public void TheIRexBitesWhenItsGameIsMissedAndOnAHitReactsAndWaitsForTheNextWave()
        {
            TensionWaveData irexWave = Wave(WaveEnemyType.IRex);
            using GameRun game = Level(LevelProgression.kLZ2, irexWave);
            // After 11 s the door explosion has played and the IRex is running its game with three
            // targets.
            game.Run("", 11f);
            TensionIrex irex = Object.FindObjectOfType<TensionIrex>();
            Assert.True(game.Logged("SFX_DoorExplosion"));
            Assert.True(InState(irex, "AttackGame"));
            Assert.Equal(3, Object.FindObjectsOfType<ChaseTrexAttackTarget>().Length);

            game.Run("", 6.5f);
            // The missed game ends in a bite that takes about 30 of the 1000 health. The IRex
            // hides with its health still 3.
            Assert.InRange(JWGameController.GetHealth().GetCurrentHealth(), 965, 975);
            Assert.True(InState(irex, "Hidden"));
            Assert.Equal(3, irex.GetHealth());

            game.Run("", 6f);
            Assert.True(InState(irex, "AttackGame"));
            // Each target is hit with null hit info.
            foreach (ChaseTrexAttackTarget target in Object.FindObjectsOfType<ChaseTrexAttackTarget>()) target.ProjectileHit(null);
            game.Run("", 0.1f);
            Assert.True(InState(irex, "HitReact"));
            // Hitting all three targets puts it into HitReact, takes one health (3 → 2) and
            // removes the targets. The end-of-wave callout is logged.
            Assert.Equal(2, irex.GetHealth());
            Assert.Empty(Object.FindObjectsOfType<ChaseTrexAttackTarget>());
            Assert.True(game.Logged("RaptorCallout"));

            game.Run("", 12f);
            Assert.True(InState(irex, "Hidden"));
            Object.FindObjectOfType<TensionWaveManager>().SpawnWave(irexWave);
            game.Run("", 3f);
            // Spawning the same wave again brings back the same IRex instance, the only one in the
            // scene, into its game.
            Assert.Same(irex, Object.FindObjectsOfType<TensionIrex>().Single());
            Assert.True(InState(irex, "AttackGame"));
        }
    }
}
