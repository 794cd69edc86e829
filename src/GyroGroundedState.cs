/*
 * Grounded driving state. On each physics tick while grounded and under full control, it drives
 * forward at MoveSpeed, scaled during a boost. It steers by mapping the mouse's horizontal value,
 * or the controller's roll when a BLE device is connected, to a yaw within ±RotationAngleClamp
 * around the spawn yaw. The yaw is then eased toward that target at a rate shaped by how closely
 * the lead camera faces the sphere's forward. Without control it moves with zero input; airborne
 * it also re-enables gravity and skips HandleStopping. A boost lasts BoostSpeedTime.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GyroGroundedState : GyroBaseState
{
    private float StartYawOffset;

    protected float TurnSpeedDelta;
    private Coroutine ActiveBoostCoroutine;

    public GyroGroundedState(EntityPhysics InEntityPhysics, ActorInput InInput)
        : base(InEntityPhysics, InInput)
    {
        // The yaw at construction is the centre of the steering range.
        StartYawOffset = InEntityPhysics.transform.eulerAngles.y;
    }

    public override void FixedTick()
    {
        if (MyPhysics.CheckIsGrounded())
        {
            float RotationAngle = 0.0f;
            float Speed = GetGyroSettings().MoveSpeed;
            Vector2 InputVec = Vector2.zero;
            if (MyInput && MyInput.FullControl)
            {
                // ActiveBoostCoroutine is non-null only during the BoostSpeedTime window, so the
                // factor applies only then.
                if (ActiveBoostCoroutine != null)
                {
                    Speed *= GetGyroSettings().BoostSpeedFactor;
                }

                Vector3 InputDir = MyPhysics.transform.TransformDirection(Vector3.forward);
                // Copying z into y means the Vector2 made from this vector keeps the planar x and
                // z components.
                InputDir.y = InputDir.z;
                InputVec = InputDir;

                MyPhysics.HandleMovement(InputDir, Speed);

                // Mouse horizontal −1..1 maps to 0..1. An input other than the player's steers
                // straight ahead (0.5).
                float NormalizedLeftRight = GetManualInput() ? WadeUtils.InverseLerp(-1.0f, 1.0f, GetManualInput().GetMouseHorizontalVector().x) : 0.5f;

                // With a BLE device connected and a controller node present, the controller's up
                // vector dotted with world right (−1..1) replaces the mouse value.
                if (GetManualInput() && GetManualInput().GetControllerNode() && Singleton<ToyBLE>.Instance.isDeviceConnected)
                {
                    float Dot = Vector3.Dot(GetManualInput().GetControllerNode().up, Vector3.right);
                    NormalizedLeftRight = WadeUtils.InverseLerp(-1.0f, 1.0f, Dot);
                }

                float TargetAngle = GetGyroSettings().RotationAngleClamp;
                // Example: with a clamp of 60 and a normalized value of 0.75, Lerp gives 30. A
                // start yaw of 90 then makes the target 120°.
                RotationAngle = Mathf.Lerp(-TargetAngle, TargetAngle, NormalizedLeftRight) + StartYawOffset;

                //fix for turning left while going backwards
                if (Mathf.Abs(RotationAngle - SmoothYRotation) > 180.0f)
                {
                    // Example: a target of 350 with SmoothYRotation 10 differs by 340, so the
                    // target becomes −10 and the lerp covers 20° instead of 340°.
                    if (RotationAngle > 180.0f)
                    {
                        RotationAngle -= 360.0f;
                    }
                    else if (RotationAngle < -180.0f)
                    {
                        RotationAngle += 360.0f;
                    }
                }

                float TurnSpeedDot = Vector3.Dot(GameController.GetLeadCamera().transform.forward, MyPhysics.transform.forward);
                // The dot is clamped to 0..1, so a camera facing sideways or backward uses the
                // curve's value at 0.
                float TurnSpeedDotCurveValue = GetGyroSettings().TurnSpeedDotCurve.Evaluate(Mathf.Clamp01(TurnSpeedDot));
                float Interpolant = GetGyroSettings().TurnDampSpeed * TurnSpeedDotCurveValue;
                // Example: TurnDampSpeed 6, a curve value of 1 and a 0.02 s step move
                // SmoothYRotation 12% of the remaining angle per tick.
                SmoothYRotation = Mathf.Lerp(SmoothYRotation, RotationAngle, Interpolant * Time.deltaTime);

                MyPhysics.transform.rotation = Quaternion.Euler(0.0f, SmoothYRotation, 0.0f);
            }
            else
            {
                MyPhysics.HandleMovement(Vector2.zero);
            }

            HandleStopping(InputVec);
        }
        else
        {
            MyPhysics.HandleMovement(Vector2.zero);
            MyPhysics.rigidbody.useGravity = true;
        }
    }

    private void OnPrimaryPressed()
    {
        // A boost cannot restart while one is running. MyPhysics hosts the coroutine because this
        // state is not a MonoBehaviour.
        if (ActiveBoostCoroutine == null && MyPhysics != null)
        {
            ActiveBoostCoroutine = MyPhysics.StartCoroutine(BoostCoroutine());
        }
    }

    private IEnumerator BoostCoroutine()
    {
        yield return new WaitForSeconds(GetGyroSettings().BoostSpeedTime);
        // Clearing the handle ends the speed factor and allows the next boost.
        ActiveBoostCoroutine = null;
    }
}
