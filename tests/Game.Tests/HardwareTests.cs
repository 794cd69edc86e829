/*
 * Tests the battery display, the firmware update and the haptics test scene. Each test feeds
 * script commands such as connect, battery, home, click and ota-error, then checks UI objects, the
 * OTAController and the order of log lines.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HardwareTests
    {
        [Fact]
        public void TheBatteryDisplayShowsOnAPauseChangeOnlyWhileCriticallyLow()
        {
            using GameRun game = new GameRun("MainMenu");
            // The home press at 3.0 s pauses the game, and with the battery full every part of the
            // display stays hidden.
            game.Run("1.0 connect\n1.5 battery BS_FULL\n3.0 home", 3.5f);
            Transform display = GameObject.Find("BatteryDisplay").transform;
            GameObject icon = display.Find("BatteryIcon").gameObject;
            Assert.Equal(0f, Time.timeScale);
            Assert.False(icon.activeSelf || display.Find("BatteryBackground").gameObject.activeSelf || display.Find("BatteryText").gameObject.activeSelf);

            // The new status waits for the next refresh: here the resume.
            game.Run("4.0 battery BS_CRITICALLY_LOW", 1f);
            // The status changed while the game was paused, but the display has not refreshed yet.
            Assert.False(icon.activeSelf);
            // The second home press resumes the game, and that refresh shows the critical icon and
            // text.
            game.Run("5.0 home", 1f);
            Assert.True(icon.activeSelf && display.Find("BatteryBackground").gameObject.activeSelf);
            Assert.Equal("BatteryCritical", icon.GetComponent<Image>().sprite.name);
            Assert.True(game.Logged("text: BatteryText: Low battery: charge your controller"));
        }

        [Fact]
        public void TheFirmwareUpdateFinishesOrReportsThePluginError()
        {
            // The using block disposes this run before the next GameRun is created, since the runs
            // share static state such as the data path and SaveManager.
            using (GameRun game = new GameRun(Scenes.FirmwareUpdate))
            {
                // Connecting with 255 leads to the BothFirmware name being logged, while the plain
                // connect in the failed run logs GameFirmware.
                game.Run("0.5 connect 255\n1.0 click UpdateButton", 12f);
                OTAController ota = UnityEngine.Object.FindObjectOfType<OTAController>();
                Assert.True(ota.IsFinished() && ota.DidFinishSuccesfully());
                Assert.True(game.Logged("flashFileName: VRSE_Firmware_app OriginalFirmwareName: BothFirmware"));
                Assert.False(game.Logged("Found Device:  - "));
                // The controller is switched to boot mode before the DfuTarg device is found, and
                // only then does the update start and report progress.
                Assert.True(game.IndexOf("SwitchControllerToBootMode") < game.IndexOf("Found Device: DfuTarg"));
                Assert.True(game.IndexOf("Found Device: DfuTarg") < game.IndexOf("OutputText: Firmware can be updated, starting"));
                Assert.True(game.IndexOf("AmountCompleteText: 50%") < game.IndexOf("OutputText: Firmware update complete"));
                Assert.True(GameObject.Find("UpdateButton").GetComponent<Button>().interactable);
            }

            using GameRun failed = new GameRun(Scenes.FirmwareUpdate);
            // The OTA error at 4.5 s arrives mid-update: the controller finishes, but not
            // successfully.
            failed.Run("0.5 connect\n1.0 click UpdateButton\n4.5 ota-error 1", 6f);
            OTAController failedOta = UnityEngine.Object.FindObjectOfType<OTAController>();
            Assert.True(failedOta.IsFinished());
            Assert.False(failedOta.DidFinishSuccesfully());
            Assert.True(failed.Logged("OriginalFirmwareName: GameFirmware"));
            Assert.True(failed.Logged("OTAPlugin state changed to error. Code:1 String: Device not found"));

            // No baton in boot mode: the scan finds nothing, the button comes back and it scans again.
            using GameRun notFound = new GameRun(Scenes.FirmwareUpdate);
            // There is no connect line, so there is no controller to put in boot mode and the scan
            // comes back empty.
            notFound.Run("1.0 click UpdateButton", 8f);
            // FindLastIndex picks the boot-mode switch that comes after the not-found message,
            // which shows the scan is retried.
            Assert.True(notFound.IndexOf("OutputText: No valid device was found.") < notFound.Host.Log.FindLastIndex(line => line.Contains("SwitchControllerToBootMode")));
            Assert.True(GameObject.Find("UpdateButton").GetComponent<Button>().interactable);
            // The scan keeps retrying, so the update never counts as finished.
            Assert.False(UnityEngine.Object.FindObjectOfType<OTAController>().IsFinished());
        }

        [Fact]
        public void TheHapticsTestWaitsForTheControllerThenPlaysEachHapticInTurnEveryFourSeconds()
        {
            using GameRun game = new GameRun(Scenes.HapticsTest);
            // After the connect at 0.5 s, one haptic plays every 4 s. The 21 s run reaches 20.5 s,
            // so the list runs through every ID and wraps back to Haptic1.
            game.Run("0.5 connect", 21f);
            string[] haptics = game.Host.Log.Where(line => line.Contains("] haptic: ")).ToArray();
            string[] expected = Enum.GetNames(typeof(HapticFeedbackID)).Append(nameof(HapticFeedbackID.Haptic1)).ToArray();
            // The offset of 8 skips the length of "haptic: ", leaving only the ID name.
            Assert.Equal(expected, haptics.Select(line => line.Substring(line.IndexOf("haptic: ") + 8)));
            Assert.StartsWith("[  0.500]", haptics[0]);
            Assert.StartsWith("[  4.500]", haptics[1]);
        }
    }
}
