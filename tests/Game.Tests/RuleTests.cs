/*
 * Checks two rules of the game's framework: the order in which GameStateManager runs state
 * transitions, and how InputController turns the raw horizontal axis and primary button into
 * InputEvents callbacks. RecordingState writes its enter and exit calls into a list shared between
 * instances, so the order across states is kept. The input test subscribes recorders to the static
 * events and drives the axis one frame at a time. A finally block unsubscribes them and clears the
 * static block flag so later tests start clean.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Each call is recorded with its GameObject's name as a prefix, so two instances can write
        /// to one list and still be told apart.
        /// </summary>
        private class RecordingState : GameStateBase
        {
            public List<string> Calls;
            public GameStateBase CurrentOnEnter;

            public override GameStateType GetStateType() => GameStateType.Credits;

            public override void OnEnterState()
            {
                // This captures what the manager reports as current while OnEnterState runs. The
                // final assertion uses it to show that the new state is already current before its
                // enter hook is called.
                CurrentOnEnter = GameStateManager.GetCurrentState();
                Calls.Add(name + " enter");
            }

            public override void OnExitState() => Calls.Add(name + " exit");
        }

        [Fact]
        public void ChangeStateExitsTheOldStateBeforeEnteringTheNew()
        {
            using GameRun game = new GameRun("MainMenu");
            game.Run("", 0.2f);
            List<string> calls = new List<string>();
            RecordingState a = new GameObject("A").AddComponent<RecordingState>();
            RecordingState b = new GameObject("B").AddComponent<RecordingState>();
            // Both states share one list, so the relative order of A's exit and B's enter is
            // recorded.
            a.Calls = b.Calls = calls;

            GameStateManager.ChangeState(a);
            GameStateManager.ChangeState(b);

            // The expected list holds only A and B calls because the MainMenu state has no
            // recorder. A is exited before B is entered.
            Assert.Equal(new[] { "A enter", "A exit", "B enter" }, calls);
            Assert.Same(b, b.CurrentOnEnter);
        }

        [Fact]
        public void InputControllerThresholdsTheAxesAndFiresReleaseAxisPressInOrder()
        {
            using GameRun game = new GameRun("MainMenu");
            game.Run("", 0.2f);
            List<string> events = new List<string>();
            InputEvents.ButtonInteractDelegate right = () => events.Add("right"), rightUp = () => events.Add("right up");
            InputEvents.ButtonInteractDelegate left = () => events.Add("left"), leftUp = () => events.Add("left up");
            InputEvents.XAxisInputDelegate axis = v => events.Add("x " + v);
            InputEvents.ButtonInteractDelegate primary = () => events.Add("primary"), primaryUp = () => events.Add("primary up");
            InputEvents.DPadRightPressed += right;
            InputEvents.DPadRightWasReleased += rightUp;
            InputEvents.DPadLeftPressed += left;
            InputEvents.DPadLeftWasReleased += leftUp;
            InputEvents.XAxisInput += axis;
            InputEvents.PrimaryButtonPressed += primary;
            InputEvents.PrimaryButtonReleased += primaryUp;
            try
            {
                // Sets the axis and then advances exactly one 60 Hz frame, so the controller reads
                // each value in a single update.
                void Frame(float x)
                {
                    Input.SetAxis(InputController.horizontal_axis_definition, x);
                    game.Run("", 1f / 60f);
                }
                // Trace of the thresholding. 0.3 reads as +1 (x 1, right). 0.9 is still +1, so
                // nothing fires. −0.2 reads as −1 (right up, x −1, left). 0.01 reads as 0 (left
                // up, x 0). So the dead zone edge lies between 0.01 and 0.2 in magnitude, and the
                // axis event fires only when the thresholded value changes.
                Frame(0.3f);
                Frame(0.9f);
                Frame(-0.2f);
                Frame(0.01f);
                // A block holds the D-pad until it is lifted; the held direction then reads as a new press.
                InputController.Instance.InputIsBlocked = true;
                // The blocked frame adds nothing to the expected list, and the flag is still set
                // after the frame has run.
                Frame(0.5f);
                Assert.True(InputController.Instance.InputIsBlocked);
                InputController.Instance.InputIsBlocked = false;
                Frame(0.5f);
                // Each state of the primary button gets its own 0.1 s run, so the press and the
                // release land in separate updates.
                Input.SetButton(InputController.primary_button_input_definition, true);
                game.Run("", 0.1f);
                Input.SetButton(InputController.primary_button_input_definition, false);
                game.Run("", 0.1f);

                Assert.Equal(new[]
                {
                    "x 1", "right",
                    "right up", "x -1", "left",
                    "left up", "x 0",
                    "x 1", "right",
                    "primary", "primary up"
                }, events);
            }
            finally
            {
                // InputEvents and dPadIsBlocked are static, so leaving a handler or the flag
                // behind would carry it into later tests.
                InputController.dPadIsBlocked = false;
                InputEvents.DPadRightPressed -= right;
                InputEvents.DPadRightWasReleased -= rightUp;
                InputEvents.DPadLeftPressed -= left;
                InputEvents.DPadLeftWasReleased -= leftUp;
                InputEvents.XAxisInput -= axis;
                InputEvents.PrimaryButtonPressed -= primary;
                InputEvents.PrimaryButtonReleased -= primaryUp;
            }
        }
    }
}
