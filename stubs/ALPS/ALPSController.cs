// Stand-in for the ALPS VR SDK's camera rig: the head's heading and the two eye cameras; the host turns the head.
using UnityEngine;

public class ALPSController : MonoBehaviour
{
    public GameObject cameraLeft;
    public GameObject cameraRight;
    public bool DebugScreen;

    /// <summary>The head's yaw in degrees, as the phone's sensors give it.</summary>
    public float GetDeviceHeading() => transform.eulerAngles.y;

    /// <summary>Host side: the head's rotation.</summary>
    public void HostSetHeadRotation(Quaternion rotation) => transform.localRotation = rotation;
}
