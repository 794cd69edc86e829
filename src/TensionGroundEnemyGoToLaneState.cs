/*
 * Steers a ground enemy around the lane manager's origin toward a target lane, keeping the
 * distance from that origin it had on entry. Each Tick turns the enemy's position into an angle
 * and picks a fractional lane a little ahead in the crossing, or the middle of the lane once it is
 * in the target lane. It projects that lane back to a world point at the stored depth, snaps the
 * point to the NavMesh and hands it to the AI input. When the point is reached, or cannot be
 * snapped, the state switches to TensionTrickyApproach.
 */
using UnityEngine;

public class TensionGroundEnemyGoToLaneState : TensionGroundEnemyBaseState
{
	/// <summary>
	/// Lane number to reach. Enter overwrites it only when it receives lane params; otherwise the
	/// previous value is kept.
	/// </summary>
	int TargetLane;

	/// <summary>
	/// Fraction of a lane added ahead of the enemy's progress. It is rolled anew each Tick, so the
	/// aim point varies between 0.3 and 0.45 lanes ahead.
	/// </summary>
	FloatRange LaneForwardOffsetRange = new FloatRange(0.3f, 0.45f);

	/// <summary>
	/// Distance from the lane manager's origin, captured once on Enter. Every target point is
	/// placed at this radius.
	/// </summary>
	float LaneDepth;

	public TensionGroundEnemyGoToLaneState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{

	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);

		// Clears any target left by the previous state before this state's Tick sets its own.
		GetAIInput().ClearMoveTarget();
		GetTensionEnemyPhysics().GetNavMeshAgent().updateRotation = true;
		GetTensionEnemy().OnEnteredGoToLaneState();

		TensionEnemyGoToLaneStateParams CastParams = InParams as TensionEnemyGoToLaneStateParams;
		if (CastParams)
		{
			TargetLane = CastParams.TargetLane;
		}

		LaneDepth = (MyPhysics.transform.position - Singleton<LaneManager>.Instance.transform.position).magnitude;
		GetTensionEnemy().animator.SetTrigger("Movement");
	}

	public override void Tick()
	{
		CheckForStuck(2.0f);

		if (GetAIInput())
		{
			Transform LaneTransform = Singleton<LaneManager>.Instance.transform;
			Vector3 CurrentDelta = (MyPhysics.transform.position - LaneTransform.position);
			float CurrentDegree = Mathf.Atan2(CurrentDelta.z, CurrentDelta.x) * Mathf.Rad2Deg;
			// Atan2 gives -180..180. Adding the lane manager's yaw and wrapping keeps the angle in
			// [0, 360), e.g. -30° with a yaw of 0 gives 330°.
			CurrentDegree = Mathf.Repeat(CurrentDegree + LaneTransform.eulerAngles.y, 360.0f);

			int StartingLane = GetTensionEnemy().GetLaneNum();

			float TargetFloatLane = 0.0f;
			// Go toward the target lane
			if (StartingLane != TargetLane)
			{
				// In some rare cases, we need to pick which direction is better to move.
				bool IsPositiveDirection = Singleton<LaneManager>.Instance.GetDirectionToLane(StartingLane, TargetLane) == 1;

				// 0, 1, 2, 3, 4
				// Start: 2
				// End: 1
				// Or
				// Start: 2
				// End: 4
				int EndLane = StartingLane + (IsPositiveDirection ? 1 : -1);
				int LaneOffset = IsPositiveDirection ? 0 : 1;
				// For a positive move the range runs from StartingLane to EndLane, e.g. 2→3 gives
				// lanes 2 to 3. For a negative move both ends shift up by one, e.g. 2→1 gives 3 to
				// 2. The next line scales the range to degrees.
				FloatRange CrossedLaneRange = new FloatRange(StartingLane + LaneOffset, EndLane + LaneOffset);
				CrossedLaneRange *= Singleton<LaneManager>.Instance.GetDegreesPerLane();

				float Offset = LaneForwardOffsetRange.Random;
				// Example for a positive move from lane 2: if InverseLerp returns 0.1 and Offset
				// rolls 0.4, LerpAlpha is 0.5 and TargetFloatLane becomes 2.5.
				float LerpAlpha = CrossedLaneRange.InverseLerp(CurrentDegree) + (IsPositiveDirection ? Offset : -Offset);
				TargetFloatLane = Mathf.LerpUnclamped(StartingLane, EndLane, LerpAlpha);
			}
			else
			{
				// Already in the target lane, so the aim is StartingLane + 0.5, e.g. lane 2 gives
				// 2.5.
				TargetFloatLane = Mathf.LerpUnclamped(StartingLane, StartingLane + 1, 0.50f);
			}

			// Rotates world right by the fractional lane's rotation and scales it by LaneDepth, so
			// the aim point stays on the entry radius.
			Vector3 TargetLaneDepthPosition = LaneTransform.position + Singleton<LaneManager>.Instance.GetLaneInterpRotation(TargetFloatLane) * Vector3.right * LaneDepth;

			NavMeshHit OutHit;
			if (NavMesh.SamplePosition(TargetLaneDepthPosition, out OutHit, GetTensionEnemy().MaxOffNavMeshFixDistance, NavMesh.AllAreas))
			{
				TargetLaneDepthPosition = OutHit.position;
				GizmosImmediate.DrawWireSphere(TargetLaneDepthPosition, 0.69f, "nice");
				// Height is ignored: the enemy's position is lifted to the target's y before
				// measuring.
				float CurrentDistance = Vector3.Distance(WadeUtils.SetY(MyPhysics.transform.position, TargetLaneDepthPosition.y), TargetLaneDepthPosition);
				NavMeshHit OutSnappedHit;
				if (NavMesh.SamplePosition(TargetLaneDepthPosition, out OutSnappedHit, GetTensionEnemy().MaxOffNavMeshFixDistance, NavMesh.AllAreas))
				{
					TargetLaneDepthPosition = OutSnappedHit.position;
					// The state keeps steering only while it is still farther than
					// MaxReachedTargetDistance. Reaching the point, or either sample failing,
					// falls through to the switch below.
					if (CurrentDistance > MaxReachedTargetDistance)
					{
						GetAIInput().UpdateMoveTarget(TargetLaneDepthPosition);
						return;
					}
				}
			}

			GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionTrickyApproach);
		}
	}

	public override void FixedTick()
	{
		base.FixedTick();

		float RunSpeed = GetTensionEnemy().RunAwaySpeed;
		if (GetTensionEnemy().IsRunningTurnAnim())
		{
			RunSpeed *= GetTensionEnemy().TurnMoveSpeedFactor;
		}
		HandleMovement(RunSpeed);
	}

	public override void Exit()
	{
		base.Exit();

		// Leaves no move target behind for the next state.
		GetAIInput().ClearMoveTarget();
	}
}

public class TensionEnemyGoToLaneStateParams : PhysicsStateParams
{
	public int TargetLane = -1;

	public TensionEnemyGoToLaneStateParams(int InTargetLane)
	{
		TargetLane = InTargetLane;
	}
}
