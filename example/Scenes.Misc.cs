// The example host's scenes for the debug and tool scripts: each script beside what it acts on, and what it changes
// that the log would not show otherwise (a light, a mesh, an animator state, a far clip) printed as "watch" lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BriveLor;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        public const string DebugConsole = "DebugConsole";
        public const string DebugLook = "DebugLook";
        public const string DebugDinos = "DebugDinos";
        public const string DebugTools = "DebugTools";

        private static void RegisterMisc()
        {
            EngineHost.RegisterScene(DebugConsole, BuildDebugConsole);
            EngineHost.RegisterScene(DebugLook, BuildDebugLook);
            EngineHost.RegisterScene(DebugDinos, BuildDebugDinos);
            EngineHost.RegisterScene(DebugTools, BuildDebugTools);
        }

        /// <summary>Prints a value each time it changes, looked at no more often than every interval seconds, while its owner lives.</summary>
        private static void Watch(UnityEngine.Object owner, string label, Func<string> read, float interval = 0f)
        {
            string last = null;
            float next = 0f;
            Action look = null;
            look = () =>
            {
                if (owner == null)
                {
                    EngineHost.FrameEnded -= look;
                    return;
                }
                if (Time.time < next) return;
                string now = read();
                if (now == null || now == last) return;
                last = now;
                next = Time.time + interval;
                EngineHost.Report("watch", label + ": " + now);
            };
            EngineHost.FrameEnded += look;
        }

        private static string Format(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

        /// <summary>A debug console in front of the player: its text and the TextMesh child it shows it in.</summary>
        private static ConsoleText MakeConsole(Vector3 position)
        {
            GameObject console = Make("Console", null, position);
            Add<TextMesh>(Make("ConsoleText", console.transform));
            return Add<ConsoleText>(console, ("DefaultText", "Debug console"), ("MWidth", 7), ("ScrollTime", 1f));
        }

        /// <summary>With Core: the console that GameController's debug output clears, and the eye cameras' far clip.</summary>
        private static void BuildDebugConsole()
        {
            AddCoreLoader();
            ConsoleText console = MakeConsole(new Vector3(0f, 1.6f, 2f));
            Watch(console, "eye cameras' far clip", () =>
            {
                ALPSController alps = UnityEngine.Object.FindObjectOfType<ALPSController>();
                if (alps == null) return null;
                return Format(alps.cameraLeft.GetComponent<Camera>().farClipPlane) + ", " + Format(alps.cameraRight.GetComponent<Camera>().farClipPlane);
            });
        }

        /// <summary>
        /// Without Core: a console that scrolls its text; a lightsaber that drives its pitch up and the crosshair where
        /// its ray meets a wall; a viewer that the mouse turns, with a compass that turns back; a blinking lamp.
        /// </summary>
        private static void BuildDebugLook()
        {
            MakeConsole(new Vector3(0f, 2.5f, 3f));

            GameObject lightsaber = Make("Lightsaber", null, new Vector3(0f, 1f, 0f));
            lightsaber.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            lightsaber.AddComponent<BasicDrive>();
            Add<BoxCollider>(Make("Wall", null, new Vector3(0f, 2f, 10f))).size = new Vector3(20f, 10f, 0.2f);
            GameObject crosshair = Make("Crosshair");
            crosshair.AddComponent<LineRenderer>();
            crosshair.AddComponent<CrossHairController>();
            crosshair.AddComponent<LogPosition>();

            GameObject viewer = Make("Viewer", null, new Vector3(5f, 1.6f, 0f));
            viewer.AddComponent<BasicMouseLook>();
            Make("LookTarget", viewer.transform, new Vector3(0f, 0f, 1f)).AddComponent<LogPosition>();
            GameObject compass = Make("Compass", viewer.transform);
            Add<ApplyInverseYRotation>(compass, ("rotationToInverseTx", viewer.transform));
            Make("North", compass.transform, new Vector3(0f, 0f, 1f)).AddComponent<LogPosition>();

            Light lamp = Add<Light>(Make("Lamp", null, new Vector3(0f, 4f, 0f)));
            lamp.gameObject.AddComponent<LightBlink>();
            Watch(lamp, "Lamp intensity", () => Format(lamp.intensity), 0.5f);
        }

        /// <summary>
        /// Without Core: a raptor that gets up, then turns and moves on the number keys, with its random mesh set;
        /// a conveyor whose animation lights its button; two guys, one falling into the other; a throw to aim.
        /// </summary>
        private static void BuildDebugDinos()
        {
            string[] raptorStates = { "KnockedDown", "Idle", "Movement", "Turn" };
            RuntimeAnimatorController raptorController = new RuntimeAnimatorController { name = "Raptor" }
                .AddState("KnockedDown", 2f).AddBehaviour("KnockedDown", ScriptableObject.CreateInstance<KnockdownAndGetBackUp>())
                .AddState("Idle", 1f, true)
                .AddState("Movement", 1.5f)
                .AddState("Turn", 1f)
                .AddExitTransition("KnockedDown", "Idle")
                .AddTransition("Any", "Movement", "Movement")
                .AddTransition("Any", "Turn", "Turn")
                .AddExitTransition("Movement", "Idle")
                .AddExitTransition("Turn", "Idle")
                .AddRootTurn("Turn", 90f, "TurnRightness");
            GameObject raptor = Make("Raptor", null, new Vector3(0f, 0f, 6f));
            Animator animator = Add<Animator>(raptor);
            animator.runtimeAnimatorController = raptorController;
            raptor.AddComponent<RaptorAnimTest>();
            Watch(animator, "Raptor", () =>
            {
                AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
                return raptorStates.First(s => info.IsName(s)) + ", TurnRightness " + Format(animator.GetFloat("TurnRightness"))
                    + ", heading " + Format(Mathf.Round(raptor.transform.eulerAngles.y / 15f) * 15f);
            });

            SkinnedMeshRenderer[] lods = { Add<SkinnedMeshRenderer>(Make("LOD0", raptor.transform)), Add<SkinnedMeshRenderer>(Make("LOD1", raptor.transform)) };
            LODMeshGroup[] variants = new[] { "Green", "Brown", "Striped" }
                .Select(skin => new LODMeshGroup { LODMeshes = new[] { new Mesh { name = "Raptor_" + skin + "_LOD0" }, new Mesh { name = "Raptor_" + skin + "_LOD1" } } })
                .ToArray();
            Add<EnemyMeshAssigner>(Make("MeshAssigner", raptor.transform), ("Renderers", lods), ("MeshVariants", variants));
            Watch(raptor, "Raptor meshes", () => string.Join(", ", lods.Select(r => r.sharedMesh == null ? "none" : r.sharedMesh.name)));

            GameObject conveyor = Make("Conveyor", null, new Vector3(3f, 0f, 4f));
            Add<Animator>(conveyor).runtimeAnimatorController = new RuntimeAnimatorController { name = "Conveyor" }
                .AddState("Run", 4f, true).AddEvent("Run", 2f, "PlayEvent");
            AudioSource buttonLight = Add<AudioSource>(Make("ConveyorButton", conveyor.transform, new Vector3(0.5f, 1f, 0f)));
            buttonLight.clip = AudioClip.Create("ConveyorButtonLight", 0.5f);
            Add<AnimationTimelineEvent>(conveyor, ("timelineEvents", Calls(buttonLight, "Play")));

            GameObject bigGuy = Make("BigGuy", null, new Vector3(-3f, 0f, 4f));
            BoxCollider bigBox = Add<BoxCollider>(bigGuy);
            bigBox.isTrigger = true;
            bigGuy.AddComponent<Guy>();
            bigBox.size = new Vector3(2f, 2f, 2f);
            GameObject smallGuy = Make("SmallGuy", null, new Vector3(-3f, 3f, 4f));
            Add<BoxCollider>(smallGuy).size = new Vector3(0.5f, 0.5f, 0.5f);
            Add<Rigidbody>(smallGuy);
            smallGuy.AddComponent<Guy>();

            Make("Thrower", null, new Vector3(0f, 1.5f, 0f)).AddComponent<TestThrow>();
        }

        /// <summary>
        /// The editor tools, as the build's tools call them when this scene opens: the nested parts of a jeep, and the
        /// build's scene list rebuilt after the inspector changed it, asked for localized scene names.
        /// </summary>
        private static void BuildDebugTools()
        {
            GameObject jeep = Make("Jeep");
            GameObject body = Make("Body", jeep.transform);
            BoxCollider bodyCollider = Add<BoxCollider>(body);
            GameObject bed = Make("Bed", body.transform, new Vector3(0f, 0.8f, -1.5f));
            Add<BoxCollider>(bed);
            bed.AddComponent<JeepBedCollision>();
            GameObject wheels = Make("Wheels", jeep.transform);
            Add<SphereCollider>(Make("FrontWheel", wheels.transform, new Vector3(0f, 0.4f, 1.4f)));
            Add<SphereCollider>(Make("RearWheel", wheels.transform, new Vector3(0f, 0.4f, -1.4f)));
            EngineHost.Report("watch", "Jeep's nested children: " + string.Join(", ", SceneTools.GetAllNestedChildrenInTransform(jeep.transform).Select(t => t.name)));
            EngineHost.Report("watch", "Jeep's nested box colliders: " + string.Join(", ",
                SceneTools.GetAllNestedComponentsInTransform(jeep.transform, bodyCollider).Select(c => c.name + " " + c.GetType().Name)));

            BuildSceneList sceneList = ScriptableObject.CreateInstance<BuildSceneList>();
            sceneList.name = "BuildSceneList";
            sceneList.ScenesToBuild = new List<UnityEngine.Object> { new UnityEngine.Object { name = JWGameController.MainMenuScene }, null, new UnityEngine.Object { name = LevelProgression.kTRexEncounter } };
            sceneList.LocalizedScenesToBuild = new List<UnityEngine.Object> { new UnityEngine.Object { name = LevelProgression.kTRexEncounter + "_de" } };
            sceneList.SceneNames = new List<string>();
            sceneList.LocalizedSceneNames = new List<string>();
            EngineHost.Validate(sceneList);
            EngineHost.Report("watch", "scene names: " + string.Join(", ", sceneList.SceneNames) + "; localized: " + string.Join(", ", sceneList.LocalizedSceneNames));
            foreach (SystemLanguage language in new[] { SystemLanguage.German, SystemLanguage.French, SystemLanguage.English })
            {
                EngineHost.Report("watch", language + " " + LevelProgression.kTRexEncounter + ": " + sceneList.GetLocalizedSceneName(LevelProgression.kTRexEncounter, language));
            }
        }
    }
}
