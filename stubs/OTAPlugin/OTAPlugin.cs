// Stand-in for the over-the-air firmware update plugin (DFU over Bluetooth): scan, find the controller in boot mode, flash with progress, or an error the host asks for.
using UnityEngine;
using UnityEngine.UI;

public enum OTAPluginState
{
    State_doNothing,
    State_scanForDevicesInProgress,
    State_scanForDevicesFinished,
    State_firmwareUpdateStart,
    State_firmwareUpdateInProgress,
    State_firmwareUpdateFinished,
    State_error
}

/// <summary>Base name of the firmware images shipped with the game (its "_bl" and "_app" files).</summary>
public static class VRSEFirmwareFilename
{
    public static string Name = "VRSE_Firmware";
}

public class OTAPlugin : MonoBehaviour
{
    private const int ErrorCodeDeviceNotFound = 1;
    private const string DfuDeviceName = "DfuTarg";
    private const string DfuDeviceAddress = "C4:7F:51:0A:3E:92";
    private const float FindSeconds = 1f, ScanSeconds = 2f, ConnectSeconds = 0.5f, FlashSeconds = 5f;
    private const int Packets = 20;

    public Text debugText;

    private OTAPluginState State;
    private float StateSince;
    private int ErrorCode;
    private int HostErrorCode;
    private string FirmwarePath = "", FileName = "", OriginalName = "";
    private string DeviceName = "", DeviceAddress = "";
    private float PercentDone;

    private static OTAPlugin Live;

    public static OTAPlugin Instance
    {
        get
        {
            if (Live == null) Live = FindObjectOfType<OTAPlugin>();
            return Live;
        }
    }

    public void InitPlugin() => Enter(OTAPluginState.State_doNothing);
    public void SetFirmwarePath(string path) => FirmwarePath = path;

    public void SetFirmwareFileName(string file, string originalName)
    {
        FileName = file;
        OriginalName = originalName;
    }

    public int GetState() => (int)State;
    public int GetErrorCode() => ErrorCode;
    public string GetErrorString() => ErrorCode == 0 ? "" : ErrorCode == ErrorCodeDeviceNotFound ? "Device not found" : "Error " + ErrorCode;
    public string GetDeviceName() => DeviceName;
    public string GetDeviceHardwareAddress() => DeviceAddress;
    public float GetPercentDone() => PercentDone;
    public void ResetErrorCode() => ErrorCode = 0;

    /// <summary>Whether the image set for flashing (FirmwarePath + file) is one of the named firmware.</summary>
    public bool CheckFirmwareVersion(string name) => FileName.Length > name.Length && FileName.StartsWith(name, System.StringComparison.Ordinal);

    public void ScanForDevices(int timeout)
    {
        DeviceName = DeviceAddress = "";
        PercentDone = 0f;
        Enter(OTAPluginState.State_scanForDevicesInProgress);
    }

    /// <summary>Host side: the running update, or else the next one, ends in the error state with this code.</summary>
    public void HostFail(int code) => HostErrorCode = code;

    private void Enter(OTAPluginState state)
    {
        State = state;
        StateSince = Time.unscaledTime;
    }

    // The device keeps working while the game pauses: unscaled time.
    private void Update()
    {
        float elapsed = Time.unscaledTime - StateSince;
        bool running = State != OTAPluginState.State_doNothing && State != OTAPluginState.State_firmwareUpdateFinished && State != OTAPluginState.State_error;
        if (running && HostErrorCode != 0)
        {
            ErrorCode = HostErrorCode;
            HostErrorCode = 0;
            Enter(OTAPluginState.State_error);
            return;
        }
        switch (State)
        {
            case OTAPluginState.State_scanForDevicesInProgress:
                ToyBLE toy = ToyBLE.Instance;
                if (elapsed >= FindSeconds && DeviceName == "" && toy != null && toy.InBootMode)
                {
                    DeviceName = DfuDeviceName;
                    DeviceAddress = DfuDeviceAddress;
                }
                if (elapsed < ScanSeconds) break;
                // A scan that found nothing finishes with the device-not-found code.
                if (DeviceName == "") ErrorCode = ErrorCodeDeviceNotFound;
                Enter(OTAPluginState.State_scanForDevicesFinished);
                break;
            case OTAPluginState.State_scanForDevicesFinished:
                // With no device the plugin is idle once it has reported the scan; else it connects to the
                // device, then flashes only an image of the shipped firmware.
                if (DeviceName == "") Enter(OTAPluginState.State_doNothing);
                else if (elapsed >= ConnectSeconds && CheckFirmwareVersion(VRSEFirmwareFilename.Name)) Enter(OTAPluginState.State_firmwareUpdateStart);
                break;
            case OTAPluginState.State_firmwareUpdateStart:
                EngineHost.Report("controller", "flashing " + FirmwarePath + FileName + " (" + OriginalName + ")");
                Enter(OTAPluginState.State_firmwareUpdateInProgress);
                break;
            case OTAPluginState.State_firmwareUpdateInProgress:
                // Progress comes in packets.
                PercentDone = Mathf.Min(Packets, (int)(elapsed / FlashSeconds * Packets)) / (float)Packets;
                if (PercentDone < 1f) break;
                ToyBLE.Instance?.FirmwareFlashed(OriginalName == "Bootloader");
                Enter(OTAPluginState.State_firmwareUpdateFinished);
                break;
        }
    }
}
