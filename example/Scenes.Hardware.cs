// The example host's builders for the controller's hardware jobs: the battery display, the firmware update screen
// and the haptics test scene.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        public const string FirmwareUpdate = "FirmwareUpdate";
        public const string HapticsTest = "HapticsTest";

        /// <summary>The controller's battery indicator: icon, its background and a text, with one indicator entry per status.</summary>
        internal static void BuildBatteryDisplay(Transform parent)
        {
            GameObject display = Make("BatteryDisplay", parent, new Vector3(0.3f, -0.25f, 1f));
            Image background = Add<Image>(Make("BatteryBackground", display.transform));
            Image icon = Add<Image>(Make("BatteryIcon", display.transform));
            Text text = MakeText("BatteryText", display.transform, "");

            // The indicator table: element 0 is the fallback for a status without an entry.
            Type indicatorType = typeof(BatteryDisplayController).GetNestedType("Indicator", BindingFlags.NonPublic);
            Type statusType = typeof(BatteryDisplayController).GetNestedType("BatteryStatus", BindingFlags.NonPublic);
            (string Status, string Sprite, string Text)[] entries =
            {
                ("Unknown", "BatteryUnknown", ""), ("Critical", "BatteryCritical", "Low battery: charge your controller"),
                ("Low", "Battery33", ""), ("Mid", "Battery66", ""), ("High", "BatteryFull", "")
            };
            Array indicators = Array.CreateInstance(indicatorType, entries.Length);
            for (int i = 0; i < entries.Length; i++)
            {
                object indicator = Activator.CreateInstance(indicatorType);
                SetFields(indicator, ("ControllerStatus", Enum.Parse(statusType, entries[i].Status)), ("Image", new Sprite { name = entries[i].Sprite }), ("Text", entries[i].Text));
                indicators.SetValue(indicator, i);
            }
            Add<BatteryDisplayController>(display, ("Indicators", indicators), ("ControllerText", text),
                ("ControllerImage", icon), ("BackgroundControllerImage", background));
        }

        /// <summary>The firmware update screen: the plugin, the output, progress and device texts, the bar and the update button.</summary>
        private static void BuildFirmwareUpdate()
        {
            AddCoreLoader();
            Make("OTAPlugin").AddComponent<OTAPlugin>();
            GameObject canvas = Make("FirmwareUpdateCanvas", null, new Vector3(0f, 1.6f, 2f));
            canvas.AddComponent<Canvas>();
            Text output = MakeText("OutputText", canvas.transform, "");
            Text amount = MakeText("AmountCompleteText", canvas.transform, "");
            Text deviceInfo = MakeText("DeviceInfoText", canvas.transform, "");
            Image bar = Add<Image>(Make("PercentBar", canvas.transform));
            bar.fillAmount = 0f;
            GameObject updateButton = Make("UpdateButton", canvas.transform, new Vector3(0f, -0.4f, 0f));
            Add<Image>(updateButton);
            Button button = Add<Button>(updateButton);
            MakeText("UpdateButtonText", updateButton.transform, "Update controller");
            OTAController ota = Add<OTAController>(canvas, ("UsingUI", true), ("outputText", output), ("amountCompleteText", amount),
                ("percentBar", bar), ("deviceInfoText", deviceInfo), ("updateButton", button));
            button.onClick.AddPersistentCall(ota, "EnableOTAUpdate");
            button.onClick.AddPersistentCall(ota, "ScanAndUpdateController");
        }

        /// <summary>The haptics test: the controller's SDK object and the test that plays every haptic.</summary>
        private static void BuildHapticsTest()
        {
            Make("ToyBLE").AddComponent<ToyBLE>();
            Make("ForceFeedbackTest").AddComponent<ForceFeedbackTest>();
        }
    }
}
