// The example host's Stillness level ("TRexEncounter"): the level state, the T-Rex and the truck with their
// placeholder animator controllers, whose states carry the level's StateMachineBehaviours.
using System;
using System.Reflection;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The player sits in the stalled truck while the T-Rex comes up, sniffs and roars, until the player has kept
        /// still long enough and it wanders off; moving too much makes it attack. The level's state looks up the game
        /// controller in its Start, so played on its own the scene first boots: it loads Core, then itself again.
        /// </summary>
        private static void BuildTRexEncounter()
        {
            if (BootsCoreFirst(LevelProgression.kTRexEncounter)) return;
            AddCoreLoader();

            StillnessAnimStepMecanimBehaviour approach = AnimStepBehaviour("Approach");
            StillnessAnimStepMecanimBehaviour sniff = AnimStepBehaviour("Sniff");
            StillnessAnimStepMecanimBehaviour roar = AnimStepBehaviour("Roar");
            StillnessEndingMecanimBehaviour attacking = ScriptableObject.CreateInstance<StillnessEndingMecanimBehaviour>();
            Set(attacking, "ObservedState", StillnessTRexState.Attacking);
            StillnessEndingMecanimBehaviour wandering = ScriptableObject.CreateInstance<StillnessEndingMecanimBehaviour>();
            Set(wandering, "ObservedState", StillnessTRexState.Wandering);

            RuntimeAnimatorController trexController = new RuntimeAnimatorController { name = "TRex" }
                .AddState("Hidden", 1f, true)
                .AddState("Approach", 8f).AddBehaviour("Approach", approach)
                .AddState("Sniff", 12f).AddBehaviour("Sniff", sniff)
                .AddState("Roar", 6f).AddBehaviour("Roar", roar)
                .AddState("Leave", 6f)
                .AddState("Wandering", 4f, true).AddBehaviour("Wandering", wandering)
                .AddState("Charge", 1.5f).AddBehaviour("Charge", ScriptableObject.CreateInstance<StillnessFailMecanimBehaviour>())
                .AddState("Attacking", 3f).AddBehaviour("Attacking", attacking)
                .AddTransition("Hidden", "Approach", "DoStart")
                .AddExitTransition("Approach", "Sniff")
                .AddExitTransition("Sniff", "Roar")
                .AddExitTransition("Roar", "Sniff")
                .AddTransition("Any", "Leave", "DoPass")
                .AddExitTransition("Leave", "Wandering")
                .AddTransition("Any", "Charge", "DoFail")
                .AddExitTransition("Charge", "Attacking");
            GameObject trex = Make("TRex", null, new Vector3(0f, 0f, 25f));
            Add<Animator>(trex).runtimeAnimatorController = trexController;

            RuntimeAnimatorController truckController = new RuntimeAnimatorController { name = "Truck" }
                .AddState("Stalled", 1f, true)
                .AddState("Rocking", 2f, true)
                .AddState("Restart", 3f)
                .AddState("Tipped", 2f)
                .AddTransition("Stalled", "Rocking", "DoStart")
                .AddTransition("Rocking", "Restart", "DoPass")
                .AddTransition("Rocking", "Tipped", "DoFail");
            GameObject truck = Make("Truck");
            Add<Animator>(truck).runtimeAnimatorController = truckController;

            PlayVO warningVO = Add<PlayVO>(Make("WarningVO"), ("Lines", new[] { "VO_StayStill" }));

            GameObject state = Make("GameStateStillness");
            GameStateStillness stillness = Add<GameStateStillness>(state,
                ("TRex", trex), ("Truck", truck), ("WarningVO", warningVO), ("loggingOn", true),
                ("HeadThreshold", Threshold(3.55f, 3.5f)),
                ("ControllerThreshold", Threshold(0.99f, 0.94f)),
                ("AnimSteps", AnimSteps((approach, false, true), (sniff, true, true), (roar, true, true))));
            stillness.type = GameStateType.Stillness;
            stillness.menuPlaylist = AudioManager.MusicPlaylist.MusicPlaylist_Stillness;
        }

        private static StillnessAnimStepMecanimBehaviour AnimStepBehaviour(string animStepName)
        {
            StillnessAnimStepMecanimBehaviour behaviour = ScriptableObject.CreateInstance<StillnessAnimStepMecanimBehaviour>();
            behaviour.animStepName = animStepName;
            return behaviour;
        }

        /// <summary>
        /// The level's private StillnessThreshold: the dot products of this frame's direction with last frame's below
        /// which it warns and fails. The head's direction runs from the rig's floor to a point a metre ahead of the
        /// eyes, so holding still gives 1.6² + 1 = 3.56; the controller's is a unit vector.
        /// </summary>
        private static object Threshold(float warnThreshold, float failThreshold)
        {
            object threshold = Activator.CreateInstance(typeof(GameStateStillness).GetNestedType("StillnessThreshold", BindingFlags.NonPublic));
            SetFields(threshold, ("warnThreshold", warnThreshold), ("failThreshold", failThreshold));
            return threshold;
        }

        /// <summary>The level's private AnimStep entries: a step's behaviour and whether it checks and warns.</summary>
        private static Array AnimSteps(params (StillnessAnimStepMecanimBehaviour Behaviour, bool DoPassFailCheck, bool ShowWarnings)[] steps)
        {
            Type stepType = typeof(GameStateStillness).GetNestedType("AnimStep", BindingFlags.NonPublic);
            Array array = Array.CreateInstance(stepType, steps.Length);
            for (int i = 0; i < steps.Length; i++)
            {
                object step = Activator.CreateInstance(stepType, true);
                SetFields(step, ("AnimStepBehaviour", steps[i].Behaviour), ("DoPassFailCheck", steps[i].DoPassFailCheck), ("ShowWarnings", steps[i].ShowWarnings));
                array.SetValue(step, i);
            }
            return array;
        }
    }
}
