/*
 * Boots the game from its first scene, or from a given save, and checks startup. It covers the
 * order of scene loads, which objects persist, writing and reading the save's controller type, the
 * controller calibration card, and entering the main menu state. Ordering checks compare IndexOf
 * positions in the run's log. State checks read the live scene objects after the run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void BootLoadsCoreThenTheCalibrationCardWithCorePersistent()
        {
            using GameRun game = new GameRun();
            game.Run("", 1.0f);

            Assert.Equal("3DCalibration", SceneManager.GetActiveScene().name);
            // Core loads additively before 3DCalibration replaces the active scene. GameController
            // and CoreLoader sit in DontDestroyOnLoad, so the Single load leaves them in place.
            Assert.True(game.IndexOf("load Core (Additive)") < game.IndexOf("load 3DCalibration (Single)"));
            Assert.Equal("DontDestroyOnLoad", Singleton<GameController>.Instance.gameObject.scene.name);
            Assert.Null(GameObject.Find("PreviewCamera"));
            Assert.Equal("DontDestroyOnLoad", Singleton<CoreLoader>.Instance.gameObject.scene.name);
            Assert.StartsWith("Please wait while we calibrate your controller", GameObject.Find("CardText").GetComponent<Text>().text);
            // With no save the cached controller ID is 255. The save test below shows a stored
            // ControllerType replacing it.
            Assert.True(game.Logged("controller: cached game ID 255"));
            Assert.False(game.Logged("exception"));
        }

        [Fact]
        public void AFirstRunWritesASaveAndASavedControllerTypeIsCachedAtStart()
        {
            // The first run writes JW_SaveData under its own DataPath. The second run is handed a
            // save as a JSON string whose ControllerType of 7 is what gets cached.
            using (GameRun first = new GameRun())
            {
                first.Run("", 0.1f);
                Assert.True(File.Exists(Path.Combine(first.DataPath, "JW_SaveData")));
            }

            using GameRun saved = new GameRun(null, "{\"CompletedGame\":false,\"ControllerType\":7}");
            saved.Run("", 0.1f);
            Assert.True(saved.Logged("controller: cached game ID 7"));
        }

        [Fact]
        public void CalibrationCardCalibratesTheMagnetometerAndTheHeading()
        {
            using GameRun game = new GameRun();
            // Script: head turned to yaw 40 and controller to yaw −10, connect, then d-pad left,
            // right, release, down, release. The baton ends at the head's 40°, not the
            // controller's −10°.
            game.Run("0.5 head 0 40 0\n1.0 controller 0 -10 0\n1.0 connect\n3.5 dpad left\n3.7 dpad right\n3.9 dpad none\n4.2 dpad down\n4.4 dpad none", 5f);

            // The magnetometer is enabled before calibration starts, and calibration ends after it
            // starts.
            Assert.True(game.IndexOf("EnableMag") < game.IndexOf("StartMagCal"));
            Assert.True(game.IndexOf("StartMagCal") < game.IndexOf("EndMagCal"));
            Assert.Equal(2, game.Host.Log.Count(line => line.Contains("Controller heading calibrated to 40.0")));
            Assert.True(GameObject.Find("BeginMenu").activeInHierarchy);
            Assert.StartsWith("Finished calibrating.", GameObject.Find("CardText").GetComponent<Text>().text);
            // The baton now points the way the head faces.
            Assert.Equal(40f, Singleton<ControlSaber>.Instance.transform.eulerAngles.y, 2);
        }

        [Fact]
        public void MainMenuEntersItsStateWithHealthFadeBatonAndPlaylist()
        {
            using GameRun game = new GameRun("MainMenu");
            game.Run("", 1.0f);

            Assert.IsType<GameStateMainMenu>(GameStateManager.GetCurrentState());
            PlayerHealth health = JWGameController.GetHealth();
            Assert.Equal(health.GetMaxHealth(), health.GetCurrentHealth());
            StunBaton baton = JWGameController.GetActiveStunBaton();
            Assert.True(baton.gameObject.activeInHierarchy);
            Assert.Same(GameController.GetControllerNode(), baton.transform.parent);
            // The menu sets its playlist as it enters, within the first second.
            Assert.True(game.Logged("music: playlist MenuPlaylist"));

            // The Home button pauses only once the fade up has finished.
            game.Run("0 home", 0.5f);
            // The first Home press comes while the screen is still fading up, so time keeps
            // running.
            Assert.Equal(1f, Time.timeScale);
            game.Run("2.3 home", 1.5f);
            // The fade up is logged as black to clear over 2.00 s, and the press at 2.3 s comes
            // after it has finished, so the game pauses.
            Assert.True(game.Logged("fade: black -> clear over 2.00 s"));
            Assert.Equal(0f, Time.timeScale);
            // A second Home press unpauses and sets timeScale back to 1.
            game.Run("0 home", 0.1f);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
