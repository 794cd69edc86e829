/*
 * Plays the TRexEncounter level, where the player must hold still. The success path keeps the head
 * fixed until the T-rex roars and passes, then saves the level with a count of 1 and loads
 * JeepCruiseDesign. The fail path turns the head a little (warning) and then more (attack), which
 * returns to MainMenu without saving the level.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StillnessTests
    {
        [Fact]
        public void HoldingStillUntilTheTRexWandersOffSavesTheLevelAndGoesToTheNext()
        {
            using GameRun game = new GameRun(LevelProgression.kTRexEncounter);
            // Connect at 0.5 s and one primary press at 8 s. The press tests the empty baton and
            // involves no head movement.
            game.Run("0.5 connect\n8.0 button Primary down\n8.2 button Primary up", 10f);

            // The baton starts empty here, and a press only fizzles.
            Assert.Equal(0, JWGameController.GetActiveStunBaton().GetComponent<Charger>().GetChargeCount());
            Assert.NotNull(GameObject.Find("FizzleVFX(Clone)"));
            // The countdown's 3 is logged before the level's Begin.
            Assert.True(game.IndexOf("Countdown 3") < game.IndexOf("log: Begin"));

            // A further 53 s with no input at all means the head never moves.
            game.Run("", 53f);
            Assert.True(game.IndexOf("AnimStep change: Roar") < game.IndexOf("initiate pass"));
            Assert.True(game.IndexOf("initiate pass") < game.IndexOf("Stillness Success"));
            // No stay-still warning plays, because the head never turned.
            Assert.False(game.Logged("VO_StayStill"));
            Assert.Contains("\"LevelName\":\"TRexEncounter\",\"Count\":1", File.ReadAllText(Path.Combine(game.DataPath, "JW_SaveData")));
            Assert.True(game.Logged("Going to " + LevelProgression.kJeepCruiseDesign));
        }

        [Fact]
        public void AGlanceWarnsAndTurningTheHeadMidStepMakesTheTRexAttackAndFailsTheLevel()
        {
            using GameRun game = new GameRun(LevelProgression.kTRexEncounter);
            // A 10° yaw at 18 s only draws the warning and a faint red fade. The 40° yaw at 20 s
            // brings the attack.
            game.Run("0.5 connect\n18.0 head 0 10 0\n20.0 head 0 40 0", 25f);

            Assert.True(game.IndexOf("head 0 10 0") < game.IndexOf("sound: VO_StayStill"));
            Assert.True(game.IndexOf("sound: VO_StayStill") < game.IndexOf("fade: clear -> rgba(0.44, 0.06, 0.06, 0.20)"));
            Assert.True(game.IndexOf("head 0 40 0") < game.IndexOf("initiate fail"));
            Assert.True(game.IndexOf("initiate fail") < game.IndexOf("Stillness Fail"));
            Assert.True(game.IndexOf("Stillness Fail") < game.IndexOf("load MainMenu"));
            // The save is written but never gains a TRexEncounter entry.
            Assert.DoesNotContain("TRexEncounter", File.ReadAllText(Path.Combine(game.DataPath, "JW_SaveData")));
        }
    }
}
