/*
 * Runs the two debug scenes briefly through GameRun and checks the lines they log and the objects
 * they leave. The first test reads the Jeep's nested children and the build scenes with their
 * localized names. The second checks the throw gizmo's aim against simple projectile motion.
 */
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MiscTests
    {
        [Fact]
        public void DebugToolsListTheNestedChildrenAndTheBuildScenesWithALocalizedNameOnlyForAListedLanguageWithAVariant()
        {
            using GameRun game = new GameRun(Scenes.DebugTools);
            game.Run("", 0.1f);

            // Only German has a TRexEncounter_de variant listed, so French and English resolve to
            // the plain scene name. Those two lines are matched with EndsWith on the raw log lines
            // instead of through Logged.
            Assert.True(game.Logged("Jeep's nested children: Body, Bed, Wheels, FrontWheel, RearWheel"));
            Assert.True(game.Logged("Jeep's nested box colliders: Body BoxCollider, Bed BoxCollider"));
            Assert.True(game.Logged("scene names: MainMenu, TRexEncounter; localized: TRexEncounter_de"));
            Assert.True(game.Logged("German TRexEncounter: TRexEncounter_de"));
            Assert.Contains(game.Host.Log, line => line.EndsWith("French TRexEncounter: TRexEncounter"));
            Assert.Contains(game.Host.Log, line => line.EndsWith("English TRexEncounter: TRexEncounter"));
        }

        [Fact]
        public void TheThrowGizmoAimsSoAThrowAtItsSpeedFallsToTheTargetsHeightInItsTime()
        {
            using GameRun game = new GameRun(Scenes.DebugDinos);
            game.Run("0.5 gizmos", 0.6f);

            // The default throw: 25 m/s, 1.5 s to a target 2 m below.
            float verticalSpeed = GameObject.Find("Thrower").transform.forward.y * 25f;
            // Vertical drop over 1.5 s is vy·1.5 + ½·g·1.5², which must come to −2 to two
            // decimals. At Unity's default gravity of −9.81 that needs vy = (−2 + 11.04) / 1.5 ≈
            // 6.02 m/s, so forward.y ≈ 0.24 at 25 m/s.
            Assert.Equal(-2f, verticalSpeed * 1.5f + 0.5f * Physics.gravity.y * 1.5f * 1.5f, 2);
        }
    }
}
