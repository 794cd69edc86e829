/*
 * Shared base for ground enemy physics states. Each FixedTick eases the animator's MoveSpeed
 * toward the agent's flat speed, points the head parameter at the player and counts time spent
 * below the minimum speed. Subclasses call HandleMovement to drive the physics body,
 * CheckForWideTurn to play a turn animation for targets behind, and CheckForStuck to send the
 * enemy to a hiding spot after 5 s of standing still. HandleMovement also toggles gravity so the
 * body can rest on slopes.
 */
using System;
using UnityEngine;

[Serializable]
public class TurretTerrorGroundEnemyBaseState : PhysicsStateBase {

	/// <summary>
	/// The most that MoveSpeed can change per FixedTick; going from 0 to 1 takes about 34 steps.
	/// </summary>
	private const float SpeedAdjust = 0.03f;

	protected NavMeshHit NavMeshHitInfo = new NavMeshHit();

	protected float MaxReachedTargetDistance = 0.45f;
	
	/// <summary>
	/// Null until the first update, so the first speed is taken as is rather than eased in.
	/// </summary>
	private float? CurrentMoveSpeed;
	/// <summary>
	/// Advanced with Time.deltaTime in HandleMinSpeedStopping, separately from BelowMinSpeedTimer.
	/// </summary>
	protected float SlowEnoughToStopTimer;

	/// <summary>
	/// Seconds of consecutive FixedTicks spent below the minimum speed; any faster step resets it
	/// to 0.
	/// </summary>
	private float BelowMinSpeedTimer;

	public TurretTerrorGroundEnemyBaseState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput) {

	}

	public bool IsGrounded {
		get; set;
	}

	protected ActorAIInput GetAIInput() {
		return (ActorAIInput) MyInput;
	}

	protected TurretTerrorGroundEnemyPhysics GetTurretTerrorEnemyPhysics() {
		return (TurretTerrorGroundEnemyPhysics) MyPhysics;
	}

	protected TurretTerrorGroundEnemy GetTurretTerrorEnemy() {
		return GetTurretTerrorEnemyPhysics().GetTurretTerrorEnemy();
	}

	public override void FixedTick() {
		UpdateMoveSpeed();

		UpdateHeadAngle();

		UpdateBelowMinSpeedTimer();
	}

	private void UpdateBelowMinSpeedTimer() {
		if (IsBelowMinSpeed()) {
			BelowMinSpeedTimer += Time.fixedDeltaTime;
		} else {
			BelowMinSpeedTimer = 0;
		}
	}

	protected void ResetBelowMinSpeedTimer() {
		BelowMinSpeedTimer = 0;
	}

	protected void CheckForStuck() {
		// Only acts when subclasses call it. The enemy is sent to a random hiding spot and the
		// timer is reset, so it does not fire again at once.
		if (GetBelowMinSpeedTimer() > 5) {
			ResetBelowMinSpeedTimer();
			TurretTerrorHidingSpot NewHidingSpot = WadeUtils.Random<TurretTerrorHidingSpot>(Singleton<TurretTerrorLaneManager>.Instance.GetHidingSpots());
			GetTurretTerrorEnemyPhysics().ChangeState(PhysicsStateType.TurretTerrorGoToPoint, new TurretTerrorEnemyGoToPointStateParams(NewHidingSpot.transform.position, GetTurretTerrorEnemy().HideWaitTime));
		}
	}

	protected float GetBelowMinSpeedTimer() {
		return BelowMinSpeedTimer;
	}

	private void UpdateMoveSpeed() {
		Vector3 MoveVector = GetTurretTerrorEnemyPhysics().GetNavMeshAgent().velocity;
		Vector3 MoveVector2D = WadeUtils.SetY(MoveVector, 0);
		float DesiredSpeed = MoveVector2D.magnitude;

		float Scale = GetTurretTerrorEnemy().AnimSpeedScale;
		// With AnimSpeedScale 0.7, an agent speed of 1 gives 0.7, and 4 gives 2.8, which is
		// clamped to 1.
		float AnimMoveSpeed = Mathf.Clamp(DesiredSpeed * Scale, 0, 1);

		SetMoveSpeed(AnimMoveSpeed);
	}

	private void UpdateHeadAngle() {
		Vector3 PlayerPos = GameController.GetLeadCamera().transform.position;
		Vector3 TargetDir = WadeUtils.SetY(PlayerPos - MyPhysics.transform.position, 0);

		// +1 means the player is to the right, -1 to the left, and 0 straight ahead or behind.
		float TargetDirDot = Vector3.Dot(MyPhysics.transform.right, TargetDir.normalized);

		GetTurretTerrorEnemy().animator.SetFloat("HeadAngle", TargetDirDot);
	}

	protected void CheckForWideTurn(Vector3 TargetPos) {
		Vector3 DirToTarget = WadeUtils.SetY(TargetPos - GetTurretTerrorEnemy().transform.position, 0);

		Vector3 MyForwardDir = WadeUtils.SetY(GetTurretTerrorEnemy().transform.forward, 0);

		float FacingDot = Vector3.Dot(MyForwardDir.normalized, DirToTarget.normalized);

		// -0.1 means the target is more than about 96 degrees from facing. Example: a target
		// straight behind gives FacingDot -1 and RightDirDot 0. Mathf.Sign(0) is 1, so
		// CorrectFacingDot is 1.
		if (FacingDot < -0.1f) {
			Vector3 MyRightDir = WadeUtils.SetY(GetTurretTerrorEnemy().transform.right, 0);
			float RightDirDot = Vector3.Dot(MyRightDir.normalized, DirToTarget.normalized);

			// If target is behind me and is on my left, then FacingDot and RightDirDot are the same sign
			// If target is behind me and is on my right, then FacingDot and RightDirDot are opposite signs
			// So multiply FacingDot by sign of RightDirDot to get correct quadrant
			float CorrectFacingDot = FacingDot * -Mathf.Sign(RightDirDot);

			// The agent stops rotating so the turn animation can rotate the body through root
			// motion; OnFinishedTurn turns it back on.
			GetTurretTerrorEnemyPhysics().GetNavMeshAgent().updateRotation = false;

			GetTurretTerrorEnemy().animator.SetTrigger("Turn");
			GetTurretTerrorEnemy().animator.ResetTrigger("Movement");
			GetTurretTerrorEnemy().animator.SetFloat("TurnRightness", CorrectFacingDot);
		} else {
			GetTurretTerrorEnemyPhysics().GetNavMeshAgent().updateRotation = true;
			GetTurretTerrorEnemy().animator.SetTrigger("Movement");
		}
	}

	protected virtual void HandleMovement(float MoveSpeed, float TurnSpeedOverride = -1.0f) {
		IsGrounded = MyPhysics.CheckIsGrounded();

		if (IsGrounded) {
			// Without an input or without FullControl, a zero move vector is sent, so the body is
			// still grounded and slowed but does not steer.
			if (MyInput && MyInput.FullControl) {
				MyPhysics.HandleMovement(GetAIInput().GetMoveVec(), MoveSpeed, TurnSpeedOverride);
			} else {
				MyPhysics.HandleMovement(Vector2.zero);
			}

			HandleSlopeStopping();
			HandleMinSpeedStopping();
		} else {
			// In the air, gravity is always on, whatever the slow-stop logic set before.
			MyPhysics.rigidbody.useGravity = true;
		}
	}

	private void HandleSlopeStopping() {
		if (IsOnShallowEnoughSlopeToStop()) {
			// Pushes against the current vertical velocity, scaled by VerticalStopSpeed, to stop
			// the body drifting up or down on a gentle slope.
			Vector3 StopForce = Vector3.up * -MyPhysics.rigidbody.velocity.y * MyPhysics.GetEntitySettings().VerticalStopSpeed;

			MyPhysics.rigidbody.AddForce(StopForce);
		}
	}

	private void HandleMinSpeedStopping() {
		if (IsBelowMinSpeed()) {
			// Gravity is turned off only after the enemy has been slow for longer than
			// MinSlowedTimeBeforeStopping; any faster frame turns it back on.
			if (SlowEnoughToStopTimer > MyPhysics.GetEntitySettings().MinSlowedTimeBeforeStopping) {
				MyPhysics.rigidbody.useGravity = false;
			}

			SlowEnoughToStopTimer += Time.deltaTime;
		} else {
			SlowEnoughToStopTimer = 0;
			MyPhysics.rigidbody.useGravity = true;
		}
	}

	private bool IsBelowMinSpeed() {
		return GetTurretTerrorEnemyPhysics().GetNavMeshAgent().velocity.magnitude < MyPhysics.GetEntitySettings().MinSpeedBeforeStopping;
	}

	private bool IsOnShallowEnoughSlopeToStop() {
		return (MyInput && WadeUtils.IsZero(GetAIInput().GetMoveVec()) && MyPhysics.GroundNormalDotUp() > MyPhysics.GetEntitySettings().MinSlopeDotToStop);
	}

	private void SetMoveSpeed(float TargetSpeed) {
		// The first call only stores the value and does not write it to the animator.
		if (!CurrentMoveSpeed.HasValue) {
			CurrentMoveSpeed = TargetSpeed;
			return;
		}

		float DiffSpeed = TargetSpeed - CurrentMoveSpeed.Value;
		// Differences of 0.03 or less are ignored, so the animator value can trail the target by
		// up to that much. Example: from 0.5 toward 0.6 it becomes 0.53 this step.
		if (Mathf.Abs(DiffSpeed) > SpeedAdjust) {
			if (DiffSpeed > 0) {
				CurrentMoveSpeed += SpeedAdjust;
			} else if (DiffSpeed < 0) {
				CurrentMoveSpeed -= SpeedAdjust;
			}

			GetTurretTerrorEnemyPhysics().animator.SetFloat("MoveSpeed", CurrentMoveSpeed.Value);
		}
	}
}
