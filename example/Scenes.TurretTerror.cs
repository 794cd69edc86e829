// The example host's Turret Terror level: the turret the baton slots into, the arena's lane manager with its markers,
// the wave manager with two waves of raptors and compys, their prefabs and placeholder animator controllers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The player stands by the turret at the middle of the arena; the dinos come in from the spawn points beyond
        /// the outer ring, two waves of them; the last wave's end succeeds the level. The level's scripts need Core from
        /// their first frame, so played on its own the scene first boots: it loads Core, then itself again.
        /// The debug scene "DebugKillZone" is the same arena with a kill zone across the dinos' way in.
        /// </summary>
        private static void BuildTurretTerror() => BuildTurretTerror(LevelProgression.kTurretTerror, false);

        private static void BuildTurretTerror(string sceneName, bool killZone)
        {
            // When BootsCoreFirst reports true, the method returns before adding anything, so none
            // of the level is built in that pass.
            if (BootsCoreFirst(sceneName)) return;
            AddCoreLoader();
            AddPlayerStart(Vector3.zero, 0f);

            // The game-state component sits on its own object, and that object is also handed to
            // WatchTurretTerror as the owner of the baton-charge watch.
            GameObject state = Make("GameStateTurretTerror");
            GameStateTurretTerror turretTerror = Add<GameStateTurretTerror>(state);
            turretTerror.type = GameStateType.TurretTerror;
            turretTerror.menuPlaylist = AudioManager.MusicPlaylist.MusicPlaylist_TurretTerror;

            BuildArenaGround();

            // BuildTurret must run before the prompt below, because the prompt's tracker reads
            // TurretController from the returned object, and BuildTurret is where that component
            // is added.
            GameObject turret = BuildTurret();
            BuildHealthMeters(turret);
            Add<TutorialManager>(Make("TutorialManager"));
            MakePrompt("Turret", "Turret", new Vector3(0f, 2.2f, 2f), "Point the baton at the turret and press up on the D-pad", true,
                Tracker<TurretActiveTracker>(("turret", turret.GetComponent<TurretController>())));

            GameObject lanes = Make("LaneManager");
            // The markers below are made children of this lane manager's object; the kill zone is
            // not, since it is made with no parent.
            WatchTurretTerror(turret, lanes.AddComponent<TurretTerrorLaneManager>(), state);
            // The hiding spots lie between the turret at z 1 and the spawn points at z 20 to 21,
            // at depths 5 to 13.
            Vector3[] hidingSpots = { new Vector3(-7f, 0f, 9f), new Vector3(7f, 0f, 9f), new Vector3(0f, 0f, 13f), new Vector3(-10f, 0f, 5f), new Vector3(10f, 0f, 5f) };
            foreach (Vector3 p in hidingSpots) Make("HidingSpot", lanes.transform, p).AddComponent<TurretTerrorHidingSpot>();
            // The die points, at z 22 to 25, lie farther out than every spawn point.
            Vector3[] diePoints = { new Vector3(-14f, 0f, 22f), new Vector3(14f, 0f, 22f), new Vector3(0f, 0f, 25f) };
            foreach (Vector3 p in diePoints) Make("DiePoint", lanes.transform, p).AddComponent<TurretTerrorDiePoint>();
            if (killZone)
            {
                // The box is 30 wide, 2 high and 1 deep around (0, 1, 12), so it spans x -15 to
                // 15, y 0 to 2 and z 11.5 to 12.5: a full-width wall that dinos coming from z 20
                // cross before they reach the hiding spots at z 9 and 5.
                BoxCollider zone = Add<BoxCollider>(Make("KillZone", null, new Vector3(0f, 1f, 12f)));
                zone.isTrigger = true;
                zone.size = new Vector3(30f, 2f, 1f);
                zone.gameObject.AddComponent<DestroyEnemyOnContact>();
            }
            Vector3[] jumpPoints = { new Vector3(4f, 1f, 8f), new Vector3(-4f, 1f, 7f) };
            foreach (Vector3 p in jumpPoints) Make("JumpPoint", lanes.transform, p).AddComponent<TurretTerrorJumpPoint>();

            // Both prefabs come from the same builder and differ in their component types, enemy
            // type and hurt level: Severe for the raptor, Mild for the compy.
            Enemy raptor = BuildGroundDinoPrefab<TurretTerrorRaptor, TurretTerrorRaptorPhysics>("Raptor", WaveEnemyType.Raptor, EnemyAttack.HurtLevel.Severe);
            // The waves hold two dinos, so a raptor calls out with one other in the arena, at the slider's top chance.
            Set(raptor, "CalloutChancePerSecond", 2f);
            Set(raptor, "MinDinosForCallout", 2);
            Enemy compy = BuildGroundDinoPrefab<TurretTerrorCompe, TurretTerrorCompePhysics>("Compy", WaveEnemyType.Compe, EnemyAttack.HurtLevel.Mild);

            // The cleared line is one object, shared by both waves as their end VO.
            PlayVO startVO = Add<PlayVO>(Make("WaveStartVO"), ("Lines", new[] { "VO_TurretTerror_Start" }));
            PlayVO clearedVO = Add<PlayVO>(Make("WaveClearedVO"), ("Lines", new[] { "VO_TurretTerror_WaveCleared" }));
            // Each tuple is an enemy type and its start courage, kept in order. The first wave has
            // the start line and courage 0 for both dinos; the last has no start line, the reverse
            // order and courage 1.
            TurretTerrorWaveData first = Wave(startVO, clearedVO, (WaveEnemyType.Raptor, 0), (WaveEnemyType.Compe, 0));
            TurretTerrorWaveData last = Wave(null, clearedVO, (WaveEnemyType.Compe, 1), (WaveEnemyType.Raptor, 1));
            // Only the last wave is set not to start another; its end event is hooked by method
            // name to the game state instead, and nameof keeps that name in step if the method is
            // renamed.
            last.AutoStartNextWave = false;
            last.EndEvent.WhimsyParams.Event.AddPersistentCall(turretTerror, nameof(GameStateTurretTerror.OnLastWaveFinished));

            GameObject waves = Make("WaveManager");
            Add<TurretTerrorWaveManager>(waves,
                ("RaptorPrefab", raptor), ("CompePrefab", compy),
                ("GroundStickLayer", (LayerMask)(1 << GroundLayer)),
                ("Waves", new[] { first, last }));
            // The spawn points become children of the wave manager's object, not of the lane
            // manager.
            AddSpawnPoints(waves.transform);
        }

        /// <summary>The player's health: a panel with its percentage before the eyes, and a bar on the turret.</summary>
        private static void BuildHealthMeters(GameObject turret)
        {
            GameObject hud = Make("HealthHUD", null, new Vector3(0f, 2.2f, 2.5f));
            hud.AddComponent<Canvas>();
            // The percentage text starts empty.
            Text percent = MakeText("PercentText", hud.transform, "");
            Image meter = Add<Image>(Make("Meter", hud.transform));
            // The meter image is 200 by 20 units inside the HUD canvas.
            meter.rectTransform.sizeDelta = new Vector2(200f, 20f);
            // The panel and the turret's bar use the same ShownHealthChangeRate of 25, so the two
            // displays move at one pace.
            Add<HealthPanel>(hud, ("PercentText", percent), ("MeterImage", meter), ("ShownHealthChangeRate", 25f));

            // The bar is a child of the turret, so it moves with it, set 0.9 up and 0.3 back from
            // the turret's origin.
            GameObject bar = Make("HealthBar", turret.transform, new Vector3(0f, 0.9f, -0.3f));
            Add<MeshRenderer>(Make("BarMesh", bar.transform)).sharedMaterial = new Material((Shader)null) { name = "HealthBar" };
            Add<HealthBar>(bar, ("FillType", FillType.Horizontal), ("ShownHealthChangeRate", 25f));
        }

        /// <summary>
        /// These must name every state of the fold controller built in BuildTurret: First throws
        /// InvalidOperationException when the current state matches none, so a state added there
        /// and not here breaks the watch.
        /// </summary>
        private static readonly string[] TurretStates = { "Folded", "Unfold", "Unfolded", "FoldDown" };
        /// <summary>
        /// These are the twelve states of the controller from BuildDinoPrefab, under the same rule:
        /// each new dino state must be added here too, or First throws for a dino in it.
        /// </summary>
        private static readonly string[] DinoAnimations =
            { "Movement", "Turn", "HitReact", "Pounce", "Callout", "DangerRoar", "CoverRoar", "SpookyIdle1", "SpookyIdle2", "Attack", "JumpPoint", "Die" };

        /// <summary>What the player sees change with no text or sound: the turret folding and its crosshair, the baton's
        /// charge pips, and each dino in the arena: what it does, in which ring, and its animation.</summary>
        private static void WatchTurretTerror(GameObject turret, TurretTerrorLaneManager lanes, GameObject level)
        {
            Animator fold = turret.GetComponent<Animator>();
            // Unity's FindObjectOfType skips inactive objects, so the crosshair, deactivated when
            // it is built, shows here only once something activates it.
            Watch(turret, "Turret", () => TurretStates.First(n => fold.GetCurrentAnimatorStateInfo(0).IsName(n))
                + (Object.FindObjectOfType<Crosshair>() != null ? ", crosshair shown" : ""));
            WatchBatonCharges(level);
            // The set is captured by the lambda below, so it outlives each call: every dino gets
            // one watch of its own, and because the set never shrinks, numbering runs on across
            // waves (the first two dinos are 1 and 2, the next wave's are 3 and 4).
            HashSet<TurretTerrorGroundEnemy> watched = new HashSet<TurretTerrorGroundEnemy>();
            Watch(lanes, "Dinos in the arena", () =>
            {
                foreach (TurretTerrorGroundEnemy dino in lanes.GetActiveDinos())
                {
                    // HashSet.Add returns false for a dino already present, so a dino seen before
                    // gets no second watch.
                    if (!watched.Add(dino)) continue;
                    // Count is read after the Add, so the first dino's label ends in 1. Unity adds
                    // "(Clone)" to an instantiated object's name, and it is stripped here.
                    Watch(dino, dino.name.Replace("(Clone)", "") + " " + watched.Count, () =>
                        dino.GetPhysics().GetCurrentStateType().ToString().Replace("TurretTerror", "") + " in " + lanes.GetZoneAtPosition(dino.transform.position)
                        + " (" + DinoAnimations.First(n => dino.animator.GetCurrentAnimatorStateInfo(0).IsName(n)) + ")");
                }
                // The list is fetched again here, so the count reflects the call at return time.
                return lanes.GetActiveDinos().Count.ToString();
            });
        }

        /// <summary>The baton's charge pips, and whether an orb is held.</summary>
        private static void WatchBatonCharges(GameObject level) => Watch(level, "Baton charges", () => JWGameController.GetActiveStunBaton().GetChargeCount()
            + (JWGameController.GetActiveStunBaton().HasActiveLightOrb() ? ", orb held" : ""));

        /// <summary>The ground dinos' spawn points, beyond the outer ring.</summary>
        private static void AddSpawnPoints(Transform parent)
        {
            // The spawns sit 0.5 above the ground's top face at y 0, between z 20 and 21.
            Vector3[] spawns = { new Vector3(-5f, 0.5f, 20f), new Vector3(5f, 0.5f, 20f), new Vector3(0f, 0.5f, 21f) };
            foreach (Vector3 p in spawns) Make("SpawnPoint", parent, p).AddComponent<SpawnPoint>();
        }

        /// <summary>
        /// Each tuple becomes one enemy entry, in the given order; with no tuples the wave has an
        /// empty enemy array. Every wave made here gets a spawn cooldown range of 1.5 to 2.5.
        /// </summary>
        private static TurretTerrorWaveData Wave(PlayVO startVO, PlayVO endVO, params (WaveEnemyType Type, int Courage)[] enemies)
        {
            TurretTerrorWaveEnemyData[] data = new TurretTerrorWaveEnemyData[enemies.Length];
            for (int i = 0; i < enemies.Length; i++)
            {
                data[i] = new TurretTerrorWaveEnemyData { EnemyType = enemies[i].Type, StartCourage = enemies[i].Courage };
            }
            TurretTerrorWaveData wave = new TurretTerrorWaveData { StartVO = startVO, EndVO = endVO };
            SetFields(wave, ("WaveEnemies", data), ("SpawnCooldownTimeRange", new FloatRange(1.5f, 2.5f)));
            return wave;
        }

        /// <summary>The turret: yaw and pitch pivots, the ball-and-stick heading, the baton's home, the crosshair and its
        /// hit follower, the HUD material, the fold animator and the dart hit effect.</summary>
        private static GameObject BuildTurret()
        {
            // The parameter "Unfold" takes Folded into Unfold, which moves on to Unfolded by an
            // exit transition; "FoldDown" takes Unfolded into FoldDown, which returns to Folded.
            // These four names must match TurretStates.
            RuntimeAnimatorController fold = new RuntimeAnimatorController { name = "Turret" }
                .AddState("Folded", 1f, true)
                .AddState("Unfold", 1f)
                .AddState("Unfolded", 1f, true)
                .AddState("FoldDown", 1f)
                .AddTransition("Folded", "Unfold", "Unfold")
                .AddExitTransition("Unfold", "Unfolded")
                .AddTransition("Unfolded", "FoldDown", "FoldDown")
                .AddExitTransition("FoldDown", "Folded");

            GameObject turret = Make("Turret", null, new Vector3(0f, 0f, 1f));
            Animator anim = Add<Animator>(turret);
            anim.runtimeAnimatorController = fold;
            // The vertical pivot is a child of the horizontal one, so pitch is applied after yaw;
            // the baton home is a child of the vertical pivot and follows both. The heading ball
            // hangs from the turret itself, at the pivots' height, and so does not follow them.
            GameObject horizontal = Make("HorizontalPivot", turret.transform, new Vector3(0f, 1.2f, 0f));
            GameObject vertical = Make("VerticalPivot", horizontal.transform, new Vector3(0f, 0.1f, 0f));
            GameObject batonHome = Make("BatonHome", vertical.transform, new Vector3(0f, 0.05f, 0f));
            GameObject headingBall = Make("HeadingBall", turret.transform, new Vector3(0f, 1.2f, 0f));
            GameObject headingStick = Make("HeadingStick", headingBall.transform, new Vector3(0f, 1f, 0f));
            GameObject outline = Make("HoverOutline", turret.transform, new Vector3(0f, 1.2f, 0f));
            MeshRenderer outlineRenderer = Add<MeshRenderer>(outline);
            outlineRenderer.sharedMaterial = new Material((Shader)null) { name = "TurretOutline" };

            // The hit follower and the crosshair sit at the scene root, outside the turret's
            // hierarchy.
            GameObject hitFollower = Make("HitFollower");
            GameObject crosshair = Make("Crosshair");
            Crosshair cross = Add<Crosshair>(crosshair, ("HitFollower", hitFollower.transform));
            // The crosshair starts inactive, which is why the turret watch reports it only once it
            // is turned on.
            crosshair.SetActive(false);

            GameObject dartHit = Prefab("DartHitEffect");
            Add<ParticleSystem>(dartHit);

            Add<TurretController>(turret,
                ("turretRotationHorizontal", horizontal.transform),
                ("turretRotationVertical", vertical.transform),
                ("hitFollower", hitFollower.transform),
                ("turretHeading", headingStick.transform),
                ("turretHeadingRotation", headingBall.transform),
                ("anim", anim),
                ("AimRaycastingMask", (LayerMask)((1 << GroundLayer) | (1 << DinoLayer))),
                ("FireRaycastMask", (LayerMask)(1 << DinoLayer)),
                ("DartHitEffectPrefab", dartHit),
                ("rotationSpeed", 4f),
                ("MyCrosshair", cross),
                ("SlottedBatonHome", batonHome.transform),
                ("HoverOutlineRend", outlineRenderer),
                ("HUDMaterial", new Material((Shader)null) { name = "TurretHUD" }));
            return turret;
        }

        /// <summary>The arena's flat ground, on which the dinos walk.</summary>
        internal static void BuildArenaGround()
        {
            GameObject ground = Make("Ground");
            // The ground layer here is the one read by the turret's aim mask, the wave manager's
            // ground-stick mask and each dino's ground checks.
            ground.layer = GroundLayer;
            ground.isStatic = true;
            BoxCollider groundBox = Add<BoxCollider>(ground);
            // A box 80 by 1 by 80 centred at y -0.5 has its top face at y 0 and spans x and z from
            // -40 to 40, covering every marker placed in this level.
            groundBox.size = new Vector3(80f, 1f, 80f);
            groundBox.center = new Vector3(0f, -0.5f, 0f);
        }

        /// <summary>A raptor or compy: body collider on the dino layer, rigidbody, navmesh agent, AI input, physics,
        /// the enemy, its attack, a placeholder controller and a skinned mesh to fade.</summary>
        private static Enemy BuildGroundDinoPrefab<TEnemy, TPhysics>(string name, WaveEnemyType type, EnemyAttack.HurtLevel hurt)
            where TEnemy : TurretTerrorGroundEnemy where TPhysics : TurretTerrorGroundEnemyPhysics
        {
            // Each ground dino gets its own looping growl prefab, named after the dino, passed
            // through as the LoopGrowlPrefab field.
            GameObject growl = Prefab(name + "Growl");
            AudioSource growlSource = Add<AudioSource>(growl);
            growlSource.loop = true;
            return BuildDinoPrefab<TEnemy, TPhysics>(name, type, hurt, ("LoopGrowlPrefab", growlSource));
        }

        /// <summary>A ground dino of any mode, its enemy component given its type and these fields.</summary>
        internal static Enemy BuildDinoPrefab<TEnemy, TPhysics>(string name, WaveEnemyType type, EnemyAttack.HurtLevel hurt, params (string Field, object Value)[] enemyFields)
            where TEnemy : Enemy where TPhysics : EntityPhysics
        {
            // Every type other than Raptor gets the compy roar.
            string roar = type == WaveEnemyType.Raptor ? "SFX_Raptor_Roar" : "SFX_Compe_Roar";
            // Each animation event is timed just before its state's end (0.55 of 0.6, 1.15 of
            // 1.2). The pounce root-motion speeds are distances over the 1.2-second clip: 3 / 1.2
            // = 2.5 and 7 / 1.2 ≈ 5.83 per second, about 3 and 7 units over the clip, with
            // "PounceDistance" between them.
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = name }
                .AddState("Movement", 1f, true)
                .AddState("Turn", 0.6f).AddEvent("Turn", 0.55f, "OnFinishedTurn")
                .AddState("HitReact", 0.5f)
                .AddState("Pounce", 1.2f).AddEvent("Pounce", 1.15f, "OnAnimationStateFinished")
                .AddRootMotion("Pounce", new Vector3(0f, 0f, 3f / 1.2f), "PounceDistance", new Vector3(0f, 0f, 7f / 1.2f))
                .AddState("Callout", 2f).AddEvent("Callout", 0.4f, "PlayCalloutSound")
                .AddState("DangerRoar", 1.5f).AddEvent("DangerRoar", 0.3f, "PlayDinoSound", (int)type, roar)
                .AddState("CoverRoar", 1.2f).AddEvent("CoverRoar", 0.3f, "PlayDinoSound", (int)type, roar)
                .AddState("SpookyIdle1", 2f)
                .AddState("SpookyIdle2", 2.5f)
                .AddState("Attack", 1.2f, true).AddEvent("Attack", 0.6f, "ShowHurtPlayer")
                .AddState("JumpPoint", 0.95f)
                .AddState("Die", 1f)
                .AddTransition("Any", "Turn", "Turn")
                .AddExitTransition("Turn", "Movement")
                .AddTransition("Any", "HitReact", "HitReact")
                .AddExitTransition("HitReact", "Movement", 1f, 0.1f)
                .AddTransition("Movement", "Pounce", "Pounce")
                .AddTransition("Pounce", "Movement", "Movement")
                .AddExitTransition("Pounce", "Movement")
                .AddTransition("Any", "Callout", "Callout")
                .AddExitTransition("Callout", "Movement", 1f, 0.2f)
                .AddTransition("Movement", "DangerRoar", "DangerRoar")
                .AddExitTransition("DangerRoar", "Movement", 1f, 0.25f)
                .AddTransition("Movement", "CoverRoar", "CoverRoar")
                .AddExitTransition("CoverRoar", "Movement", 1f, 0.25f)
                .AddTransition("SpookyIdle1", "Movement", "Movement", true, 0.25f)
                .AddExitTransition("SpookyIdle1", "Movement", 1f, 0.25f)
                .AddTransition("SpookyIdle2", "Movement", "Movement", true, 0.25f)
                .AddExitTransition("SpookyIdle2", "Movement", 1f, 0.25f)
                .AddTransition("Movement", "Attack", "StartAttack")
                .AddTransition("Attack", "Movement", "Attacking", false)
                .AddTransition("Any", "JumpPoint", "JumpPoint")
                .AddExitTransition("JumpPoint", "Movement")
                .AddTransition("Any", "Die", "Die");

            GameObject dino = Prefab(name);
            // The dino layer is the only bit in the turret's fire mask, so darts hit only this
            // layer.
            dino.layer = DinoLayer;
            CapsuleCollider body = Add<CapsuleCollider>(dino);
            // Centre 0.8 and height 1.6 make the capsule run from y 0 to 1.6, with its bottom at
            // the object's origin.
            body.center = new Vector3(0f, 0.8f, 0f);
            body.height = 1.6f;
            Rigidbody rigidbody = Add<Rigidbody>(dino);
            // Freezing rotation and Y position stops physics from tipping the dino over or moving
            // it up and down.
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
            NavMeshAgent agent = Add<NavMeshAgent>(dino);
            // The agent is added disabled.
            agent.enabled = false;
            dino.AddComponent<ActorAIInput>();
            EntitySettings settings = new EntitySettings
            {
                GroundCheckRayLayer = 1 << GroundLayer,
                GroundCheckSphereLayer = 1 << GroundLayer
            };
            Add<TPhysics>(dino, ("EntityPhysicsSettings", settings));
            // EnemyType is set after the given fields are applied, so a type passed in enemyFields
            // would be replaced by the type argument.
            Set(Add<TEnemy>(dino, enemyFields), "EnemyType", type);
            Add<Animator>(dino).runtimeAnimatorController = controller;
            // Each hit does 8 to 13 damage, with the hurt level passed in for this dino type.
            Add<EnemyAttack>(dino, ("MinDamagePerHit", 8), ("MaxDamagePerHit", 13), ("HurtAmount", hurt), ("HapticID", HapticFeedbackID.JW_Hit));
            Add<SkinnedMeshRenderer>(Prefab("Mesh", dino.transform)).sharedMaterial = new Material((Shader)null) { name = name + "Skin" };
            // The TEnemy component on the prefab root is returned.
            return dino.GetComponent<TEnemy>();
        }
    }
}
