/*
 * Shared base for gyrosphere physics states. It gives typed access to input, physics and gyro
 * settings through `as` casts, which yield null for other types. HandleStopping settles the
 * sphere: with no player input on shallow ground it pushes against vertical velocity, and it turns
 * gravity off once the sphere has stayed slow long enough.
 */
using UnityEngine;

[System.Serializable]
public abstract class GyroBaseState : PhysicsStateBase
{
    private float SlowEnoughToStopTimer = 0.0f;
    protected float SmoothYRotation = 0.0f;

    public GyroBaseState(EntityPhysics InEntityPhysics, ActorInput InInput)
        : base(InEntityPhysics, InInput)
    {
    }

    protected PlayerManualInput GetManualInput()
    {
        return MyInput as PlayerManualInput;
    }

    protected GyroPhysics GetGyroPhysics()
    {
        return MyPhysics as GyroPhysics;
    }

    public GyroSettings GetGyroSettings()
    {
        return GetGyroPhysics().GetGyroSettings();
    }
    protected void HandleStopping(Vector2 InputVec)
    {
        // Flatter ground gives a larger dot with up. For example, with MinSlopeDotToStop 0.9,
        // ground tilted about 20° (dot ≈ 0.94) still counts as shallow enough.
        bool isGroundShallowEnoughToStop = MyPhysics.GroundNormalDotUp() > MyPhysics.GetEntitySettings().MinSlopeDotToStop;

        if (GetManualInput() && WadeUtils.IsZero(InputVec) && isGroundShallowEnoughToStop)
        {
            // The force opposes the current vertical velocity, scaled by VerticalStopSpeed, which
            // damps sliding and bouncing while the player gives no input.
            MyPhysics.rigidbody.AddForce(Vector3.up * -MyPhysics.rigidbody.velocity.y * MyPhysics.GetEntitySettings().VerticalStopSpeed);
        }

        if (MyPhysics.rigidbody.velocity.magnitude < MyPhysics.GetEntitySettings().MinSpeedBeforeStopping)
        {
            // The timer is compared before it is incremented, so gravity turns off on the first
            // frame after the slow time exceeds MinSlowedTimeBeforeStopping. Any faster frame
            // resets the timer and turns gravity back on.
            if (SlowEnoughToStopTimer > MyPhysics.GetEntitySettings().MinSlowedTimeBeforeStopping)
            {
                MyPhysics.rigidbody.useGravity = false;
            }

            SlowEnoughToStopTimer += Time.deltaTime;
        }
        else
        {
            SlowEnoughToStopTimer = 0.0f;
            MyPhysics.rigidbody.useGravity = true;
        }
    }
}
