/*
 * Lock-on state. Entering with GyroLockedOnStateParams stores the target, makes the rigidbody
 * kinematic and starts a coroutine on the physics component. The coroutine moves and rotates the
 * sphere linearly from its entry pose to the target's pose over ForceToTargetTime, then sets the
 * target pose exactly. Exit stops the coroutine if it is still running. GyroLockedOnStateParams
 * carries the target transform.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GyroLockedOnState : GyroBaseState
{
    private Transform LockOnTarget = null;
    private Coroutine ActiveLockOnRoutine;

    public GyroLockedOnState(EntityPhysics InEntityPhysics, ActorInput InInput)
        : base(InEntityPhysics, InInput)
    {
    }


    public override void Enter(PhysicsStateParams InParams)
    {
        GyroLockedOnStateParams MyLockedParams = InParams as GyroLockedOnStateParams;
        // With any other params type, LockOnTarget keeps the target from an earlier entry.
        if (MyLockedParams)
        {
            LockOnTarget = MyLockedParams.LockOnTarget;
        }

        // Kinematic, so physics does not fight the direct transform writes in the coroutine.
        MyPhysics.rigidbody.isKinematic = true;
        // Re-entering stops the earlier routine, so two routines never write the transform at
        // once.
        if (ActiveLockOnRoutine != null)
        {
            MyPhysics.StopCoroutine(ActiveLockOnRoutine);
        }

        ActiveLockOnRoutine = MyPhysics.StartCoroutine(LockOnRoutine());
    }

    IEnumerator LockOnRoutine()
    {
        Vector3 StartPosition = MyPhysics.transform.position;
        Quaternion StartRotation = MyPhysics.transform.rotation;

        float LockOnTimer = 0.0f;

        // The start pose is captured once, but the target is read on every step, so a moving
        // target is followed. Example: ForceToTargetTime 2 with 0.02 s steps gives 100 steps, with
        // alpha going 0.01, 0.02 … 1.
        while (LockOnTimer < GetGyroSettings().ForceToTargetTime)
        {
            LockOnTimer += Time.fixedDeltaTime;

            float Alpha = LockOnTimer / GetGyroSettings().ForceToTargetTime;

            MyPhysics.transform.position = Vector3.Lerp(StartPosition, LockOnTarget.position, Alpha);
            MyPhysics.transform.rotation = Quaternion.Lerp(StartRotation, LockOnTarget.rotation, Alpha);

            yield return new WaitForFixedUpdate();
        }

        // The final assignment lands exactly on the target pose regardless of rounding in the
        // accumulated timer.
        MyPhysics.transform.position = LockOnTarget.position;
        MyPhysics.transform.rotation = LockOnTarget.rotation;

        ActiveLockOnRoutine = null;
    }

    public override void Exit()
    {
        if (ActiveLockOnRoutine != null)
        {
            MyPhysics.StopCoroutine(ActiveLockOnRoutine);
            ActiveLockOnRoutine = null;
        }
    }
}

public class GyroLockedOnStateParams : PhysicsStateParams
{
    public GyroLockedOnStateParams(Transform InLockOnTarget)
    {
        LockOnTarget = InLockOnTarget;
    }

    public Transform LockOnTarget;
}
