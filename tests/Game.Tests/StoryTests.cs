/*
 * Tests tutorial prompts, their groups and limits, and progress from level to level through the
 * story scenes. Input scripts are strings of timed lines built from constants and LINQ ranges.
 * Prompt and Shown find objects by the names "<name>Prompt" and "<name>Text", so Shown turns false
 * once a prompt's text object is gone. Progress is checked through SaveManager and the save file's
 * JSON.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StoryTests
    {
        /// <summary>
        /// Trigger presses and releases primary at 4.0 and 4.2 s. Flick yaws the controller to 60°
        /// at 5.0 s and back at 5.5 s.
        /// </summary>
        private const string Trigger = "4.0 button Primary down\n4.2 button Primary up\n";
        private const string Flick = "5.0 controller 0 60 0\n5.5 controller 0 0 0\n";

        /// <summary>The lab's tutorial from its load: trigger, flick, the light on the left, four throws, then A mashed until full.</summary>
        public static readonly string LabTutorial = Trigger + Flick + "6.0 head 0 -90 0\n7.0 head 0 0 0\n"
            + string.Concat(Enumerable.Range(8, 4).Select(t => $"{t} button Primary down\n{t}.3 controller 0 25 0\n{t}.32 button Primary up\n{t}.6 controller 0 0 0\n"))
            + string.Concat(Enumerable.Range(0, 9).Select(i => $"{12 + i / 2}.{i % 2 * 5} button Secondary down\n{12 + i / 2}.{i % 2 * 5 + 1} button Secondary up\n"));

        /// <summary>A save in which every level but the last is completed.</summary>
        public static readonly string AllButLastSave = "{\"CompletedLevels\":["
            + string.Join(",", LevelProgression.LevelOrder.SkipLast(1).Select(l => "{\"LevelName\":\"" + l + "\",\"Count\":1}")) + "]}";

        private static TutorialPrompt Prompt(string name) => GameObject.Find(name + "Prompt").GetComponent<TutorialPrompt>();

        private static bool Shown(string name) => GameObject.Find(name + "Text") != null;

        [Fact]
        public void APromptIgnoresOtherButtonsFinishesOnItsOwnAndDoesNotStartAgain()
        {
            using GameRun game = new GameRun("LabDesign");
            // A Secondary press at 3.0 s does not finish the Trigger prompt, which is still active
            // and shown at 3.5 s.
            game.Run("3.0 button Secondary down\n3.1 button Secondary up\n", 3.5f);
            Assert.True(Prompt("Trigger").IsActive());
            Assert.True(Shown("Trigger"));

            // The primary press finishes Trigger, its text disappears, and Waggle starts next.
            game.Run(Trigger, 1f);
            Assert.False(Prompt("Trigger").IsActive());
            Assert.False(Shown("Trigger"));
            Assert.True(Prompt("Waggle").IsActive());
            Assert.True(Shown("Waggle"));

            // The tutorial has finished as often as its limit allows.
            Prompt("Trigger").StartTutorial();
            Assert.False(Prompt("Trigger").IsActive());
            Assert.False(Shown("Trigger"));

            // The flick finishes Waggle, and LookAt becomes active.
            game.Run(Flick, 1f);
            Assert.True(Prompt("LookAt").IsActive());
        }

        [Fact]
        public void AGroupStopsEveryActivePromptForgetsADestroyedOneAndALimitLeftUnsetLetsItRun()
        {
            using (GameRun security = new GameRun("ActivateSecurity"))
            {
                security.Run("", 3f);
                // A third prompt of the security tutorial: the panel's finish stops it too.
                TutorialPrompt second = Object.Instantiate(Prompt("Countdown"));
                security.Run("3.1 head 0 45 0\n3.6 button Secondary down\n", 1f);
                Assert.False(second.IsActive());
            }

            using (GameRun lab = new GameRun("LabDesign"))
            {
                lab.Run("", 3.5f);
                // Unity destroys the object at the end of the frame, so it is gone before the
                // Trigger run starts the next group.
                Object.Destroy(Prompt("Waggle").gameObject);
                lab.Run(Trigger, 1f);
                // The chained group starts without the destroyed prompt.
                Assert.True(lab.Logged("StartGlobalTutorial: Waggle Count: 0"));
                Assert.False(lab.Logged("exception"));
            }

            using (GameRun unset = new GameRun("LabDesign"))
            {
                unset.Run("", 0.1f);
                // A limit entry left at its default.
                Object.FindObjectOfType<TutorialManager>().TutorialLimits.Add(new GlobalTutorialLimit { TutorialName = "Again" });
                TutorialPrompt again = Object.Instantiate(Prompt("Trigger"));
                again.GlobalTutorialName = "Again";
                unset.Run("", 0.1f);
                Assert.True(again.IsActive());
            }

            // A prompt that starts before its manager.
            using GameRun menu = new GameRun("MainMenu");
            menu.Run("", 0.1f);
            // The prompt exists before any TutorialManager is in the scene. The manager is added
            // afterwards, and the run must log no exception.
            new GameObject("EarlyPrompt").AddComponent<TutorialPrompt>().GlobalTutorialName = "Early";
            new GameObject("TutorialManager").AddComponent<TutorialManager>();
            menu.Run("", 0.1f);
            Assert.False(menu.Logged("exception"));
        }

        [Fact]
        public void EachLevelsSuccessSavesItAndLoadsTheNextAndTheLastCompletesTheGame()
        {
            using (GameRun lab = new GameRun("LabDesign"))
            {
                // 28 s covers the whole LabTutorial script, which ends at 16.1 s, and the level's
                // finish after it.
                lab.Run(LabTutorial, 28f);
                Assert.True(lab.IndexOf("state: Tension Success") < lab.IndexOf("scene: load JeepChase_S_01"));
                Assert.True(SaveManager.HasCompletedLevel("LabDesign"));
                // LabDesign is now completed, so the first incomplete level is the one that was
                // loaded next.
                Assert.Equal("JeepChase_S_01", SaveManager.GetFirstIncompleteLevel());
            }

            using GameRun liftOff = new GameRun("Lift_Off", AllButLastSave);
            // Every level but the last is in the save. Finishing Lift_Off logs GameComplete
            // exactly once, returns to MainMenu and writes CompletedGame true.
            liftOff.Run("", 3f);
            // The baton is inactive in this level three seconds in.
            Assert.False(JWGameController.GetActiveStunBaton().gameObject.activeSelf);
            liftOff.Run("", 22f);
            Assert.Single(liftOff.Host.Log, line => line.Contains("analytics: GameComplete"));
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Contains("\"CompletedGame\":true", File.ReadAllText(Path.Combine(liftOff.DataPath, "JW_SaveData")));
        }

        [Fact]
        public void ThePanelStopsTheCountdownTheTurretsHitCompletesSecurityAndTheCountdownFailsIt()
        {
            using (GameRun panel = new GameRun("ActivateSecurity"))
            {
                panel.Run("", 3f);
                TutorialPrompt countdown = Prompt("Countdown");
                Assert.True(countdown.IsActive());
                // Facing the panel at 45° and pressing Secondary stops the countdown prompt and
                // moves on to ActivateSecurity2.
                panel.Run("3.0 head 0 45 0\n3.5 button Secondary down\n", 1f);
                Assert.False(countdown.IsActive());
                Assert.Equal("ActivateSecurity2", SceneManager.GetActiveScene().name);
            }

            using (GameRun turret = new GameRun("ActivateSecurity3"))
            {
                // Pitch 60, d-pad up to slot in, and a primary shot. The panel slot sound comes
                // before the success, and the alarm target is gone.
                turret.Run("1.0 controller 60 0 0\n2.6 dpad up\n2.8 dpad none\n3.6 button Primary down\n3.7 button Primary up\n", 4f);
                Assert.True(turret.IndexOf("sound: PanelSlot") < turret.IndexOf("state: Tension Success"));
                Assert.Null(GameObject.Find("AlarmTarget"));
                // Completing ActivateSecurity3 marks "ActivateSecurity" as completed.
                Assert.True(SaveManager.HasCompletedLevel("ActivateSecurity"));
            }

            using GameRun slow = new GameRun("ActivateSecurity");
            // With no input for 23 s the countdown runs out. The alarm plays, MainMenu loads, a
            // LevelFailed analytic is logged, and the level stays incomplete.
            slow.Run("", 23f);
            Assert.True(slow.IndexOf("audio: SecurityAlarm") < slow.IndexOf("scene: load MainMenu"));
            Assert.True(slow.Logged("analytics: LevelFailed Level=ActivateSecurity"));
            Assert.False(SaveManager.HasCompletedLevel("ActivateSecurity"));
        }
    }
}
