/*
 * Waits for the ToyBLE device, then plays each haptic from Haptic1 through BM_AttackQTE in turn,
 * four seconds apart, and starts over.
 */
using UnityEngine;
using System.Collections;

public class ForceFeedbackTest : MonoBehaviour
{
  // Use this for initialization
  void Start ()
  {
    StartCoroutine(WaitForConnection());
  }

  private IEnumerator WaitForConnection()
  {
    // Either flag being set ends the wait.
    while (!ToyBLE.Instance.isDeviceConnected && !ToyBLE.Instance.bDataReceived)
    {
      Debug.Log("Waiting for bluetooth device connection");
      yield return 0;
    }
    StartCoroutine(StartForceFeedbackTest());
  }

  private IEnumerator StartForceFeedbackTest()
  {
    HapticFeedbackID HapticID = HapticFeedbackID.Haptic1;
    while(true)
    {
      bool Reset = HapticID == HapticFeedbackID.BM_AttackQTE;
      Debug.Log("PlayHaptic: " + HapticID);
      Haptics.PlayHaptic(HapticID);
      if (Reset)
      {
        HapticID = HapticFeedbackID.Haptic1;
      }
      else
      { 
        // Steps to the next underlying enum value, so the sequence follows the enum's numbering.
        HapticID++;
      }
      yield return new WaitForSeconds(4.0f);
    }
  }

  // Update is called once per frame
  void Update ()
  {
	
  }
}
