// The example host's story levels whose content the code leaves open: the lab's baton tutorial (LabDesign), the
// security panels and turret (ActivateSecurity and its parts) and the helicopter's lift-off (Lift_Off).
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The security level's later parts. The code saves no completion in "ActivateSecurity" and
        /// "ActivateSecurity2" and files every scene named with "ActivateSecurity" under that level, so a third part
        /// completes it.
        /// </summary>
        public const string ActivateSecurity2 = "ActivateSecurity2";
        public const string ActivateSecurity3 = "ActivateSecurity3";

        /// <summary>Seconds the security level's countdown gives the player to reach the panel.</summary>
        public const float SecurityCountdown = 20f;

        /// <summary>Seconds the helicopter takes to lift off.</summary>
        public const float LiftOffLength = 12f;

        private static void RegisterStory()
        {
            EngineHost.RegisterScene(LevelProgression.kLabDesign, BuildLabDesign);
            EngineHost.RegisterScene(LevelProgression.kActivateSecurity, () => BuildActivateSecurity(new Vector3(3f, 1.6f, 3f), ActivateSecurity2));
            EngineHost.RegisterScene(ActivateSecurity2, () => BuildActivateSecurity(new Vector3(-3f, 1.6f, 3f), ActivateSecurity3));
            EngineHost.RegisterScene(ActivateSecurity3, BuildSecurityTurret);
            EngineHost.RegisterScene(LevelProgression.kLift_Off, BuildLiftOff);
        }

        /// <summary>
        /// The lab teaches the baton, one prompt after the other: pull the trigger, flick the baton, look at the signal
        /// light, throw every orb, mash A to recharge. The last prompt's end succeeds the level.
        /// </summary>
        private static void BuildLabDesign()
        {
            AddCoreLoader();
            AddPlayerStart(new Vector3(5f, 0f, 5f), 90f);
            TutorialLog.TutorialLogsOn = true;
            GameStateTension state = Add<GameStateTension>(Make("GameStateTension"));
            state.type = GameStateType.Tension;
            state.menuPlaylist = AudioManager.MusicPlaylist.MusicPlaylist_TheLab;
            GameStateRemote remote = Add<GameStateRemote>(Make("GameStateRemote"));

            TutorialManager manager = Add<TutorialManager>(Make("TutorialManager"));
            string[] chain = { "Trigger", "Waggle", "LookAt", "Deplete", "Recharge" };
            for (int i = 0; i + 1 < chain.Length; i++)
            {
                manager.TutorialTriggers.Add(new GlobalTutorialTrigger { EndingTutorialName = chain[i], StartingTutorialName = chain[i + 1] });
            }

            GameObject signalLight = Make("SignalLight", null, new Vector3(5f, 1.6f, 10f));
            signalLight.AddComponent<Light>();
            Vector3 promptAt = new Vector3(7f, 1.6f, 5f);
            MakePrompt("Trigger", "Trigger", promptAt, "Pull the trigger", true, Tracker<ButtonPressTracker>(("MonitorTriggerButton", true)));
            MakePrompt("Waggle", "Waggle", promptAt, "Flick the baton", false, Tracker<WaggleTracker>(("TrackedDirection", InputEvents.EWaggleDirection.EWD_Any)));
            MakePrompt("LookAt", "LookAt", promptAt, "Look at the signal light", false,
                Tracker<LookAtTracker>(("ObjectToTrack", signalLight), ("MaxViewingAngle", 15f)));
            MakePrompt("Deplete", "Deplete", promptAt, "Swing and release to throw every orb", false, Tracker<StunBatonDepletedTracker>());
            TutorialPrompt recharge = MakePrompt("Recharge", "Recharge", promptAt, "Mash A to recharge the baton", false,
                Tracker<StunBatonRechargedTracker>(("RechargedTo", 4)));
            recharge.TutorialEndWhimsy[0].Event.AddPersistentCall(remote, nameof(GameStateRemote.OnSucceedState));
        }

        /// <summary>
        /// A security part: the alarm counts down while the player looks at the panel and presses A. Both prompts are
        /// one tutorial that finishes once, so whichever ends first stops the other: the panel goes on to the next part,
        /// the countdown fails the level, whose die events sound the alarm.
        /// </summary>
        private static void BuildActivateSecurity(Vector3 panelAt, string nextPart)
        {
            AddCoreLoader();
            AddPlayerStart(Vector3.zero, 0f);
            TutorialLog.TutorialLogsOn = true;
            GameStateTension state = Add<GameStateTension>(Make("GameStateTension"));
            state.type = GameStateType.Tension;
            state.menuPlaylist = AudioManager.MusicPlaylist.MusicPlaylist_ActivateSecurity;
            GameStateRemote remote = Add<GameStateRemote>(Make("GameStateRemote"));
            Add<TutorialManager>(Make("TutorialManager"));

            AudioSource alarm = Add<AudioSource>(Make("Alarm"));
            alarm.clip = AudioClip.Create("SecurityAlarm", 3f);
            GameObject breach = MakeText("BreachText", null, "Security breach").gameObject;
            breach.SetActive(false);
            state.DieEvents = Calls(alarm, "Play");
            state.DieEvents.AddPersistentCall(breach, "SetActive", true);

            GameObject panel = Make("SecurityPanel", null, panelAt);
            GameObject online = MakeText("OnlineText", panel.transform, "Security online").gameObject;
            online.SetActive(false);
            TutorialPrompt panelPrompt = MakePrompt("Panel", "Security", panelAt, "Look at the panel and press A", true,
                Tracker<LookAtTracker>(("ObjectToTrack", panel), ("MaxViewingAngle", 20f)), Tracker<ButtonPressTracker>(("MonitorAButton", true)));
            TutorialPrompt countdown = MakePrompt("Countdown", "Security", new Vector3(0f, 2.2f, 3f), "Alarm: " + SecurityCountdown + " seconds to reach the panel", true,
                Tracker<TimerTracker>(("WaitTime", SecurityCountdown)));
            WhimsyParameters panelEnd = panelPrompt.TutorialEndWhimsy[0];
            panelEnd.HideObjects = new[] { panelEnd.HideObjects[0], countdown.TutorialStartWhimsy[0].ShowObjects[0] };
            countdown.TutorialEndWhimsy[0].Event.AddPersistentCall(remote, nameof(GameStateRemote.OnFailState));
            GameObject toNextPart = Make("ToNextPart");
            Set(Add<NextScene>(toNextPart), "nextSceneName", nextPart);
            toNextPart.SetActive(false);
            panelEnd.ShowObjects = new[] { online, toNextPart };
        }

        /// <summary>
        /// The last security part: the player slots the baton into the security turret and shoots the alarm's target;
        /// its hit puts the target away and succeeds the level. The turret joins the baton's slots as it starts, which
        /// needs Core, so played on its own the scene first boots: it loads Core, then itself again.
        /// </summary>
        private static void BuildSecurityTurret()
        {
            if (BootsCoreFirst(ActivateSecurity3)) return;
            AddCoreLoader();
            AddPlayerStart(Vector3.zero, 0f);
            GameStateTension state = Add<GameStateTension>(Make("GameStateTension"));
            state.type = GameStateType.Tension;
            state.menuPlaylist = AudioManager.MusicPlaylist.MusicPlaylist_ActivateSecurity;
            GameStateRemote remote = Add<GameStateRemote>(Make("GameStateRemote"));

            GameObject ground = Make("Ground");
            ground.layer = GroundLayer;
            BoxCollider groundBox = Add<BoxCollider>(ground);
            groundBox.size = new Vector3(40f, 1f, 40f);
            groundBox.center = new Vector3(0f, -0.5f, 0f);
            BuildTurret();
            GameObject sign = MakeText("TurretText", null, "Slot the baton into the turret and shoot the alarm").gameObject;

            GameObject target = Make("AlarmTarget", null, new Vector3(0f, 1.3f, 12f));
            target.layer = DinoLayer;
            Add<BoxCollider>(target).size = Vector3.one;
            GameObject online = MakeText("OnlineText", null, "Security online").gameObject;
            online.SetActive(false);
            Whimsy whimsy = Add<Whimsy>(target);
            whimsy.OnTrigger.ShowObjects = new[] { online };
            whimsy.OnTrigger.HideObjects = new[] { sign, target };
            whimsy.OnTrigger.Event.AddPersistentCall(remote, nameof(GameStateRemote.OnSucceedState));
            target.AddComponent<ProjectileHitWhimsy>();
        }

        /// <summary>The helicopter lifts off with the player on board, the baton put away; the end of its flight succeeds the last level.</summary>
        private static void BuildLiftOff()
        {
            AddCoreLoader();
            AddPlayerStart(new Vector3(0f, 0.8f, 0f), 0f);
            GameStateLiftoff state = Add<GameStateLiftoff>(Make("GameStateLiftoff"));
            state.type = GameStateType.Liftoff;
            state.menuPlaylist = AudioManager.MusicPlaylist.MusicPlaylist_Liftoff;
            GameObject helicopter = Make("Helicopter");
            GameStateRemote remote = helicopter.AddComponent<GameStateRemote>();
            Add<AnimationTimelineEvent>(helicopter, ("timelineEvents", Calls(remote, nameof(GameStateRemote.OnSucceedState))));
            Add<Animator>(helicopter).runtimeAnimatorController = new RuntimeAnimatorController { name = "Helicopter" }
                .AddState("LiftOff", LiftOffLength)
                .AddEvent("LiftOff", LiftOffLength, nameof(AnimationTimelineEvent.PlayEvent));
        }

        /// <summary>
        /// A tutorial prompt with its text, which the start whimsy shows and the end whimsy hides, and its trackers:
        /// assets the prompt holds, as Unity loads them.
        /// </summary>
        private static TutorialPrompt MakePrompt(string name, string tutorialName, Vector3 position, string text, bool autoStart, params GameEventTracker[] trackers)
        {
            GameObject go = Make(name + "Prompt", null, position);
            GameObject shown = MakeText(name + "Text", go.transform, text).gameObject;
            shown.SetActive(false);
            TutorialPrompt prompt = Add<TutorialPrompt>(go);
            prompt.GlobalTutorialName = tutorialName;
            prompt.AutoStartTutorial = autoStart;
            prompt.TutorialTriggerEvents.AddRange(trackers);
            prompt.TutorialStartWhimsy.Add(new WhimsyParameters { ShowObjects = new[] { shown } });
            prompt.TutorialEndWhimsy.Add(new WhimsyParameters { HideObjects = new[] { shown } });
            return prompt;
        }

        private static T Tracker<T>(params (string Field, object Value)[] fields) where T : GameEventTracker
        {
            T tracker = ScriptableObject.CreateInstance<T>();
            tracker.name = typeof(T).Name;
            SetFields(tracker, fields);
            return tracker;
        }
    }
}
