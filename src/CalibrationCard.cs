/*
 * Runs the controller calibration screen. A coroutine started in Awake waits for the ToyBLE
 * singleton and its connection, enables the magnetometer, then waits for a DPad-down press before
 * revealing LoadMenuGO with the finished text. DPad left and right start and end magnetometer
 * calibration at any moment. MagnetometerIsCalibrating records which was last requested, so the
 * routine can end a running calibration before finishing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CalibrationCard : CacheBehaviour
{
  [SerializeField] private Text CardText;
  [SerializeField] private GameObject LoadMenuGO;

  private bool MagnetometerIsCalibrating;
  /// <summary>
  /// Kept in a field so OnDestroy can unsubscribe it if the card is destroyed while still waiting
  /// for the press.
  /// </summary>
  private InputEvents.ButtonInteractDelegate CalibratePressed;

  private string WaitForControllerText = "Please wait while we calibrate your controller";
  private string WaitForCalibrateText = "Press the Calibrate Button to calibrate while aiming the controller forwards.";
  private string FinishedCalibratingText = "Finished calibrating. Look at the 'Begin' card and hold the Trigger to start the game.";

  private void Awake()
  {
    LoadMenuGO.SetActive(false);
    StartCoroutine(CalibrateRoutine());
  }

  private void Start()
  {
    InputEvents.DPadLeftPressed += DPadLeftPressed;
    InputEvents.DPadRightPressed += DPadRightPressed;
  }

  private void OnDestroy()
  {
    InputEvents.DPadLeftPressed -= DPadLeftPressed;
    InputEvents.DPadRightPressed -= DPadRightPressed;
    InputEvents.DPadDownPressed -= CalibratePressed;
  }

  private void DPadLeftPressed()
  {
    SetMagnetometerCalibration(true);
  }

  private void DPadRightPressed()
  {
    SetMagnetometerCalibration(false);
  }

  private void SetMagnetometerCalibration(bool bShouldCalibrateMagnetometer)
  {
    if (bShouldCalibrateMagnetometer)
    {
      ToyBLE.Instance.StartMagCal();
    }
    else
    {
      ToyBLE.Instance.EndMagCal();
    }
    MagnetometerIsCalibrating = bShouldCalibrateMagnetometer;
  }

  private IEnumerator CalibrateRoutine()
  {
    while (!Singleton < ToyBLE >.DoesExist()) { yield return null; };
    while (!ToyBLE.Instance.isDeviceConnected)
    {
      // Shows the wait text with one, two, then three dots, one second each; the connection is
      // only rechecked after the full three-second cycle.
      for (int tick = 0; tick < 3; ++tick)
      {
        CardText.text = WaitForControllerText;
        for (int j = 0; j <= tick; ++j)
        {
          CardText.text += ".";
        }
        yield return new WaitForSeconds(1.0f);
      }
      yield return null;
    }

    ToyBLE.Instance.EnableMag();

    CardText.text = WaitForCalibrateText;
    bool CalibrateButtonPressed = false;
    // The lambda captures the local flag, letting the event handler end the wait loop below.
    CalibratePressed = () => { CalibrateButtonPressed = true; };
    InputEvents.DPadDownPressed += CalibratePressed;

    while (!CalibrateButtonPressed)
    {
      yield return null;
    }
    InputEvents.DPadDownPressed -= CalibratePressed;

    if (MagnetometerIsCalibrating)
    {
      SetMagnetometerCalibration(false);
    }

    LoadMenuGO.SetActive(true);
    CardText.text = FinishedCalibratingText;
    yield return null;
  }

  public void LoadMenu()
  {
    // Pause is disabled before the main menu scene load starts.
    PauseController.AllowPause(false);
    GameController.GameLoadScene(JWGameController.MainMenuScene);
  }
}
