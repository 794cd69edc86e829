// The chase levels: each level scene, the jeep's base scene, and the gameplay and environment tiles a level's MultiSceneLoader loads.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The jeep sits on this layer, and tile wave triggers mask with 1 &lt;&lt; 10 = 1024, so
        /// only the vehicle sets them off.
        /// </summary>
        public const int VehicleLayer = 10;
        public const string ChaseBase = "JeepChase_Base";
        /// <summary>
        /// The ground length, the SnapEnd offset and the GPS end position all derive from this
        /// length.
        /// </summary>
        public const float ChaseTileLength = 120f;

        /// <summary>The first chase: two stages, two raptors, then the T-Rex with a third raptor.</summary>
        private static void BuildJeepChase1() => BuildChaseLevel(AudioManager.MusicPlaylist.JeepChasePlaylist, false, EndlessType.None,
            new[] { "JeepChase_A_1", "JeepChase_B_1" },
            new[] { (WaveEnemyType.Raptor, 2), (WaveEnemyType.Raptor, -1) },
            new[] { (WaveEnemyType.TRex, -1), (WaveEnemyType.Raptor, -1) });

        /// <summary>
        /// The second chase has three waves of raptors with the prefab's health, then a T-Rex with
        /// a raptor whose start health is 2.
        /// </summary>
        private static void BuildJeepChase2() => BuildChaseLevel(AudioManager.MusicPlaylist.MusicPlaylist_JeepChase2_Alternate, false, EndlessType.None,
            new[] { "JeepChase_A_2", "JeepChase_B_2" },
            new[] { (WaveEnemyType.Raptor, -1), (WaveEnemyType.Raptor, -1), (WaveEnemyType.Raptor, -1) },
            new[] { (WaveEnemyType.TRex, -1), (WaveEnemyType.Raptor, 2) });

        /// <summary>The third chase starts its second wave as soon as the first is cleared.</summary>
        private static void BuildJeepChase3() => BuildChaseLevel(AudioManager.MusicPlaylist.MusicPlaylist_JeepChase3, true, EndlessType.None,
            new[] { "JeepChase_A_3", "JeepChase_B_3" },
            new[] { (WaveEnemyType.Raptor, 2), (WaveEnemyType.Raptor, 2) },
            new[] { (WaveEnemyType.TRex, -1), (WaveEnemyType.Raptor, -1), (WaveEnemyType.Raptor, -1) });

        /// <summary>"JeepChase_A_1" is played in the environment "JeepChase_A_E".</summary>
        private static string ChaseEnvironmentOf(string stage) => stage.Substring(0, stage.LastIndexOf('_')) + "_E";

        /// <summary>A chase level: its state, the scenario with the scenes it loads, the wave manager and its waves
        /// (type and start health, -1 for the prefab's), the ground mask, the GPS map's data and the boarding line.</summary>
        private static void BuildChaseLevel(AudioManager.MusicPlaylist playlist, bool autoStartNextWave, EndlessType endless, string[] stages, params (WaveEnemyType Type, int Health)[][] waves)
        {
            AddCoreLoader();
            GameStateChase state = Add<GameStateChase>(Make("GameStateChase"));
            state.type = GameStateType.Chase;
            state.menuPlaylist = playlist;

            // The loader list holds the base scene, then each stage once, then each environment
            // once; the endless list of eight alternating stages gives JeepChase_Base,
            // JeepChase_A_1, JeepChase_B_1, JeepChase_A_E and JeepChase_B_E.
            List<string> scenes = new List<string> { ChaseBase };
            scenes.AddRange(stages.Distinct());
            scenes.AddRange(stages.Select(ChaseEnvironmentOf).Distinct());
            GameObject scenario = Make("ChaseScenario");
            Add<MultiSceneLoader>(scenario, ("Scenes", scenes));
            // The scenario gets the full stage list, repeats included, while the loader gets each
            // scene once; Endless is true for every mode except None.
            Add<ChaseScenario>(scenario, ("Stages", stages.ToList()), ("Endless", endless != EndlessType.None));

            // Only the ground layer is in the mask, so enemy ground checks ignore the jeep and the
            // triggers.
            Add<ChaseEnemyManager>(Make("ChaseEnemyManager"), ("GroundCollisionMask", (LayerMask)(1 << GroundLayer)));
            if (endless != EndlessType.None) BuildEndless(state);
            else Make("EndlessScoreManager").AddComponent<EndlessScoreManager>();

            GameObject manager = Make("ChaseWaveManager");
            // One start voice and one end voice object are shared by every wave of the level.
            PlayVO startVO = ChaseVO("WaveStartVO", manager.transform, "VO_ChaseWaveStart");
            PlayVO endVO = ChaseVO("WaveEndVO", manager.transform, "VO_ChaseWaveCleared");
            // Each wave array becomes one ChaseWaveData in the same order; a health of -1 is
            // passed through unchanged.
            ChaseWaveData[] data = waves.Select(wave =>
            {
                ChaseWaveData d = new ChaseWaveData { StartVO = startVO, EndVO = endVO, AutoStartNextWave = autoStartNextWave };
                Set(d, "WaveEnemies", wave.Select(e => new ChaseWaveEnemyData { EnemyType = e.Type, StartHealth = e.Health }).ToArray());
                return d;
            }).ToArray();
            // The raptor and T-Rex prefabs are built once per level and shared by all of its
            // waves.
            Add<ChaseWaveManager>(manager, ("RaptorPrefab", BuildRaptorRunnerPrefab()), ("TrexPrefab", BuildTRexRunnerPrefab()), ("Waves", data));

            Add<ClimbVOTrigger>(Make("ClimbVOTrigger"), ("ClimbVO", ChaseVO("ClimbVO", null, "VO_ChaseClimb")));
            Add<TutorialManager>(Make("TutorialManager"));
            MakePrompt("Boarding", "Boarding", new Vector3(0f, 2.2f, 3f), "Raptors jump onto the jeep: stun them with the baton", true, Tracker<EnemyOnVehicleTracker>());

            // The map: one node a stage and one at the goal, from the first path node to the last.
            GameObject mapPath = Make("GPSPath");
            // There are stages + 1 nodes in a zigzag: node i has x = 0.05 when i is odd and y =
            // 0.1 * i, so two stages give (0, 0), (0.05, 0.1) and (0, 0.2).
            List<GameObject> nodes = Enumerable.Range(0, stages.Length + 1)
                .Select(i => Make("GPSNode" + i, mapPath.transform, new Vector3(0.05f * (i % 2), 0.1f * i, 0f))).ToList();
            // Two stages give an end Z of 2 * 120 - 15 = 225, and eight give 945; the end image
            // sits 0.02 above the last node and the start image 0.02 below the first.
            GPSData gps = new GPSData
            {
                StartZPosition = 5f,
                EndZPosition = stages.Length * ChaseTileLength - 15f,
                ScenarioMapMesh = new Mesh { name = "ChaseMap" },
                StartTexture = new Texture { name = "MapStart" },
                StartTexturePosition = new Vector3(0f, -0.02f, 0f),
                EndTexture = new Texture { name = "MapGoal" },
                EndTexturePosition = new Vector3(0.05f * (stages.Length % 2), 0.1f * stages.Length + 0.02f, 0f),
                PathData = new GPSPathData { PathParent = mapPath.transform, NodeList = nodes }
            };
            Add<GPSInitializer>(Make("GPSInitializer"), ("LevelGPSData", gps));
        }

        private static PlayVO ChaseVO(string name, Transform parent, string line) => Add<PlayVO>(Make(name, parent), ("Lines", new[] { line }));

        /// <summary>The jeep: a kinematic body on the vehicle layer, the seat the camera rig rides, two jump points beside the
        /// player, the GPS map on the dash and the path follower that drives it.</summary>
        private static void BuildChaseBase()
        {
            GameObject jeep = Make("Jeep");
            jeep.layer = VehicleLayer;
            AddKinematicBody(jeep);
            BoxCollider box = Add<BoxCollider>(jeep);
            // Centring the 1.5-high box at 0.75 puts its bottom at the jeep's pivot; the box is 2
            // wide and 4 long.
            box.center = new Vector3(0f, 0.75f, 0f);
            box.size = new Vector3(2f, 1.5f, 4f);
            Add<VehicleFollowerInitializer>(Make("Seat", jeep.transform, new Vector3(0f, 0.5f, 0f)));

            VehicleJumpPoint right = Add<VehicleJumpPoint>(Make("JumpPointRight", jeep.transform, new Vector3(1.0f, 1.1f, 0.3f)));
            // A yaw of -90 turns the right point's forward from +z to -x, so it faces the jeep's
            // centre; the left point's +90 does the same from the other side.
            right.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
            VehicleJumpPoint left = Add<VehicleJumpPoint>(Make("JumpPointLeft", jeep.transform, new Vector3(-0.6f, 1.1f, 0.3f)));
            left.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);

            GameObject gps = Make("GPS", jeep.transform, new Vector3(0f, 1.2f, 1.2f));
            GameObject screen = Make("Screen", gps.transform);
            // The screen starts inactive, and the controller holds it as GPSScreenParent to show
            // it.
            screen.SetActive(false);
            MeshFilter map = Add<MeshFilter>(Make("Map", screen.transform));
            map.gameObject.AddComponent<MeshRenderer>();
            GPSController controller = Add<GPSController>(gps,
                ("MapPositionIndicator", Make("Indicator", screen.transform).transform),
                ("GPSScreenParent", screen),
                ("MapMesh", map),
                ("StartLocationImage", Add<MeshRenderer>(Make("StartImage", screen.transform))),
                ("EndLocationImage", Add<MeshRenderer>(Make("EndImage", screen.transform))));

            // The jeep keeps to the ground and stays level while following the path at a speed of
            // 6.
            Add<ChasePathFollower>(jeep, ("SnapToGround", true), ("KeepFlat", true), ("PathFollowSpeed", 6f));
            // The jump points are given right first, then left.
            Add<ChaseVehicle>(jeep, ("JumpPointGroup", new[] { right, left }), ("GPS", controller));
        }

        /// <summary>A gameplay tile: ground, path nodes down the middle, spawn points on both sides, the wave trigger near its
        /// start, and the spawn triggers, voice line and teleport a designer placed on it.</summary>
        private static void BuildChaseTile(string name, bool pickup, bool runner, bool voiceLine, bool teleport)
        {
            GameObject tile = Make(name);
            // SnapStart at z 0 and SnapEnd at z 120 are where consecutive tiles join.
            Transform start = Make("SnapStart", tile.transform, Vector3.zero).transform;
            Transform end = Make("SnapEnd", tile.transform, new Vector3(0f, 0f, ChaseTileLength)).transform;
            // The ground box is centred at half the tile length and 0.5 down, so its top is at y
            // 0; it is 60 wide.
            GameObject ground = Make("Ground", tile.transform, new Vector3(0f, -0.5f, ChaseTileLength / 2f));
            ground.layer = GroundLayer;
            Add<BoxCollider>(ground).size = new Vector3(60f, 1f, ChaseTileLength);

            List<Transform> path = new List<Transform>();
            // z runs 5, 25, 45, 65, 85, 105: six path nodes, each with spawn points 10 ahead at x
            // -10 and 10, so the last pair is at z 115, still inside the tile.
            for (float z = 5f; z < ChaseTileLength; z += 20f)
            {
                path.Add(Make("PathNode" + path.Count, tile.transform, new Vector3(0f, 0f, z)).transform);
                Add<SpawnPoint>(Make("SpawnPointLeft", tile.transform, new Vector3(-10f, 0f, z + 10f)));
                Add<SpawnPoint>(Make("SpawnPointRight", tile.transform, new Vector3(10f, 0f, z + 10f)));
            }

            // Along the tile the triggers sit at z 15 for the wave, 30 for the pickup, 40 for the
            // runner, 60 for the teleport and 100 for the voice line; each one fires before the
            // thing it spawns or moves to, at z 70, 85 and 75.
            Add<ChaseWaveManagerTrigger>(ChaseTrigger("WaveTrigger", tile, 15f), ("TriggerLayers", (LayerMask)(1 << VehicleLayer)), ("Verbose", true));
            if (pickup)
            {
                GameObject pickupSpawner = Make("PickupSpawner", tile.transform, new Vector3(3f, 1f, 70f));
                // Each tile with a pickup builds its own pickup prefab.
                PickupSpawner spawner = Add<PickupSpawner>(pickupSpawner, ("PickupPrefab", BuildPickupPrefab()));
                Add<ChasePickupSpawnTrigger>(ChaseTrigger("PickupSpawnTrigger", tile, 30f), ("PickupSpawners", new[] { spawner }));
            }
            if (runner)
            {
                GameObject enemySpawner = Make("EnemySpawner", tile.transform, new Vector3(10f, 1f, 85f));
                enemySpawner.transform.localScale = new Vector3(2f, 2f, 2f);
                // The runner spawner builds its own raptor prefab and spawns one at a time.
                EnemySpawner spawner = Add<EnemySpawner>(enemySpawner, ("EnemyPrefab", BuildRaptorRunnerPrefab()), ("NumToSpawn", 1));
                Add<ChaseRunnerSpawnTrigger>(ChaseTrigger("RunnerSpawnTrigger", tile, 40f), ("EnemySpawners", new[] { spawner }));
            }
            if (voiceLine)
            {
                PlayVO holdOn = ChaseVO("HoldOnVO", tile.transform, "VO_ChaseHoldOn");
                Add<ChaseBasicTrigger>(ChaseTrigger("HoldOnTrigger", tile, 100f), ("Events", Calls(holdOn, "TriggerPlayMediumPriority")));
            }
            if (teleport)
            {
                Transform landing = Make("TeleportLanding", tile.transform, new Vector3(0f, 0f, 75f)).transform;
                Add<TeleportTrigger>(ChaseTrigger("TeleportTrigger", tile, 60f), ("TeleportTo", landing));
            }

            // The path nodes are handed over in z order under the field name "_Path".
            Add<GameplayTile>(tile, ("SnapStart", start), ("SnapEnd", end), ("_Path", path));
        }

        /// <summary>A trigger box across the road at z along the tile.</summary>
        private static GameObject ChaseTrigger(string name, GameObject tile, float z)
        {
            // The box is 20 wide, 4 high and 2 deep; centred at y 1, it spans y -1 to 3 across the
            // middle of the 60-wide ground.
            GameObject trigger = Make(name, tile.transform, new Vector3(0f, 1f, z));
            BoxCollider box = Add<BoxCollider>(trigger);
            box.isTrigger = true;
            box.size = new Vector3(20f, 4f, 2f);
            return trigger;
        }

        /// <summary>An environment tile: scenery down both sides, each piece hidden by its render monitor while 100 units ahead
        /// of the head and put away once 100 behind.</summary>
        private static void BuildChaseEnvironment(string name)
        {
            GameObject tile = Make(name);
            Transform start = Make("SnapStart", tile.transform, Vector3.zero).transform;
            Transform end = Make("SnapEnd", tile.transform, new Vector3(0f, 0f, ChaseTileLength)).transform;
            // z runs 10, 40, 70, 100 with x at -15 and 15, giving eight trees per environment
            // tile.
            for (float z = 10f; z < ChaseTileLength; z += 30f)
            {
                foreach (float x in new[] { -15f, 15f })
                {
                    GameObject tree = Make("Tree", tile.transform, new Vector3(x, 0f, z));
                    tree.AddComponent<MeshRenderer>();
                    Add<ChaseRenderMonitor>(tree, ("ForwardCutoff", 100f), ("RearCutoff", 100f));
                }
            }
            Add<EnvironmentTile>(tile, ("SnapStart", start), ("SnapEnd", end));
        }

        /// <summary>
        /// The raptor has 1 health, speed 10, maximum speed 14, jump distance 3 and collider radius
        /// 0.4.
        /// </summary>
        private static Enemy BuildRaptorRunnerPrefab() =>
            BuildRunnerPrefab<ChaseRaptorRunner>("ChaseRaptor", WaveEnemyType.Raptor, 1, 10f, 14f, 3f, 0.4f, "Raptor_Attack", "Raptor_Die");

        /// <summary>The T-Rex runs slower than the jeep and never leaps onto it.</summary>
        private static Enemy BuildTRexRunnerPrefab() =>
            BuildRunnerPrefab<ChaseTRexRunner>("ChaseTRex", WaveEnemyType.TRex, 10, 5.5f, 9f, 0f, 1.5f, "TRex_Roar", "TRex_Roar");

        /// <summary>A runner: a kinematic body on the dino layer, a skinned mesh to fade, an animator whose attack clip
        /// hurts the player, and its follower and chase behaviour.</summary>
        private static Enemy BuildRunnerPrefab<T>(string name, WaveEnemyType type, int health, float speed, float maxSpeed,
            float jumpDistance, float radius, string sound, string dieSound) where T : ChaseRunner
        {
            GameObject runner = Prefab(name);
            runner.layer = DinoLayer;
            AddKinematicBody(runner);
            SphereCollider collider = Add<SphereCollider>(runner);
            // The centre is set to radius + 0.1, so the sphere's bottom is 0.1 above the pivot:
            // 0.5 for the raptor's 0.4 radius and 1.6 for the T-Rex's 1.5.
            collider.center = new Vector3(0f, radius + 0.1f, 0f);
            collider.radius = radius;
            Add<SkinnedMeshRenderer>(Prefab("Body", runner.transform));

            // Spawn and Attack exit back to Run, Run goes to Attack on "attack", and any state
            // goes to Die when "alive" is false; Attack plays the sound before ShowHurtPlayer.
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = name }
                .AddState("Spawn", 1.5f).AddState("Run", 1f, true).AddState("Attack", 1f).AddState("Die", 1f)
                .AddEvent("Spawn", 0.1f, "PlayDinoSound", (int)type, sound)
                .AddEvent("Attack", 0.1f, "PlayDinoSound", (int)type, sound)
                .AddEvent("Attack", 0.5f, "ShowHurtPlayer")
                .AddEvent("Die", 0.1f, "PlayDinoSound", (int)type, dieSound)
                .AddExitTransition("Spawn", "Run").AddExitTransition("Attack", "Run")
                .AddTransition("Run", "Attack", "attack").AddTransition("Any", "Die", "alive", false);
            Add<Animator>(runner).runtimeAnimatorController = controller;
            // Each hit deals between 10 and 16 damage, with a mild hurt effect and the first
            // haptic pattern.
            Add<EnemyAttack>(runner, ("MinDamagePerHit", 10), ("MaxDamagePerHit", 16), ("HurtAmount", EnemyAttack.HurtLevel.Mild),
                ("HapticID", HapticFeedbackID.Haptic1));

            // The follower and the chase behaviour get the same speed; only the follower has the
            // higher maximum run speed.
            Add<FollowTarget>(runner, ("MoveSpeed", speed), ("MaxRunSpeed", maxSpeed));
            Add<ChaseBehavior>(runner, ("ChaseSpeed", speed), ("JumpDistance", jumpDistance));
            // With a melee hit damage of 1, a raptor at 1 health falls to one baton hit and the
            // T-Rex needs ten.
            return Add<T>(runner, ("StartHealth", health), ("MeleeHitDamage", 1));
        }

        /// <summary>A health pickup: a kinematic body darts stick in, and an animator whose finish clip removes it.</summary>
        private static Pickup BuildPickupPrefab()
        {
            GameObject pickup = Prefab("HealthPickup");
            // The body is kinematic, so darts can stick in the pickup without it being pushed.
            Add<Rigidbody>(pickup).isKinematic = true;
            SphereCollider collider = Add<SphereCollider>(pickup);
            collider.center = new Vector3(0f, 0.5f, 0f);
            // Idle loops until the "Finish" trigger; the Finish clip then calls Destroy partway
            // through, removing the pickup.
            Add<Animator>(pickup).runtimeAnimatorController = new RuntimeAnimatorController { name = "HealthPickup" }
                .AddState("Idle", 1f, true).AddState("Finish", 0.5f).AddEvent("Finish", 0.5f, "Destroy")
                .AddTransition("Idle", "Finish", "Finish");
            GameObject effect = Prefab("PickupEffect");
            effect.AddComponent<ParticleSystem>();
            return Add<Pickup>(pickup, ("HitSound", "SFX_HealthPickup"), ("FinishEffectPrefab", effect));
        }
    }
}
