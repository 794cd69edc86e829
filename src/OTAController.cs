/*
 * Runs an over-the-air firmware update of a Bluetooth controller through the OTAPlugin singleton.
 * EnableOTAUpdate resets state and chooses a bootloader or application file from what ToyBLE
 * reports. ScanAndUpdateController then puts the device into boot mode and starts a scan. Update
 * polls the plugin state every frame, flags failure on a change to the error state, and reacts to
 * scan results. It also tracks progress until the finished state sets FinishedUpdate. Callers read
 * IsFinished and DidFinishSuccesfully to learn the outcome.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class OTAController : MonoBehaviour
{
    /// <summary>
    /// Compared against OTAPlugin.GetErrorCode; only the device-not-found code is tested.
    /// </summary>
    private const int ErrorCode_none = 0;
    private const int ErrorCode_deviceNotFound = 1;

    public  bool                        UsingUI;
    public  Text                        outputText;
    public  Text                        amountCompleteText;
    public  Image                       percentBar;
    public  Text                        batteryText;
    public  Text                        deviceInfoText;
    public  Button                      updateButton;
    private OTAPluginState              state;
    /// <summary>
    /// Last plugin state seen, so change logging and the error flag happen once per transition
    /// rather than every frame.
    /// </summary>
    private OTAPluginState              PluginOldState;

    /// <summary>
    /// The flashed file name is this base plus "_bl" for a bootloader or "_app" for firmware.
    /// </summary>
    private string baseFlashFileName            = VRSEFirmwareFilename.Name;
    private string BootLoaderExt                = "_bl";
    private string FirmwareExt                  = "_app";
    private bool   FinishedUpdate;
    private bool   FailedUpdate;
    /// <summary>
    /// Highest progress fraction seen, 0 to 1, so the bar and text only move forward.
    /// </summary>
    private float  UpdatePercentDone = 0.0f;

    public void EnableOTAUpdate()
    {
        this.enabled    = true;
        ResetState();
        EnableButtons(false);
        OTAPlugin.Instance.InitPlugin();
        // The trailing slash lets the plugin append the file name directly to persistentDataPath.
        OTAPlugin.Instance.SetFirmwarePath(Application.persistentDataPath + "/");

        string OriginalFirmwareName     = string.Empty; 
        string flashFileName            = string.Empty;

        // A pending bootloader update takes precedence over firmware; if neither is available,
        // both names stay empty and are passed to the plugin as such.
        if(Singleton<ToyBLE>.Instance.IsBootloaderUpdateAvailable())
        {
            OriginalFirmwareName        = OTAFirmwareVersionInfo.Bootloader;
            flashFileName               = baseFlashFileName + BootLoaderExt;
        }
        else if(Singleton<ToyBLE>.Instance.IsFirmwareUpdateAvailable())
        {
            byte GameID                     = Singleton<ToyBLE>.Instance.GetGameID();
            // The universal game ID selects the combined firmware name; any other ID selects the
            // game-specific one, with "_app" in both cases.
            if(GameID == BluetoothInterfaceCodes.UNIVERSAL_CODE)
            {
                OriginalFirmwareName        = OTAFirmwareVersionInfo.BothFirmware;
            }
            else
            {
                OriginalFirmwareName        = OTAFirmwareVersionInfo.GameSpecificFirmware;
            }

            flashFileName               = baseFlashFileName + FirmwareExt;
        }

        Debug.Log("EnableOTAUpdate, Game ID: " + Singleton<ToyBLE>.Instance.GetGameID() + " flashFileName: " + flashFileName + " OriginalFirmwareName: " + OriginalFirmwareName);

        FailedUpdate    = false;
        FinishedUpdate  = false;
        OTAPlugin.Instance.SetFirmwareFileName(flashFileName, OriginalFirmwareName);
        UpdatePercentDone = 0.0f;
    }

    private void SetDeviceInfoText(string DeviceInfoText)
    {
        if (UsingUI)
            deviceInfoText.text = DeviceInfoText;
        else
            Debug.Log("SetDeviceInfoText: " + DeviceInfoText);
    }

    private void SetOutputText(string OutputText)
    {
        if (UsingUI)
            outputText.text = OutputText;
        else
            Debug.Log("SetOutputText: " + OutputText);
    }

    public bool IsFinished()
    {
        // Success and failure both count as finished; DidFinishSuccesfully tells them apart.
        return FinishedUpdate || FailedUpdate;
    }

    public bool DidFinishSuccesfully()
    {
        return FinishedUpdate;
    }

    void Update()
    {
        // The plugin returns its state as a number that is cast to OTAPluginState.
        OTAPluginState pluginState = (OTAPluginState)OTAPlugin.Instance.GetState();

        if (pluginState != PluginOldState)
        {
            PluginOldState = pluginState;
            UnityEngine.Debug.Log("========>>>>>>state changed to " + pluginState.ToString());

            // Failure is flagged only on the frame the state turns to error.
            if(PluginOldState == OTAPluginState.State_error)
            {
                FailedUpdate    = true;
                UnityEngine.Debug.Log("OTAPlugin state changed to error. Code:"  + OTAPlugin.Instance.GetErrorCode() + " String: " + OTAPlugin.Instance.GetErrorString());
            }
        }

        switch (pluginState)
        {
            // Polled every frame during the scan; device text is set only once a non-empty name is
            // reported.
            case OTAPluginState.State_scanForDevicesInProgress:
                string newDeviceName = OTAPlugin.Instance.GetDeviceName();
                
                //If we UI, only set text when we successfully find the device
                if (UsingUI && !newDeviceName.Equals(string.Empty))
                    SetDeviceInfoText("Found Device: " + OTAPlugin.Instance.GetDeviceName() + " - " + OTAPlugin.Instance.GetDeviceHardwareAddress());
                break;
            case OTAPluginState.State_scanForDevicesFinished:
                {
                    // A missed device re-enables the button and starts another scan, so scanning
                    // repeats, 3 s per try, until a device is found. Resetting the error code
                    // first keeps this branch from matching again on the next frame of the same
                    // finished state.
                    if (OTAPlugin.Instance.GetErrorCode() == ErrorCode_deviceNotFound)
                    {
                        SetOutputText("No valid device was found.");
                        OTAPlugin.Instance.ResetErrorCode();
                        //If we UI, only reset text when we fail to fine the device
                        SetDeviceInfoText(string.Empty);
                        EnableButtons(true);

                        ScanAndUpdateController();
                    }
                    else if (!OTAPlugin.Instance.CheckFirmwareVersion(baseFlashFileName))
                    {
                        FailedUpdate    = true;
                        SetOutputText("Firmware version wrong.");
                        OTAPlugin.Instance.ResetErrorCode();
                        EnableButtons(true);
                    }
                    else
                    {
                        // This branch only sets a message and the local state field.
                        SetOutputText("Firmware can be updated, starting");
                        state = OTAPluginState.State_firmwareUpdateStart;
                    }
                }
                break;
            case OTAPluginState.State_firmwareUpdateStart:
                UpdatePercentFinished();
                break;
            case OTAPluginState.State_firmwareUpdateInProgress:
                UpdatePercentFinished();
                break;
            // The guard makes completion handling run once while the plugin stays in the finished
            // state.
            case OTAPluginState.State_firmwareUpdateFinished:
                if(!FinishedUpdate)
                {
                    FinishedUpdate = true;
                    SetOutputText("Firmware update complete");
                    EnableButtons();
                    OTAPlugin.Instance.ResetErrorCode();

                    // The bar is emptied once the update completes.
                    percentBar.fillAmount = 0.0f;
                }
                break;
            default:
                break;
        }
    }

    void UpdatePercentFinished()
    {
        // GetPercentDone is a fraction; 0.537 shows as "53%" and fills the bar to 0.537. A lower
        // reading than before is ignored.
        float PercentDone   = OTAPlugin.Instance.GetPercentDone();

        if(PercentDone > UpdatePercentDone)
        {
            UpdatePercentDone       = PercentDone;
            amountCompleteText.text = Mathf.Floor(UpdatePercentDone * 100f) + "%";
            percentBar.fillAmount   = UpdatePercentDone;
        }
    }
    
    

    /// <summary>
    /// Clears the error code, device text and local state and shows "0%"; the bar fill is left as
    /// it is.
    /// </summary>
    void ResetState()
    {
        OTAPlugin.Instance.ResetErrorCode();
        SetDeviceInfoText(string.Empty);
        state = OTAPluginState.State_doNothing;
        amountCompleteText.text = 0 + "%";
    }

    /// <summary>
    /// Called with no argument, it re-enables the update button; it does nothing without UI.
    /// </summary>
    void EnableButtons(bool enabled = true)
    {
        if (UsingUI)
            updateButton.interactable = enabled;
    }

    public void ScanAndUpdateController()
    {
        StartCoroutine(ScanAndUpdateRoutine());
    }

    /// <summary>
    /// The scan starts 3 s after the call: 1 s before the boot-mode command and 2 s after it.
    /// </summary>
    private IEnumerator ScanAndUpdateRoutine()
    {
        yield return new WaitForSeconds(1.0f);

        //Send signal to get the device into DFU mode and OTA ready
        Singleton<ToyBLE>.Instance.SwitchControllerToBootMode();

        yield return new WaitForSeconds(2.0f);

        //Reset the error codes and message, then scan for the device in OTA mode
        OTAPlugin.Instance.ResetErrorCode();
        SetOutputText("Scanning for device in DFU Mode");
        state = OTAPluginState.State_scanForDevicesInProgress;
        OTAPlugin.Instance.ScanForDevices(0);

        // Progress restarts from zero for the new scan.
        UpdatePercentDone = 0.0f;
    }

    /// <summary>
    /// Writes to the plugin's debug text when one is set, and always to the Unity log.
    /// </summary>
    public void Log(string message)
    {
        if (OTAPlugin.Instance.debugText != null)
        {
            OTAPlugin.Instance.debugText.text = message;
        }
        UnityEngine.Debug.Log(message);
    }

    /// <summary>
    /// Disabling stops Update from polling the plugin, but a scan coroutine already started keeps
    /// running, since disabling a component does not stop its coroutines.
    /// </summary>
    public void DisableOTA()
    {
        ResetState();
        this.enabled = false;
    }
}

/// <summary>
/// Names passed to the plugin as the original firmware name in EnableOTAUpdate.
/// </summary>
public class OTAFirmwareVersionInfo
{
    public static string            GameSpecificFirmware    = "GameFirmware";
    public static string            BothFirmware            = "BothFirmware";           
    public static string            Bootloader              = "Bootloader";
}
