/*
 * A serializable set of tuning values for entity movement, slide prevention, hit-reaction wall
 * checks, model facing and jumping, extending ActorSettings. It holds data only, so each value's
 * effect depends on the code that reads it.
 */
using System;
using UnityEngine;

[Serializable]
public class EntitySettings : ActorSettings
{
    [Header("Movement")]
    public float MoveSpeed = 4.5f;
    public float Acceleration = 30.0f;
    public float Deceleration = 250.0f;
    public float AirSpeedFactor = 0.75f;
    public float AirFriction = 10.0f;
    public float GroundFriction = 30.0f;
    public float GroundInvoluntaryFriction = 20.0f;
    public float AirInvoluntaryFriction = 20.0f;
    public float MaxInvoluntarySpeed = 8.0f;
    public Vector3 PhysicalTerminalVelocity = new Vector3(50.0f, 50.0f , 50.0f);

    [Header("Slide Prevention")] public float VerticalStopSpeed = 15.0f;
    public float MinSpeedBeforeStopping = 1.3f;
    public float MinSlowedTimeBeforeStopping = 0.1f;
    public float MinSlopeDotToStop = 0.8f;
    /// <summary>
    /// Starts with no keys until set in the inspector.
    /// </summary>
    public AnimationCurve InvoluntaryVelocityControlCurve = new AnimationCurve();

    [Header("Involuntary Force")]
    public float HitReactWallCheckDistance = 0.55f;
    /// <summary>
    /// A new LayerMask has the value 0, which matches no layers until layers are assigned.
    /// </summary>
    public LayerMask HitReactWallCheckLayer = new LayerMask();

    [Header("Model Info")]
    public bool LookInMoveDirection = true;
    public float ModelTurnSpeed = 7.0f;
    public float LookDirIntentionWeight = 0.7f;

    [Header("Jumping")]
    public float JumpForce = 6.0f;
}
