/*
 * Shared per-frame and per-physics-step work for tension ground enemy states. Tick forces a lane
 * change after too long in one lane, unless the mission is complete or the subclass opts out.
 * FixedTick eases the animator's move speed toward the agent's speed, aims the head toward the
 * lead camera and times how long the enemy has been below minimum speed. Subclasses call
 * HandleMovement to move and to stop on slopes or when slow. CheckForWideTurn chooses between a
 * turn animation and agent rotation, and CheckForStuck sends an enemy that stayed slow too long to
 * a random hiding spot.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TensionGroundEnemyBaseState : PhysicsStateBase
{
    /// <summary>
    /// The largest change in the animator's MoveSpeed per physics step.
    /// </summary>
    private const float SpeedAdjust = 0.03f;

    /// <summary>
    /// Drives gravity in HandleMinSpeedStopping. It is separate from BelowMinSpeedTimer, which
    /// drives stuck detection.
    /// </summary>
    protected float SlowEnoughToStopTimer = 0f;

    protected int PrevLane = 0;
    protected float TimeInCurrentLane = 0f;

    /// <summary>
    /// Null until the first SetMoveSpeed call, which takes the target speed as it is.
    /// </summary>
    private float? CurrentMoveSpeed = null;
    private float BelowMinSpeedTimer = 0f;

    protected NavMeshHit NavMeshHitInfo;
    protected float MaxReachedTargetDistance = 0.45f;

    public bool IsGrounded { get; set; }


    public TensionGroundEnemyBaseState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput) {}

    protected ActorAIInput GetAIInput()
    {
        return MyInput as ActorAIInput;
    }

    protected TensionGroundEnemyPhysics GetTensionEnemyPhysics()
    {
        return MyPhysics as TensionGroundEnemyPhysics;
    }

    protected TensionGroundEnemy GetTensionEnemy()
    {
        return GetTensionEnemyPhysics().GetTensionEnemy();
    }

    public override void Tick()
    {
        GameStateBase CurrentState = GameStateManager.GetCurrentState();
        if (CurrentState.GetMissionIsCompleted())
        {
            return;
        }

        if (ShouldChangeLaneIfInSameLaneForTooLong())
        {
            ChangeLaneIfInSameLaneForTooLong();
        }
    }

    protected virtual bool ShouldChangeLaneIfInSameLaneForTooLong()
    {
        return true;
    }

    private void ChangeLaneIfInSameLaneForTooLong()
    {
        if (GetTensionEnemy().WasRecentlyInGoToLaneState())
        {
            return;
        }

        // Time accumulates only while the lane equals PrevLane; a new lane is remembered and the
        // time restarts. After MaxTimeInLane the time restarts too and the enemy moves one or two
        // lanes over, since Random.Range with int bounds excludes 3.
        int LaneNum = LaneManager.Instance.GetLaneAtPosition(MyPhysics.transform.position);
        if (LaneNum == PrevLane)
        {
            TimeInCurrentLane += Time.deltaTime;
            if (TimeInCurrentLane > GetTensionEnemy().MaxTimeInLane)
            {
                TimeInCurrentLane = 0f;
                int NewLane = GetTensionEnemy().GetNeighborLane(UnityEngine.Random.Range(1, 3));
                GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionGoToLane, new TensionEnemyGoToLaneStateParams(NewLane));
            }
        }
        else
        {
            PrevLane = LaneNum;
            TimeInCurrentLane = 0f;
        }
    }

    public override void FixedTick()
    {
        UpdateMoveSpeed();
        UpdateHeadAngle();

        if (ShouldUpdateBelowMinSpeedTimer())
        {
            UpdateBelowMinSpeedTimer();
        }
    }

    protected virtual bool ShouldUpdateBelowMinSpeedTimer()
    {
        return true;
    }

    private void UpdateMoveSpeed()
    {
        Vector3 NavMeshVelocity = GetTensionEnemyPhysics().GetNavMeshAgent().velocity;
        Vector3 NavMeshVelocityPlanar = NavMeshVelocity.SetY(0f);
        float AgentSpeed = NavMeshVelocityPlanar.magnitude;

        float Scale = GetTensionEnemy().AnimSpeedScale;
        // Planar speed is scaled, then clamped to 0..1. For example, 1 m/s at scale 0.7 gives 0.7,
        // while 4 m/s gives 2.8, which is clamped to 1.
        float TargetSpeed = Mathf.Clamp(AgentSpeed * Scale, 0f, 1f);

        SetMoveSpeed(TargetSpeed);
    }

    private void UpdateHeadAngle()
    {
        var leadCamPos = GameController.GetLeadCamera().transform.position;
        Vector3 cameraDirOnPlanes = (leadCamPos - MyPhysics.transform.position).SetY(0f);
        // +1 when the camera is straight to the right, -1 when it is straight to the left, 0 when
        // it is ahead or behind.
        float rightness = Vector3.Dot(MyPhysics.transform.right, cameraDirOnPlanes.normalized);
        GetTensionEnemy().animator.SetFloat("HeadAngle", rightness);
    }

    protected void CheckForWideTurn(Vector3 TargetPos)
    {
        Vector3 diff = (TargetPos - GetTensionEnemy().transform.position).SetY(0f);
        Vector3 dinoForward = GetTensionEnemy().transform.forward.SetY(0f);
        float dotFacingVel = Vector3.Dot(dinoForward.normalized, diff.normalized);
        if (dotFacingVel < -0.1f) //takes a particularly wide turn
        {
            Vector3 dinoRight = GetTensionEnemy().transform.right.SetY(0f);
            float dotRightVel = Vector3.Dot(dinoRight.normalized, diff.normalized);
            // dotFacingVel is negative here, so the sign comes from the side. A target behind and
            // slightly right gives about +1, behind and slightly left about -1, and targets more
            // to the side give smaller magnitudes.
            float turnRightness = dotFacingVel * -Mathf.Sign(dotRightVel);
            // The agent stops rotating so that the Turn animation's root motion, applied in
            // OnAnimatorMove, turns the body.
            GetTensionEnemyPhysics().GetNavMeshAgent().updateRotation = false;
            GetTensionEnemy().animator.SetTrigger("Turn");
            GetTensionEnemy().animator.ResetTrigger("Movement");
            GetTensionEnemy().animator.SetFloat("TurnRightness", turnRightness);
        }
        else
        {
            GetTensionEnemyPhysics().GetNavMeshAgent().updateRotation = true;
            GetTensionEnemy().animator.SetTrigger("Movement");
        }
    }

    /// <summary>
    /// MoveSpeed: 0-1
    /// </summary>
    protected virtual void HandleMovement(float MoveSpeed, float TurnSpeedOverride = -1f)
    {
        IsGrounded = MyPhysics.CheckIsGrounded();
        if (IsGrounded)
        {
            if (MyInput && MyInput.FullControl)
            {
                MyPhysics.HandleMovement(GetAIInput().GetMoveVec(), MoveSpeed, TurnSpeedOverride);
            }
            else // When player stunbatons a raptor in leadership, while running, the move speed is 0 but it's movement state's job to detect and change to Idle
            {
                MyPhysics.HandleMovement(Vector2.zero);
            }
            HandleSlopeStopping();
            HandleMinSpeedStopping();
        }
        else
        {
            // In the air, gravity is turned back on, undoing HandleMinSpeedStopping.
            MyPhysics.rigidbody.useGravity = true;
        }
    }

    private void HandleSlopeStopping()
    {
        if (IsOnShallowEnoughSlopeToStop())
        {
            // This force opposes vertical velocity. It is applied only when there is no move input
            // and the ground normal is close enough to straight up.
            Vector3 VelocityCancelForce = Vector3.up * -MyPhysics.rigidbody.velocity.y * MyPhysics.GetEntitySettings().VerticalStopSpeed;
            MyPhysics.rigidbody.AddForce(VelocityCancelForce);
        }
    }

    private void UpdateBelowMinSpeedTimer()
    {
        if (IsBelowMinSpeed())
        {
            BelowMinSpeedTimer += Time.fixedDeltaTime;
        }
        else
        {
            BelowMinSpeedTimer = 0f;
        }
    }

    protected void ResetBelowMinSpeedTimer()
    {
        BelowMinSpeedTimer = 0f;
    }

    protected float GetBelowMinSpeedTimer()
    {
        return BelowMinSpeedTimer;
    }

    protected void CheckForStuck(float StuckTime = 5f)
    {
        if (GetBelowMinSpeedTimer() > StuckTime)
        {
            // Reset first so the stuck check does not fire again on the next step.
            ResetBelowMinSpeedTimer();

            Vector3 HidingSpotPos = LaneManager.Instance.GetHidingSpots().Random().transform.position;
            GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionGoToPoint, new TensionEnemyGoToPointStateParams(HidingSpotPos, GetTensionEnemy().HideWaitTime));
        }
    }

    private void HandleMinSpeedStopping()
    {
        if (IsBelowMinSpeed())
        {
            if (SlowEnoughToStopTimer > MyPhysics.GetEntitySettings().MinSlowedTimeBeforeStopping)
            {
                // Gravity is switched off only after the enemy has stayed slow for longer than
                // MinSlowedTimeBeforeStopping.
                MyPhysics.rigidbody.useGravity = false;
            }
            SlowEnoughToStopTimer += Time.deltaTime;
        }
        else
        {
            SlowEnoughToStopTimer = 0f;
            MyPhysics.rigidbody.useGravity = true;
        }
    }

    private bool IsBelowMinSpeed()
    {
        return GetSpeed() < GetMinSpeed();
    }

    private float GetMinSpeed()
    {
        return MyPhysics.GetEntitySettings().MinSpeedBeforeStopping;
    }

    private float GetSpeed()
    {
        // Full 3D agent speed, unlike the planar speed that UpdateMoveSpeed uses.
        return GetTensionEnemyPhysics().GetNavMeshAgent().velocity.magnitude;
    }

    private bool IsOnShallowEnoughSlopeToStop()
    {
        float? GroundNormalDot = MyPhysics.GroundNormalDotUp();
        // A missing ground normal counts as too steep to stop.
        bool ShallowEnoughToStop = GroundNormalDot.HasValue ? GroundNormalDot.Value > MyPhysics.GetEntitySettings().MinSlopeDotToStop : false;
        return GetAIInput() && GetAIInput().GetMoveVec().IsZero() && ShallowEnoughToStop;
    }

    protected override void OnFail()
    {
        base.OnFail();

        // Only in endless mode does a failure send the enemy to die.
        if (GameStateManager.GetCurrentState().IsEndless())
        {
            var tensionPhysics = GetTensionEnemyPhysics();
            if (tensionPhysics != null)
            {
                tensionPhysics.ChangeState(PhysicsStateType.TensionGoDie);
            }
        }
    }

    private void SetMoveSpeed(float TargetSpeed)
    {
        if (CurrentMoveSpeed == null)
        {
            CurrentMoveSpeed = TargetSpeed;
        }
        else
        {
            float DiffSpeed = TargetSpeed - CurrentMoveSpeed.Value;
            // Gaps of 0.03 or less are left alone, and the animator is updated only when a step is
            // taken. For example, going from 0.5 toward 1.0, the speed reaches 0.98 after 16 steps
            // and stays there.
            if (Mathf.Abs(DiffSpeed) > SpeedAdjust)
            {
                if (DiffSpeed > 0f)
                {
                    CurrentMoveSpeed += SpeedAdjust;
                }
                else if (DiffSpeed < 0f)
                {
                    CurrentMoveSpeed -= SpeedAdjust;
                }

                GetTensionEnemyPhysics().animator.SetFloat("MoveSpeed", CurrentMoveSpeed.Value);
            }
        }
    }
}
