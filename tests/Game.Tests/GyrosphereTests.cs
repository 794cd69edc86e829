/*
 * Tests the gyrosphere level by driving controller tilt, head pose, D-pad and mouse input. They
 * check the sphere's transform, velocity and physics state, the order of log lines and the save
 * file. The Ride script is replayed in slices: From drops lines before a time, so each slice
 * continues where the last one stopped. One test forces lock-on directly, and the last test uses a
 * separate powerup drone scene.
 */
using System.IO;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    public class GyrosphereTests
    {
        /// <summary>
        /// The script connects, levels the controller and pitches the head 45 degrees for two D-pad
        /// up taps. It levels the head at 3.4 s, rolls the controller -30 degrees from 4.0 s and
        /// levels it again at 7.0 s.
        /// </summary>
        private const string Ride = "0.5 connect\n1.0 controller 0 0 0\n1.0 head 45 0 0\n2.0 dpad up\n2.2 dpad none\n3.0 dpad up\n3.2 dpad none\n"
            + "3.4 head 0 0 0\n4.0 controller 0 0 -30\n7.0 controller 0 0 0";

        /// <summary>
        /// The object is looked up again on each use, so this follows whatever sphere is current
        /// and gives null once it is gone.
        /// </summary>
        private static GameObject Sphere => GameObject.Find("Gyrosphere");

        /// <summary>
        /// Maps the Euler yaw from the range 0 to 360 into -180 to 180. For example, 330 becomes
        /// Repeat(510, 360) = 150, minus 180, giving -30.
        /// </summary>
        private static float Heading => Mathf.Repeat(Sphere.transform.eulerAngles.y + 180f, 360f) - 180f;

        [Fact]
        public void TheSlottedSphereRollsTurnsByTiltLocksOnAtTheTRexAndItsSequenceSucceedsTheLevel()
        {
            using GameRun game = new GameRun(LevelProgression.kJeepCruiseDesign);
            // Stops at 3.9 s, after both taps and before the roll at 4.0 s, so the sphere is still
            // rolling straight.
            game.Run(Ride, 3.9f);

            Assert.True(Sphere.GetComponent<PlayerManualInput>().FullControl);
            Assert.True(GameObject.Find("Pusher").GetComponent<Gyropusher>().active);
            Assert.Null(GameObject.Find("TutorialText1"));
            Assert.True(game.Logged("text: TutorialText2"));
            Assert.True(game.Logged("audio: Gyro_EngineHum"));
            // The second D-pad up left the baton in the slot.
            Assert.Equal(GameObject.Find("GyroSlot").transform, JWGameController.GetActiveStunBaton().transform.parent);
            Assert.False(game.Logged("BatonUnslot"));
            // Straight rolling gives exactly 4.5 units per second forward, with no sideways or
            // vertical speed.
            Assert.Equal(new Vector3(0f, 0f, 4.5f), Sphere.GetComponent<Rigidbody>().velocity);
            Assert.True(Sphere.transform.position.z > 5f);

            // From(Ride, 3.9f) keeps only the 4.0 s and 7.0 s lines. The 1.6 s run reaches 5.5 s,
            // and a roll of -30 degrees gives a heading of +30, checked to whole degrees.
            game.Run(From(Ride, 3.9f), 1.6f);
            Assert.Equal(30f, Heading, 0);
            Assert.True(Sphere.transform.position.x > 1f);

            // Runs to 20 s: the 7.0 s line levels the controller and the sphere rolls on until it
            // locks on at the T-Rex.
            game.Run(From(Ride, 5.5f), 14.5f);
            Assert.Equal(PhysicsStateType.GyroLockedOn, Sphere.GetComponent<GyroPhysics>().GetCurrentStateType());
            Assert.Equal(new Vector3(0f, 1.5f, 52f), Sphere.transform.position);
            // IndexOf fails the test on a text that was never logged, so these order checks also
            // prove each line is present.
            Assert.True(game.IndexOf("sound: TRex_Roar") < game.IndexOf("TRex: Sequence2"));
            Assert.True(game.IndexOf("TRex: Sequence2") < game.IndexOf("Gyrosphere Success"));
            Assert.Contains("\"LevelName\":\"JeepCruiseDesign\",\"Count\":1", File.ReadAllText(Path.Combine(game.DataPath, "JW_SaveData")));

            // Another 12.5 s is long enough for the success to move on to the next level.
            game.Run("", 12.5f);
            Assert.True(game.Logged("Going to " + LevelProgression.kActivateSecurity));
        }

        [Fact]
        public void SteeringStopsAtSixtyDegreesAndStrayingToTheDilophosaurusFailsTheLevel()
        {
            using GameRun game = new GameRun(LevelProgression.kJeepCruiseDesign);
            // No baton connected: the mouse steers, pushed far past its range. A scene without the tutorial's pusher slots too.
            game.Run("", 0.5f);
            // Destroy takes effect at the end of the frame, so the next Run starts without the
            // pusher.
            Object.Destroy(GameObject.Find("Pusher"));
            // A mouse move of -5 pushes steering far past its range, and the heading stops at -60
            // degrees, checked to one decimal.
            game.Run("1.0 head 45 0 0\n2.0 dpad up\n2.2 dpad none\n3.0 mouse -5 0", 4f);
            Assert.Equal(-60f, Heading, 1);
            Assert.Null(GameObject.Find("TutorialText1"));
            Assert.True(game.Logged("audio: Gyro_EngineHum"));

            // Three more seconds with the sphere still turned carry it to the Dilophosaurus, which
            // fails the level.
            game.Run("", 3f);
            Assert.True(game.Logged("Dilophosaurus: Sequence2"));
            Assert.True(game.Logged("Gyrosphere Fail"));
        }

        [Fact]
        public void LockingOnLerpsToTheTargetPoseInTwoSecondsWithTheBodyKinematic()
        {
            using GameRun game = new GameRun(LevelProgression.kJeepCruiseDesign);
            game.Run("", 0.5f);
            Transform target = new GameObject("Target").transform;
            target.position = new Vector3(6f, 2f, 10f);
            target.rotation = Quaternion.Euler(0f, 40f, 0f);
            GyroPhysics physics = Sphere.GetComponent<GyroPhysics>();
            // Forces lock-on onto a new target at (6, 2, 10) with a yaw of 40 degrees, without
            // riding there.
            physics.ChangeState(PhysicsStateType.GyroLockedOn, new GyroLockedOnStateParams(target));

            // One second into the two-second lerp, the sphere is about halfway: z is near 5 of 10
            // and the heading near 20 of 40.
            game.Run("", 1f);
            Assert.InRange(Sphere.transform.position.z, 4.5f, 5.5f);
            Assert.InRange(Heading, 18f, 22f);
            Assert.True(physics.rigidbody.isKinematic);

            // At 2.1 s the lerp is over and the pose matches the target's exactly.
            game.Run("", 1.1f);
            Assert.Equal(target.position, Sphere.transform.position);
            Assert.Equal(40f, Heading, 1);
        }

        [Fact]
        public void AnOrbThrownIntoThePowerupDroneGivesThePowerupAndTheDroneFallsAndGoes()
        {
            using GameRun game = new GameRun(Scenes.PowerupDroneScene);
            // With the controller pitched 80 degrees, Primary is held from 3.0 s, swung down to 20
            // degrees and released at 3.55 s. No powerup has arrived yet at 3.8 s.
            game.Run("0.5 connect\n1.0 controller 80 0 0\n3.0 button Primary down\n3.5 controller 20 0 0\n3.55 button Primary up", 3.8f);
            Assert.False(game.Logged("POWERUP"));

            // One more second lets the orb reach the drone, and the drone falls and is removed.
            game.Run("", 1f);
            Assert.True(game.IndexOf("sound: OrbThrow") < game.IndexOf("log: POWERUP"));
            Assert.Null(Object.FindObjectOfType<PowerupDrone>());
        }
    }
}
