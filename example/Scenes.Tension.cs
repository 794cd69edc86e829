// The example host's Tension levels (LZ1, LZ2): the lane manager with its markers, the pteros' flight splines, the
// IRex's door and attack game, the turret the baton slots into for it, the wave manager, prefabs and placeholder
// animator controllers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        private static void BuildLZ1() => BuildTensionLevel(LevelProgression.kLZ1, AudioManager.MusicPlaylist.MusicPlaylist_LZ1, EndlessType.None,
            new[] { (WaveEnemyType.Raptor, 0), (WaveEnemyType.Compe, 0), (WaveEnemyType.Raptor, 0) },
            new[] { (WaveEnemyType.Ptero, 0), (WaveEnemyType.Raptor, 2), (WaveEnemyType.Compe, 1) },
            new[] { (WaveEnemyType.IRex, 0), (WaveEnemyType.Ptero, 0), (WaveEnemyType.Compe, 0), (WaveEnemyType.Raptor, 1) });

        private static void BuildLZ2() => BuildTensionLevel(LevelProgression.kLZ2, AudioManager.MusicPlaylist.MusicPlaylist_LZ2, EndlessType.None,
            new[] { (WaveEnemyType.Ptero, 0), (WaveEnemyType.Compe, 0) },
            new[] { (WaveEnemyType.IRex, 0), (WaveEnemyType.Compe, 2), (WaveEnemyType.Ptero, 0) });

        /// <summary>
        /// A Tension level: the player stands at the middle with the turret before him; ground dinos come in from the
        /// spawn points ahead, pteros from the sky to the flight loop, the IRex through the Innovation Center's door.
        /// Each wave lists its enemies in spawn order with their starting courage. A story level's last wave ends it;
        /// an endless level replays its last waves and has its score manager. Played on its own, the scene first
        /// boots: it loads Core, then itself again.
        /// </summary>
        internal static void BuildTensionLevel(string level, AudioManager.MusicPlaylist music, EndlessType endless, params (WaveEnemyType Type, int Courage)[][] waves)
        {
            if (BootsCoreFirst(level)) return;
            AddCoreLoader();
            AddPlayerStart(Vector3.zero, 0f);

            GameObject stateObject = Make("GameStateTension");
            GameStateTension state = Add<GameStateTension>(stateObject);
            state.type = GameStateType.Tension;
            state.menuPlaylist = music;
            state.SetEndlessType(endless);
            if (endless != EndlessType.None) BuildEndless(state);

            BuildArenaGround();

            GameObject turret = BuildTurret();
            BuildHealthMeters(turret);

            GameObject lanes = Make("LaneManager");
            LaneManager laneManager = Add<LaneManager>(lanes, ("NumLanes", 6), ("DegreeRange", 180f));
            Vector3[] hidingSpots = { new Vector3(-7f, 0f, 9f), new Vector3(7f, 0f, 9f), new Vector3(0f, 0f, 13f), new Vector3(-10f, 0f, 6f), new Vector3(10f, 0f, 6f) };
            foreach (Vector3 p in hidingSpots) Make("HidingSpot", lanes.transform, p).AddComponent<TensionHidingSpot>();
            Vector3[] diePoints = { new Vector3(-15f, 0f, 22f), new Vector3(15f, 0f, 22f), new Vector3(0f, 0f, 26f) };
            foreach (Vector3 p in diePoints) Make("DiePoint", lanes.transform, p).AddComponent<DiePoint>();
            Vector3[] jumpPoints = { new Vector3(4f, 1f, 8f), new Vector3(-4f, 1f, 7f) };
            foreach (Vector3 p in jumpPoints) Make("JumpPoint", lanes.transform, p).AddComponent<JumpPoint>();

            BuildFlightSplines();

            GameObject door = Make("InnovationCenterDoor", null, new Vector3(0f, 0f, 12f));
            GameObject debris = Make("DoorDebris", door.transform);
            debris.SetActive(false);
            Add<InnovationCenterDoorExplosion>(door, ("Explosion", new WhimsyParameters
            {
                ShowObjects = new[] { debris }, HideObjects = new[] { Make("DoorPanels", door.transform) }, SoundGroup = "SFX_DoorExplosion"
            }));

            PlayVO startVO = Add<PlayVO>(Make("WaveStartVO"), ("Lines", new[] { "VO_Tension_Start" }));
            PlayVO clearedVO = Add<PlayVO>(Make("WaveClearedVO"), ("Lines", new[] { "VO_Tension_WaveCleared" }));
            GameObject waveObject = Make("WaveManager");
            SpawnPoint sky = Add<SpawnPoint>(Make("SkySpawnPoint", waveObject.transform, new Vector3(0f, 12f, 30f)), ("AutoRegister", false));
            SpawnPoint irexSpawn = Add<SpawnPoint>(Make("IRexSpawnPoint", waveObject.transform), ("AutoRegister", false));
            TensionWaveData[] data = new TensionWaveData[waves.Length];
            for (int w = 0; w < waves.Length; w++)
            {
                TensionWaveEnemyData[] enemies = waves[w].Select(e => new TensionWaveEnemyData
                {
                    EnemyType = e.Type, StartCourage = e.Courage,
                    OverrideSpawnPoint = e.Type == WaveEnemyType.Ptero ? sky : e.Type == WaveEnemyType.IRex ? irexSpawn : null
                }).ToArray();
                data[w] = new TensionWaveData { StartVO = w == 0 ? startVO : null, EndVO = clearedVO };
                SetFields(data[w], ("WaveEnemies", enemies), ("SpawnCooldownTimeRange", new FloatRange(1.5f, 2.5f)));
            }
            if (endless == EndlessType.None)
            {
                data[waves.Length - 1].AutoStartNextWave = false;
                data[waves.Length - 1].EndEvent.WhimsyParams.Event.AddPersistentCall(state, nameof(GameStateTension.OnLastWaveFinished));
            }

            TensionWaveManager waveManager = Add<TensionWaveManager>(waveObject,
                ("RaptorPrefab", BuildDinoPrefab<TensionRaptor, TensionRaptorPhysics>("Raptor", WaveEnemyType.Raptor, EnemyAttack.HurtLevel.Severe,
                    ("GrowlSoundGroupName", "SFX_Raptor_Growl"), ("CalloutChancePerSecond", 0.3f), ("PounceRayCheckLayer", (LayerMask)(1 << GroundLayer)))),
                ("CompePrefab", BuildDinoPrefab<TensionCompe, TensionCompePhysics>("Compy", WaveEnemyType.Compe, EnemyAttack.HurtLevel.Mild,
                    ("GrowlSoundGroupName", "SFX_Compe_Growl"), ("PounceRayCheckLayer", (LayerMask)(1 << GroundLayer)))),
                ("PteroPrefab", BuildPteroPrefab()),
                ("IrexPrefab", BuildIrexPrefab()),
                ("GroundStickLayer", (LayerMask)(1 << GroundLayer)),
                ("Waves", data));
            AddSpawnPoints(waveObject.transform);
            WatchTension(stateObject, laneManager, waveManager);
        }

        /// <summary>
        /// The pteros' flight: a loop of four curves high in front of the player, a swoop down from its far point to the
        /// anchor before the player's face, and two swoops up from the anchor back to it, over the player and on the left.
        /// </summary>
        private static void BuildFlightSplines()
        {
            Vector3 centre = new Vector3(0f, 10f, 16f);
            const float radius = 10f;
            const float handle = radius * 0.5523f;
            // Core point k at angle 90k degrees, travelling from the right toward the player, then left and away.
            Vector3 Core(int k) => centre + radius * new Vector3(Mathf.Cos(k * Mathf.PI / 2f), 0f, -Mathf.Sin(k * Mathf.PI / 2f));
            Vector3 Tangent(int k) => new Vector3(-Mathf.Sin(k * Mathf.PI / 2f), 0f, -Mathf.Cos(k * Mathf.PI / 2f));
            List<Vector3> loopPoints = new List<Vector3>();
            for (int k = 0; k < 4; k++)
            {
                if (k > 0) loopPoints.Add(Core(k) - Tangent(k) * handle);
                loopPoints.Add(Core(k));
                loopPoints.Add(Core(k) + Tangent(k) * handle);
            }
            loopPoints.Add(Core(0) - Tangent(0) * handle);
            loopPoints.Add(Core(0));

            GameObject group = Make("FlightSplineGroup");
            GameObject loopObject = Make("FlightLoop", group.transform);
            loopObject.SetActive(false);
            FlightSplineLoop loop = Add<FlightSplineLoop>(loopObject, ("Points", loopPoints.ToArray()),
                ("Modes", Enumerable.Repeat(BezierControlPointMode.Mirrored, 5).ToArray()), ("IsLoop", true));
            GameObject anchorObject = Make("SwoopAnchor", group.transform, new Vector3(0f, 2.2f, 3.5f));
            FlightSplineAnchor anchor = anchorObject.AddComponent<FlightSplineAnchor>();

            // Each swoop's ends lie on its endpoints, the handle at a loop end on the loop's handle.
            Vector3 a = anchorObject.transform.position;
            FlightSplineSwoop down = Swoop("SwoopDown", group.transform, Core(3), Core(3) + Tangent(3) * handle, a + new Vector3(0f, 3f, 5f), a);
            Add<SwoopEndpointLoop>(down.gameObject, ("EndpointType", SwoopEndpointType.Entrance), ("Loop", loop), ("LoopCorePointIndex", 3));
            Add<SwoopEndpointAnchor>(down.gameObject, ("EndpointType", SwoopEndpointType.Exit), ("Anchor", anchor));
            FlightSplineSwoop upRight = Swoop("SwoopUpRight", group.transform, a, a + new Vector3(3f, 3f, 0.5f), Core(1) - Tangent(1) * handle, Core(1));
            FlightSplineSwoop upLeft = Swoop("SwoopUpLeft", group.transform, a, a + new Vector3(-3f, 3f, 0.5f), Core(2) - Tangent(2) * handle, Core(2));
            foreach ((FlightSplineSwoop up, int core) in new[] { (upRight, 1), (upLeft, 2) })
            {
                Add<SwoopEndpointAnchor>(up.gameObject, ("EndpointType", SwoopEndpointType.Entrance), ("Anchor", anchor));
                Add<SwoopEndpointLoop>(up.gameObject, ("EndpointType", SwoopEndpointType.Exit), ("Loop", loop), ("LoopCorePointIndex", core));
            }
            FlightSplineSwoop[] swoops = { down, upRight, upLeft };
            foreach (FlightSplineSwoop swoop in swoops)
            {
                Set(swoop, "Entrance", swoop.GetComponents<SwoopEndpointBase>().First(e => e.GetEndpointType() == SwoopEndpointType.Entrance));
                Set(swoop, "Exit", swoop.GetComponents<SwoopEndpointBase>().First(e => e.GetEndpointType() == SwoopEndpointType.Exit));
                swoop.gameObject.SetActive(true);
            }
            Set(loop, "Swoops", swoops);
            Set(anchor, "Swoops", swoops);
            loopObject.SetActive(true);
            Add<FlightSplineGroup>(group, ("Loops", new[] { loop }));
        }

        /// <summary>A swoop of one curve, inactive until its endpoints are set.</summary>
        private static FlightSplineSwoop Swoop(string name, Transform parent, params Vector3[] points)
        {
            GameObject swoop = Make(name, parent);
            swoop.SetActive(false);
            return Add<FlightSplineSwoop>(swoop, ("Points", points), ("Modes", new[] { BezierControlPointMode.Mirrored, BezierControlPointMode.Mirrored }));
        }

        /// <summary>A ptero: body collider on the dino layer, kinematic rigidbody, air AI input, physics, the enemy, its
        /// attack and a placeholder controller whose attack clip hurts the player.</summary>
        private static Enemy BuildPteroPrefab()
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "Ptero" }
                .AddState("Fly", 1.2f, true)
                .AddState("Swoop", 1f, true)
                .AddState("Attack", 1f).AddEvent("Attack", 0.3f, "ShowHurtPlayer")
                .AddState("HitReact", 0.6f)
                .AddTransition("Any", "Swoop", "Swoop")
                .AddTransition("Any", "Attack", "Attack")
                .AddExitTransition("Attack", "Fly", 1f, 0.2f)
                .AddTransition("Any", "HitReact", "HitReact")
                .AddExitTransition("HitReact", "Fly", 1f, 0.2f);

            GameObject ptero = Prefab("Ptero");
            ptero.layer = DinoLayer;
            Add<SphereCollider>(ptero).radius = 1f;
            AddKinematicBody(ptero);
            ptero.AddComponent<AirActorAIInput>();
            ptero.AddComponent<TensionPteroPhysics>();
            TensionPtero enemy = Add<TensionPtero>(ptero, ("EnemyType", WaveEnemyType.Ptero));
            Add<Animator>(ptero).runtimeAnimatorController = controller;
            Add<EnemyAttack>(ptero, ("MinDamagePerHit", 10), ("MaxDamagePerHit", 16), ("HurtAmount", EnemyAttack.HurtLevel.Severe), ("HapticID", HapticFeedbackID.JW_Hit));
            Add<SkinnedMeshRenderer>(Prefab("Mesh", ptero.transform)).sharedMaterial = new Material((Shader)null) { name = "PteroSkin" };
            return enemy;
        }

        /// <summary>
        /// The IRex: its root stands where the player does and turns to the angle it attacks from; its body is out in
        /// front, the attack game's marker between it and the player. Its placeholder controller has a state per IRex
        /// state, each entered by its "State" bool; the wake-up bursts the door, the pre-game opens the attack game,
        /// and the ends of the wake-up, the post-game bite and the hit react tell the IRex.
        /// </summary>
        private static Enemy BuildIrexPrefab()
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "IRex" }
                .AddState("Awake", 2f).AddEvent("Awake", 1f, "NotifyDoorExplode")
                .AddState("Hidden", 1f, true)
                .AddState("AttackPreGame", 1.5f).AddEvent("AttackPreGame", 1.4f, "NotifyBeginAttackGame")
                .AddState("AttackGame", 1f, true)
                .AddState("AttackPostGame", 1.2f)
                .AddState("HitReact", 1.5f);
            foreach (TensionIrexState s in System.Enum.GetValues(typeof(TensionIrexState)))
            {
                controller.AddTransition("Any", s.ToString(), "State" + s, true);
            }
            foreach (TensionIrexState s in new[] { TensionIrexState.Awake, TensionIrexState.AttackPostGame, TensionIrexState.HitReact })
            {
                TensionIrexMechanimStateFinished finished = ScriptableObject.CreateInstance<TensionIrexMechanimStateFinished>();
                Set(finished, "_StateObserved", s);
                Set(finished, "_Mode", System.Enum.Parse(typeof(TensionIrexMechanimStateFinished).GetNestedType("NotifyMode", System.Reflection.BindingFlags.NonPublic), "NotifyOnFinish"));
                controller.AddBehaviour(s.ToString(), finished);
            }

            GameObject game = Prefab("AttackGame");
            game.AddComponent<ChaseTrexAttackGame>();
            Vector3[] targets = { new Vector3(-0.5f, 0.3f, 0f), new Vector3(0.5f, 0.3f, 0f), new Vector3(0f, -0.35f, 0f) };
            foreach (Vector3 p in targets)
            {
                GameObject target = Prefab("AttackTarget", game.transform);
                target.transform.localPosition = p;
                target.layer = DinoLayer;
                Add<SphereCollider>(target).radius = 0.2f;
                target.AddComponent<ChaseTrexAttackTarget>();
            }

            GameObject irex = Prefab("IRex");
            Prefab("Body", irex.transform).transform.localPosition = new Vector3(0f, 0f, 9f);
            Prefab("AttackGameMarker", irex.transform).transform.localPosition = new Vector3(0f, 2f, 4.5f);
            AddKinematicBody(irex);
            Add<Animator>(irex).runtimeAnimatorController = controller;
            HierarchyMarker marker = new HierarchyMarker();
            Set(marker, "Path", "AttackGameMarker");
            TensionIrex rex = Add<TensionIrex>(irex, ("AttackGameMarker", marker), ("_AttackGameConfigurations", new List<GameObject> { game }),
                ("AttackGameDuration", 5f), ("AttackAngles", new[] { -45f, 0f, 45f }));
            EngineHost.Validate(rex);
            return rex;
        }

        private static readonly string[] PteroAnimations = { "Fly", "Swoop", "Attack", "HitReact" };

        /// <summary>What the player sees change with no text or sound: the baton's charges, each dino in the lanes (what it
        /// does, where, its animation), each ptero's flight and the IRex's state.</summary>
        private static void WatchTension(GameObject level, LaneManager lanes, TensionWaveManager waves)
        {
            WatchBatonCharges(level);
            HashSet<Enemy> watched = new HashSet<Enemy>();
            Watch(waves, "Enemies", () =>
            {
                foreach (Enemy enemy in Object.FindObjectsOfType<Enemy>())
                {
                    if (!watched.Add(enemy)) continue;
                    string name = enemy.name.Replace("(Clone)", "") + " " + watched.Count;
                    if (enemy is TensionGroundEnemy dino)
                    {
                        Watch(dino, name, () => dino.GetPhysics().GetCurrentStateType().ToString().Replace("Tension", "") + " in " + lanes.GetZoneAtPosition(dino.transform.position)
                            + ", lane " + dino.GetLaneNum() + " (" + DinoAnimations.FirstOrDefault(n => dino.animator.GetCurrentAnimatorStateInfo(0).IsName(n)) + ")");
                    }
                    else if (enemy is TensionPtero ptero)
                    {
                        Watch(ptero, name, () => ptero.GetPhysics().GetCurrentStateType().ToString().Replace("TensionAir", "")
                            + " (" + PteroAnimations.FirstOrDefault(n => ptero.animator.GetCurrentAnimatorStateInfo(0).IsName(n)) + ")");
                    }
                    else if (enemy is TensionIrex irex)
                    {
                        Watch(irex, name, () =>
                        {
                            string shown = System.Enum.GetNames(typeof(TensionIrexState)).First(n => irex.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(n));
                            return shown + ", health " + irex.GetHealth() + (shown == "Hidden" ? "" : ", from " + Mathf.RoundToInt(Mathf.Repeat(irex.transform.eulerAngles.y + 180f, 360f) - 180f) + " degrees");
                        });
                    }
                }
                return null;
            });
        }
    }
}
