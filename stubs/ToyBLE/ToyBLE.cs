// Stand-in for the ToyBLE SDK of the Bluetooth stun-baton controller, driven by the host (connect, orientation, battery).
using UnityEngine;

public class ToyBLE : MonoBehaviour
{
    public delegate void ControllerCanBeCalibratedDelegate();

    public enum BatteryStatus
    {
        BS_FULL,
        BS_66_PERCENT,
        BS_33_PERCENT,
        BS_CRITICALLY_LOW,
        BS_UNKNOWN
    }

    /// <summary>Raised once per connection, when the controller's first data has arrived.</summary>
    public event ControllerCanBeCalibratedDelegate OnControllerCanBeCalibrated;

    public bool showgui;
    public bool isDeviceConnected;
    public bool bDataReceived;

    private byte CachedGameID = BluetoothInterfaceCodes.UNIVERSAL_CODE;
    private byte DeviceGameID = BluetoothInterfaceCodes.UNIVERSAL_CODE;
    private Quaternion Orientation = Quaternion.identity;
    private bool CalibrationPending;
    private BatteryStatus Battery = BatteryStatus.BS_UNKNOWN;

    // The controller runs an older application image than the one the game ships; its bootloader is current.
    private const byte ShippedBootloaderVersion = 1, ShippedFirmwareVersion = 2;
    private byte DeviceBootloaderVersion = 1, DeviceFirmwareVersion = 1;

    /// <summary>Restarted in its bootloader (DFU mode), where a firmware update can find it.</summary>
    internal bool InBootMode { get; private set; }

    private static ToyBLE Live;

    public static ToyBLE Instance
    {
        get
        {
            if (Live == null) Live = FindObjectOfType<ToyBLE>();
            return Live;
        }
    }

    public void SetCachedGameID(byte gameID)
    {
        CachedGameID = gameID;
        EngineHost.Report("controller", "cached game ID " + gameID);
    }

    /// <summary>The ID the connected controller reports, else the cached one.</summary>
    public byte GetGameID() => isDeviceConnected ? DeviceGameID : CachedGameID;

    public Quaternion GetGyro() => Orientation;

    public BatteryStatus GetBatteryStatus() => Battery;

    public bool IsBootloaderUpdateAvailable() => isDeviceConnected && DeviceBootloaderVersion < ShippedBootloaderVersion;
    public bool IsFirmwareUpdateAvailable() => isDeviceConnected && DeviceFirmwareVersion < ShippedFirmwareVersion;

    /// <summary>Signals the connected controller to restart in its bootloader.</summary>
    public void SwitchControllerToBootMode()
    {
        EngineHost.Report("controller", "SwitchControllerToBootMode");
        if (isDeviceConnected) InBootMode = true;
    }

    /// <summary>An update has flashed the shipped image; the controller restarts out of boot mode.</summary>
    internal void FirmwareFlashed(bool bootloader)
    {
        if (bootloader) DeviceBootloaderVersion = ShippedBootloaderVersion;
        else DeviceFirmwareVersion = ShippedFirmwareVersion;
        InBootMode = false;
    }

    public void EnableMag() => EngineHost.Report("controller", "EnableMag");
    public void StartMagCal() => EngineHost.Report("controller", "StartMagCal");
    public void EndMagCal() => EngineHost.Report("controller", "EndMagCal");

    /// <summary>Host side: the controller connects; its data arrives from the next frame.</summary>
    public void HostConnect(byte gameID)
    {
        DeviceGameID = gameID;
        isDeviceConnected = true;
        CalibrationPending = true;
        EngineHost.Report("controller", "connected");
    }

    /// <summary>Host side: the controller drops its connection.</summary>
    public void HostDisconnect()
    {
        isDeviceConnected = false;
        bDataReceived = false;
        CalibrationPending = false;
        EngineHost.Report("controller", "disconnected");
    }

    /// <summary>Host side: the battery status the controller reports.</summary>
    public void HostSetBattery(BatteryStatus status) => Battery = status;

    /// <summary>Host side: the controller's orientation from its gyro.</summary>
    public void HostSetOrientation(Quaternion orientation) => Orientation = orientation;

    private void Update()
    {
        if (!isDeviceConnected) return;
        bDataReceived = true;
        if (CalibrationPending)
        {
            CalibrationPending = false;
            OnControllerCanBeCalibrated?.Invoke();
        }
    }
}

public static class BluetoothInterfaceCodes
{
    public const byte UNIVERSAL_CODE = 0xFF;
}
