using UnityEngine;

/// <summary>
/// Points its transform the way the controller points: the controller's orientation turned by a
/// base heading, which calibration sets so that the controller's yaw lines up with the head's.
/// </summary>
public class ControlSaber : Singleton<ControlSaber>
{
    private float BaseHeading = 0.0f;

    /// <summary>
    /// Makes the controller's current yaw read as InHeading, the heading the player faces.
    /// </summary>
    public void CalibrateBaseHeading(float InHeading)
    {
        BaseHeading = InHeading - GetControllerYaw();
        Debug.Log("Controller heading calibrated to " + InHeading.ToString("0.0"));
    }

    /// <summary>
    /// Follows a turn of the camera rig; CameraTransformInitializer passes the turn with its sign
    /// flipped (a turn to the right comes in negative).
    /// </summary>
    public void AdjustBaseHeading(float InDeltaDegrees)
    {
        BaseHeading -= InDeltaDegrees;
    }

    private float GetControllerYaw()
    {
        return Singleton<ToyBLE>.Instance.GetGyro().eulerAngles.y;
    }

    private void Update()
    {
        transform.rotation = Quaternion.Euler(0.0f, BaseHeading, 0.0f) * Singleton<ToyBLE>.Instance.GetGyro();
    }
}
