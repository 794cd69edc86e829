using UnityEngine;

/// <summary>
/// Physics of the gyrosphere: a rigidbody driven by the player's manual input. It starts grounded;
/// a sequence trigger can lock it onto a target.
/// </summary>
public class GyroPhysics : EntityPhysics
{
    [SerializeField]
    private GyroSettings Settings = new GyroSettings();

    private void Start()
    {
        PlayerManualInput ManualInput = GetComponent<PlayerManualInput>();
        RegisterState(PhysicsStateType.GyroGrounded, new GyroGroundedState(this, ManualInput));
        RegisterState(PhysicsStateType.GyroLockedOn, new GyroLockedOnState(this, ManualInput));
        ChangeState(PhysicsStateType.GyroGrounded);
    }

    public GyroSettings GetGyroSettings()
    {
        return Settings;
    }

    public override EntitySettings GetEntitySettings()
    {
        return Settings;
    }

    public override ActorSettings GetActorSettings()
    {
        return Settings;
    }

    /// <summary>
    /// Input x is world x and input y world z. The horizontal velocity moves toward input times
    /// speed (MoveSpeed without one) at Acceleration, or at Deceleration to a stop with no input;
    /// in the air both are scaled by AirSpeedFactor. Vertical velocity is left to gravity.
    /// </summary>
    public override void HandleMovement(Vector2 input, float? speed = null, float overrideTurnSpeed = -1)
    {
        Vector3 TargetVelocity = new Vector3(input.x, 0.0f, input.y) * (speed.HasValue ? speed.Value : Settings.MoveSpeed);
        float Rate = input == Vector2.zero ? Settings.Deceleration : Settings.Acceleration;
        if (!IsGrounded)
        {
            Rate *= Settings.AirSpeedFactor;
        }

        Vector3 Velocity = rigidbody.velocity;
        Vector3 Horizontal = new Vector3(Velocity.x, 0.0f, Velocity.z);
        Horizontal += Vector3.ClampMagnitude(TargetVelocity - Horizontal, Rate * Time.deltaTime);
        rigidbody.velocity = new Vector3(Horizontal.x, Velocity.y, Horizontal.z);
    }
}
