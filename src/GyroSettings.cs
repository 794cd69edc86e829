/*
 * Inspector tuning for the gyrosphere states on top of EntitySettings: boost, turning, lock-on
 * time, steering clamp and camera-alignment curve.
 */
using UnityEngine;

public class GyroSettings : EntitySettings
{
    [Header("Gyro")]
    public float BoostSpeedFactor = 0.5f;
    public float BoostSpeedTime = 2.0f;
    public float TurnDampSpeed = 6.0f;
    public float ForceToTargetTime = 2.0f;

    [Range(0.0f, 90.0f)]
    public float RotationAngleClamp = 60.0f;

    public AnimationCurve TurnSpeedDotCurve = new AnimationCurve();
}
