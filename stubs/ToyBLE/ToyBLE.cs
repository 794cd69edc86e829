// Stand-in for the ToyBLE SDK of the Bluetooth stun-baton controller, driven by the host (connect, orientation).
using UnityEngine;

public class ToyBLE : MonoBehaviour
{
    public delegate void ControllerCanBeCalibratedDelegate();

    /// <summary>Raised once per connection, when the controller's first data has arrived.</summary>
    public event ControllerCanBeCalibratedDelegate OnControllerCanBeCalibrated;

    public bool showgui;
    public bool isDeviceConnected;
    public bool bDataReceived;

    private byte CachedGameID = BluetoothInterfaceCodes.UNIVERSAL_CODE;
    private byte DeviceGameID = BluetoothInterfaceCodes.UNIVERSAL_CODE;
    private Quaternion Orientation = Quaternion.identity;
    private bool CalibrationPending;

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
