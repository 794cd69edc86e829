// The example host's gyrosphere ride (JeepCruiseDesign): the sphere with its slot, seat, alerts and tutorial texts, the
// pusher, the ground, and three sequence triggers with their dinos; and a scene of its own for the powerup drone.
using System.Linq;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        public const string PowerupDroneScene = "PowerupDrone";

        private static readonly string[] SequenceDinoStates = { "Idle", "Sequence1", "Sequence2" };

        /// <summary>
        /// The player sits in the sphere at the start of a straight track. A raptor crosses the track at 20 m, a T-rex waits
        /// at 50 m where the sphere is locked on to watch it; the end of its charge succeeds the level. A dilophosaurus
        /// lurks off the track to the left and fails the level when the sphere strays to it. The level's scripts need Core
        /// from their first frame, so played on its own the scene first boots: it loads Core, then itself again.
        /// </summary>
        private static void BuildJeepCruiseDesign()
        {
            if (BootsCoreFirst(LevelProgression.kJeepCruiseDesign)) return;
            AddCoreLoader();

            GameStateGyrosphere state = Add<GameStateGyrosphere>(Make("GameStateGyrosphere"));
            state.type = GameStateType.Gyrosphere;
            state.menuPlaylist = AudioManager.MusicPlaylist.MusicPlaylist_Gyrosphere;

            GameObject ground = Make("Ground", null, new Vector3(0f, -0.5f, 60f));
            ground.layer = GroundLayer;
            ground.isStatic = true;
            Add<BoxCollider>(ground).size = new Vector3(60f, 1f, 160f);

            Gyrosphere sphere = BuildGyrosphere();
            Add<Gyropusher>(Make("Pusher", null, new Vector3(0f, 1.5f, -3f)), ("speed", 2.5f));

            SequenceDino raptor = BuildSequenceDino("Raptor", new Vector3(-12f, 0f, 26f), 90f, 3f, 2f, new Vector3(0f, 0f, 8f));
            SequenceTrigger crossing = BuildSequenceTrigger("RaptorCrossingTrigger", new Vector3(0f, 1.5f, 20f), new Vector3(24f, 4f, 2f), raptor, "SFX_Raptor_Roar");
            crossing.triggerEvent.AddPersistentCall(sphere, nameof(Gyrosphere.StartWarningAlert));

            SequenceDino trex = BuildSequenceDino("TRex", new Vector3(0f, 0f, 70f), 180f, 4f, 3f, new Vector3(0f, 0f, 3f));
            trex.anim.runtimeAnimatorController.AddEvent("Sequence2", 3f, "PlayEvent");
            GameStateRemote remote = trex.gameObject.AddComponent<GameStateRemote>();
            Add<AnimationTimelineEvent>(trex.gameObject, ("timelineEvents", Calls(remote, nameof(GameStateRemote.OnSucceedState))));
            SequenceTrigger viewpoint = BuildSequenceTrigger("TRexTrigger", new Vector3(0f, 1.5f, 45f), new Vector3(24f, 4f, 2f), trex, "TRex_Roar");
            GameObject arrive = Make("TRexViewpoint", null, new Vector3(0f, 1.5f, 52f));
            Set(viewpoint, "arrivePositionOverride", arrive.transform);
            viewpoint.continueToNextAtEnd = true;
            viewpoint.fadeOutMusic = true;
            viewpoint.triggerEvent.AddPersistentCall(sphere, nameof(Gyrosphere.StopWarningAlert));
            viewpoint.triggerEvent.AddPersistentCall(sphere, nameof(Gyrosphere.StartProximityAlert));

            SequenceDino dilo = BuildSequenceDino("Dilophosaurus", new Vector3(-20f, 0f, 10f), 90f, 2f, 2f, new Vector3(0f, 0f, 2f));
            SequenceTrigger lurk = BuildSequenceTrigger("DilophosaurusTrigger", new Vector3(-14f, 1.5f, 14f), new Vector3(4f, 4f, 24f), dilo, "SFX_Raptor_Roar");
            lurk.specificSequence = new[] { SequenceDino.Sequence.Sequence2 };
            lurk.triggerFailState = true;
            lurk.failStateTriggerDelay = 1.5f;

            WatchGyrosphere(sphere, new[] { raptor, trex, dilo });
        }

        /// <summary>The sphere: body on the ground, manual input without control until the baton slots in, the physics and
        /// its settings, the seat the camera rig rides, the slot low in front of the seat, the spinning alerts, and the
        /// tutorial texts before the player.</summary>
        private static Gyrosphere BuildGyrosphere()
        {
            GameObject go = Make("Gyrosphere", null, new Vector3(0f, 1.5f, 0f));
            go.tag = "Gyrosphere";
            Add<SphereCollider>(go).radius = 1.5f;
            Add<Rigidbody>(go).constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
            Add<PlayerManualInput>(go).FullControl = false;
            GyroSettings settings = new GyroSettings
            {
                GroundCheckOriginHeightOffset = 0f,
                GroundCheckDistance = 1.6f,
                GroundCheckRayLayer = 1 << GroundLayer,
                GroundCheckSphereLayer = 1 << GroundLayer,
                GroundCheckRadius = 1.6f,
                TurnSpeedDotCurve = AnimationCurve.Linear(0f, 0.3f, 1f, 1f)
            };
            Add<GyroPhysics>(go, ("Settings", settings));
            Add<VehicleFollowerInitializer>(Make("Seat", go.transform, new Vector3(0f, -1.1f, 0f)));

            GameObject engine = Make("EngineHum", go.transform);
            AudioSource hum = Add<AudioSource>(engine);
            hum.clip = AudioClip.Create("Gyro_EngineHum", 10f);
            hum.loop = true;

            TextMesh first = Add<TextMesh>(Make("TutorialText1", go.transform, new Vector3(0f, 0.2f, 2.5f)));
            first.text = "Look down at the slot and press up on the D-pad";
            TextMesh second = Add<TextMesh>(Make("TutorialText2", go.transform, new Vector3(0f, 0.2f, 2.5f)));
            second.text = "Tilt the baton left and right to steer";
            Add<MeshRenderer>(second.gameObject).sharedMaterial = new Material((Shader)null) { name = "TutorialText" };
            second.gameObject.SetActive(false);

            GameObject slot = Make("GyroSlot", go.transform, new Vector3(0f, -0.5f, 0.9f));
            GyroSlot gyroSlot = Add<GyroSlot>(slot, ("firstTutorialText", first.gameObject), ("secondTutorialText", second.gameObject),
                ("SlottedBatonHome", slot.transform));
            gyroSlot.OnSlotEvent.AddPersistentCall(hum, "Play");

            GameObject container = Make("AlertContainer", go.transform, new Vector3(0f, 1.2f, 1f));
            GameObject warning = Make("Warning", container.transform);
            GameObject proximity = Make("Proximity", container.transform);
            foreach (GameObject alert in new[] { warning, proximity })
            {
                Add<MeshRenderer>(alert).sharedMaterial = new Material((Shader)null) { name = alert.name + "Alert" };
                alert.SetActive(false);
            }
            return Add<Gyrosphere>(go, ("warning", warning.transform), ("proximity", proximity.transform), ("container", container.transform));
        }

        /// <summary>A dino hidden until its first sequence: its animator with the idle and two sequence clips, and the start
        /// position of each sequence.</summary>
        private static SequenceDino BuildSequenceDino(string name, Vector3 position, float yaw, float firstLength, float secondLength, Vector3 secondStartOffset)
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = name }
                .AddState("Idle", 2f, true)
                .AddState("Sequence1", firstLength)
                .AddState("Sequence2", secondLength)
                .AddTransition("Any", "Sequence1", "Sequence1")
                .AddTransition("Any", "Sequence2", "Sequence2");
            GameObject dino = Make(name, null, position);
            dino.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
            Animator anim = Add<Animator>(dino);
            anim.runtimeAnimatorController = controller;
            Transform[] starts =
            {
                Make(name + "Start1", null, position).transform,
                Make(name + "Start2", null, position + Quaternion.Euler(0f, yaw, 0f) * secondStartOffset).transform
            };
            return Add<SequenceDino>(dino, ("anim", anim), ("startHidden", true), ("sequenceStartPositions", starts));
        }

        /// <summary>A trigger box across the track that plays its dino's sequence and a sound at the dino.</summary>
        private static SequenceTrigger BuildSequenceTrigger(string name, Vector3 position, Vector3 size, SequenceDino dino, string sound)
        {
            GameObject go = Make(name, null, position);
            BoxCollider box = Add<BoxCollider>(go);
            box.isTrigger = true;
            box.size = size;
            SoundPlayer player = Add<SoundPlayer>(Make(name + "Sound", dino.transform), ("SoundGroup", sound));
            return Add<SequenceTrigger>(go, ("sequenceDino", new[] { dino }), ("specificSequence", new SequenceDino.Sequence[0]),
                ("TriggerSounds", new[] { player }), ("triggerEvent", new UnityEngine.Events.UnityEvent()));
        }

        /// <summary>What the player sees with no text or sound: the sphere's physics state, heading, speed and gravity, the
        /// tutorial texts, the alerts and their spin, and each dino's clip and place.</summary>
        private static void WatchGyrosphere(Gyrosphere sphere, SequenceDino[] dinos)
        {
            GyroPhysics physics = sphere.GetComponent<GyroPhysics>();
            Rigidbody body = sphere.GetComponent<Rigidbody>();
            Watch(sphere, "Gyrosphere", () => physics.GetCurrentStateType() + ", heading " + Format(Mathf.Round(Mathf.Repeat(sphere.transform.eulerAngles.y + 180f, 360f) - 180f))
                + ", speed " + body.velocity.magnitude.ToString("0.0") + ", gravity " + (body.useGravity ? "on" : "off"), 0.5f);
            GameObject first = sphere.transform.Find("TutorialText1").gameObject;
            Renderer second = sphere.transform.Find("TutorialText2").GetComponent<Renderer>();
            Watch(sphere, "Tutorial texts", () => (first.activeSelf ? "first shown" : "first hidden") + ", second "
                + (second.gameObject.activeSelf ? "at alpha " + Format(Mathf.Round(second.material.color.a * 4f) / 4f) : "hidden"));
            Transform container = sphere.transform.Find("AlertContainer");
            Watch(container, "Alerts", () => string.Join(", ", container.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).DefaultIfEmpty("none"))
                + (container.GetComponent<iTween>() != null ? ", spinning" : ""));
            foreach (SequenceDino dino in dinos)
            {
                Watch(dino, dino.name, () => dino.gameObject.activeInHierarchy
                    ? SequenceDinoStates.First(n => dino.anim.GetCurrentAnimatorStateInfo(0).IsName(n)) + " at " + dino.transform.position.ToString("F0") : "hidden");
            }
        }

        /// <summary>A drone hovering over the ground toward its follow point, its lean and powerup box, and the explosion it
        /// leaves, in a Tension state where a swing throws an orb at it, with Core booted first for the baton; the watch tells
        /// where it is and how many explosions went off.</summary>
        private static void BuildPowerupDrone()
        {
            if (BootsCoreFirst(PowerupDroneScene)) return;
            AddCoreLoader();
            Add<GameStateTension>(Make("GameStateTension")).type = GameStateType.Tension;

            GameObject ground = Make("Ground", null, new Vector3(0f, -0.5f, 0f));
            ground.layer = GroundLayer;
            ground.isStatic = true;
            Add<BoxCollider>(ground).size = new Vector3(40f, 1f, 40f);

            GameObject explosion = Prefab("DroneExplosion");
            ParticleSystem explosionSystem = Add<ParticleSystem>(explosion);
            GameObject follow = Make("FollowPoint", null, new Vector3(0f, 2f, 5f));
            GameObject drone = Make("PowerupDrone", null, new Vector3(3f, 3f, 8f));
            Add<Rigidbody>(drone).isKinematic = true;
            GameObject body = Make("Body", drone.transform);
            GameObject box = Make("PowerupBox", body.transform);
            BoxCollider trigger = Add<BoxCollider>(box);
            trigger.isTrigger = true;
            trigger.size = new Vector3(0.6f, 0.4f, 0.6f);
            Add<PowerupDrone>(drone, ("FollowPoint", follow.transform), ("Leaners", new[] { body.transform }),
                ("DieHitLayer", (LayerMask)(1 << GroundLayer)), ("ExplosionPrefab", explosionSystem),
                ("DieFallHeightCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, -0.2f), new Keyframe(1f, 1f))));

            Watch(drone, "Drone", () => drone.transform.position.ToString("F1"), 0.5f);
            Watch(ground, "Explosions", () => Object.FindObjectsOfType<ParticleSystem>().Length + (drone == null ? ", drone gone" : ""));
        }
    }
}
