/*
 * Plays the TurretTerror level through GameRun with scripted input and simulated seconds, then
 * checks scene objects, private fields, saved data and the run's text log. Each test owns one
 * GameRun in a using declaration, so the run is disposed when the test returns. The Turret script
 * is replayed in slices: Run is given the script and a span of time, and later slices pass
 * From(Turret, t) with the time already reached. Order checks compare IndexOf positions of log
 * lines, so a line logged earlier has a lower index.
 */
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    public class TurretTerrorTests
    {
        /// <summary>
        /// Each line is a time in seconds followed by one event: connect, a controller or head
        /// pose, a button press or release, or a dpad state. The trigger is held from 3.6 while the
        /// aim swings at 3.5, 5.2, 13.3 and 15.0.
        /// </summary>
        private const string Turret = "0.5 connect\n1.0 controller 60 0 0\n2.0 button Primary down\n2.3 button Primary up\n2.6 dpad up\n2.8 dpad none\n"
            + "3.5 controller 60 -14 0\n3.5 head 4 -14 0\n3.6 button Primary down\n5.2 controller 60 0 0\n5.2 head 4 0 0\n"
            + "13.3 controller 60 -30 0\n13.3 head 0 -30 0\n15.0 controller 60 20 0\n15.0 head 12 20 0";

        /// <summary>
        /// Returns the first enemy in the scene whose name starts with the prefix. First throws if
        /// there is none, so it is only called once enough run time has passed for that dino to
        /// exist.
        /// </summary>
        private static TurretTerrorGroundEnemy Dino(string name) =>
            Object.FindObjectsOfType<TurretTerrorGroundEnemy>().First(d => d.name.StartsWith(name));

        [Fact]
        public void TheSlottedTurretShootsBothWavesDownAndTheLastWaveSucceedsTheLevel()
        {
            using GameRun game = new GameRun(LevelProgression.kTurretTerror);
            // These 3.3 seconds cover the press and release, the dpad and the slotting, but stop
            // before the aim change at 3.5.
            game.Run(Turret, 3.3f);

            TurretController turret = Object.FindObjectOfType<TurretController>();
            Assert.True(turret.deployed);
            // The turret prompt was shown and ends once the turret is active.
            Assert.True(game.Logged("text: TurretText"));
            Assert.Null(GameObject.Find("TurretText"));
            Assert.NotNull(Object.FindObjectOfType<Crosshair>());
            // HUDMaterial is a non-public instance field declared on Slottable, so it is looked up
            // on that type and read from the turret instance.
            Material hud = (Material)typeof(Slottable).GetField("HUDMaterial", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(turret);
            Assert.Equal(1f, hud.GetFloat("_Meter"));
            // The trigger before slotting grew an orb and shot nothing.
            Assert.True(game.IndexOf("OrbCreate") < game.IndexOf("PanelSlot"));
            Assert.False(game.Logged("Hurt"));

            // This half second takes in the aim at 3.5 and the trigger at 3.6. A yaw of -14 reads
            // back as 346 because eulerAngles wraps into 0 to 360.
            game.Run(From(Turret, 3.3f), 0.5f);
            Assert.InRange(turret.turretRotationHorizontal.eulerAngles.y, 346f, 352f);
            Assert.Equal(4f, turret.turretRotationVertical.eulerAngles.x, 0);
            Assert.Equal(5, Dino("Raptor").GetHealth());
            Assert.NotNull(GameObject.Find("DartHitEffect(Clone)"));

            // The remaining aim changes fall inside these 30 seconds, and both waves must log
            // their cleared line.
            game.Run(From(Turret, 3.8f), 30f);
            Assert.Equal(2, game.Host.Log.Count(line => line.Contains("sound: VO_TurretTerror_WaveCleared")));
            Assert.True(game.IndexOf("SFX_Compe_Hurt at Compy") < game.IndexOf("TurretTerror Success"));
            // The save file is read as text and must hold the level entry with its count.
            Assert.Contains("\"LevelName\":\"TurretTerror\",\"Count\":1", File.ReadAllText(Path.Combine(game.DataPath, "JW_SaveData")));
            Assert.True(game.Logged("Going to " + LevelProgression.kJeepChase_S_03));
        }

        [Fact]
        public void DinosAttackingInTheDangerZoneKillThePlayerAndTheLevelFails()
        {
            using GameRun game = new GameRun(LevelProgression.kTurretTerror);
            // No input for 30 seconds lets the dinos reach the player unopposed.
            game.Run("", 30f);

            Assert.True(game.IndexOf("SFX_Raptor_Roar") < game.IndexOf("haptic: JW_Hit"));
            Assert.True(game.IndexOf("sound: PlayerHurt") < game.IndexOf("TurretTerror Fail"));
            // The fail must be logged before the red-to-black fade starts.
            Assert.True(game.IndexOf("TurretTerror Fail") < game.IndexOf("fade: rgba(0.44, 0.06, 0.06, 1.00) -> black"));
            Assert.True(game.Logged("load MainMenu"));
        }

        [Fact]
        public void ZonesRingThePlayerFromDangerOutward()
        {
            using GameRun game = new GameRun(LevelProgression.kTurretTerror);
            game.Run("", 0.1f);
            TurretTerrorLaneManager lanes = TurretTerrorLaneManager.Instance;

            // Points along +z at these distances step outward through the zones, and 19 lies past
            // them all.
            float[] distances = { 0f, 4f, 12f, 16f, 19f };
            TurretTerrorZone[] zones =
            {
                TurretTerrorZone.Danger, TurretTerrorZone.InnerMiddle, TurretTerrorZone.OuterMiddle, TurretTerrorZone.Stalker, TurretTerrorZone.None
            };
            Assert.Equal(zones, distances.Select(d => lanes.GetZoneAtPosition(new Vector3(0f, 0f, d))));
            // None is skipped because it has no area to pick a point from.
            foreach (TurretTerrorZone zone in zones.Where(z => z != TurretTerrorZone.None))
            {
                Assert.True(lanes.IsInZone(lanes.GetRandomPointInZone(zone), zone));
            }

            // A jump point switched off or gone is no longer one to send a compy to.
            GameObject.Find("JumpPoint").SetActive(false);
            // Object.Destroy only takes effect at the end of the frame, so the short run below
            // lets it complete before the check.
            Object.Destroy(GameObject.Find("JumpPoint"));
            game.Run("", 0.1f);
            Assert.Empty(lanes.GetJumpPoints());
        }

        [Fact]
        public void AWaveEndsOnceItsDinosAreGoneAndTheIRexIsReusedAndLetGoOnItsHitReact()
        {
            using GameRun game = new GameRun(LevelProgression.kTurretTerror);
            game.Run("", 1f);
            TurretTerrorWaveManager waves = Object.FindObjectOfType<TurretTerrorWaveManager>();
            // A bare prefab given a Rigidbody and an Animator stands in the private IrexPrefab
            // field of the wave manager.
            GameObject prefab = EngineHost.CreatePrefab("IRex");
            prefab.AddComponent<Rigidbody>();
            prefab.AddComponent<Animator>();
            Scenes.Set(waves, "IrexPrefab", prefab.AddComponent<TensionIrex>());
            // Builds a fresh one-IRex wave on each call. AutoStartNextWave is false so no other
            // wave follows, and the end event's sound group gives the log a marker for when the
            // wave ended.
            TurretTerrorWaveData IRexWave()
            {
                TurretTerrorWaveData wave = new TurretTerrorWaveData { AutoStartNextWave = false };
                Scenes.Set(wave, "WaveEnemies", new[] { new TurretTerrorWaveEnemyData { EnemyType = WaveEnemyType.IRex } });
                wave.EndEvent.WhimsyParams.SoundGroup = "RaptorCallout";
                return wave;
            }

            waves.SpawnWave(IRexWave());
            game.Run("", 5f);
            TensionIrex irex = Object.FindObjectOfType<TensionIrex>();
            Assert.False(game.Logged("RaptorCallout"));
            // The hit react lets the IRex go, which ends the wave and logs its end sound.
            irex.OnHitReact(irex);
            game.Run("", 0.1f);
            Assert.True(game.Logged("RaptorCallout"));

            waves.SpawnWave(IRexWave());
            game.Run("", 5f);
            // The second wave keeps the same IRex instance, and no hit react has ended it yet, so
            // the marker appears only once.
            Assert.Same(irex, Object.FindObjectsOfType<TensionIrex>().Single());
            Assert.Single(game.Host.Log, line => line.Contains("RaptorCallout"));
            Assert.Empty(Object.FindObjectsOfType<TurretTerrorGroundEnemy>());
        }

        [Fact]
        public void ARaptorsCalloutHoldsTheOtherDinosAndCoolsDownForAllRaptors()
        {
            using GameRun game = new GameRun(LevelProgression.kTurretTerror);
            game.Run("", 5.5f);
            // At 5.5 seconds the raptor and the compy have both spawned.
            TurretTerrorRaptor raptor = (TurretTerrorRaptor)Dino("Raptor");
            Assert.True(raptor.CanCallout());

            raptor.DoCallout();
            Assert.False(raptor.CanCallout());
            game.Run("", 2.5f);
            Assert.True(game.Logged("sound: RaptorCallout at Raptor"));
            // After 2.5 seconds the compy is held in the wait state and playing the Callout
            // animation.
            Assert.Equal(PhysicsStateType.TurretTerrorWait, Dino("Compy").GetPhysics().GetCurrentStateType());
            Assert.True(Dino("Compy").animator.GetCurrentAnimatorStateInfo(0).IsName("Callout"));
        }

        [Fact]
        public void CourageDecidesWhetherAHitDinoRetreatsHidesOrRunsOffToDie()
        {
            using GameRun game = new GameRun(LevelProgression.kTurretTerror);
            game.Run("", 3.5f);
            TurretTerrorGroundEnemy raptor = Dino("Raptor");
            // Already near the screen's edge, the surprise dash is on at once.
            raptor.transform.position = new Vector3(8f, 0f, 12f);
            raptor.GetPhysics().ChangeState(PhysicsStateType.TurretTerrorSurpriseApproach);
            game.Run("", 0.5f);
            Assert.InRange(raptor.transform.position.magnitude, 0f, 12f);

            // Sets the courage, turns on agent rotation, applies one projectile hit at the
            // raptor's position, and returns the state the hit chose.
            PhysicsStateType StateAfterAHitWith(int courage)
            {
                raptor.Courage = courage;
                raptor.GetPhysics().GetNavMeshAgent().updateRotation = true;
                raptor.ProjectileHit(new ProjectileHitInfo(Vector3.zero, raptor.transform.position, 0));
                return raptor.GetPhysics().GetCurrentStateType();
            }

            // Courage 1 sends it back to a zone and raises courage to 2, courage 2 sends it to a
            // point, and courage 5 sends it off to die.
            Assert.Equal(PhysicsStateType.TurretTerrorGoToZone, StateAfterAHitWith(1));
            Assert.Equal(2, raptor.Courage);
            Assert.Equal(PhysicsStateType.TurretTerrorGoToPoint, StateAfterAHitWith(2));
            Assert.Equal(PhysicsStateType.TurretTerrorGoDie, StateAfterAHitWith(5));
            // Health is still 10 after the three hits.
            Assert.Equal(10, raptor.GetHealth());

            game.Run("", 3f);
            // Unity's overloaded == reports a destroyed object as null, so this passes once the
            // dying raptor has been removed within the 3 seconds.
            Assert.True(raptor == null);
        }
    }
}
