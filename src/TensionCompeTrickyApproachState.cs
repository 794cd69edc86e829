/*
 * Extends the ground enemy's tricky approach with an occasional trip to a jump point. While no
 * animation routine runs, each Tick tries its options in a fixed order and takes the first that
 * applies: idle animation, pounce, lane change, hiding, jump point, then zone-entry reactions. It
 * then steers toward the lead camera on the navmesh, or stands still during an animation or in the
 * Danger zone.
 */
using System;
using System.Linq;
using UnityEngine;

public class TensionCompeTrickyApproachState : TensionGroundEnemyTrickyApproachState
{
	private float LastJumpPointTime;

	public TensionCompeTrickyApproachState(EntityPhysics InEntityPhysics, ActorInput InInput)
		: base(InEntityPhysics, InInput)
	{
	}

	private TensionCompe GetTensionCompe()
	{
		return GetTensionEnemy() as TensionCompe;
	}

	private bool CanGoToJumpPoint()
	{
		// All four must hold: the physics is a TensionCompePhysics, more than
		// MinTimeBetweenJumpPoints seconds have passed since the last pick, a random roll of
		// GetJumpPointChance wins, and the wave's aggression is below the Compe's threshold. With
		// the defaults, the check first passes 10 s after the last pick, then the roll wins about
		// 0.2% of calls at a 0.02 s step.
		return GetTensionEnemyPhysics() is TensionCompePhysics && Time.time - LastJumpPointTime > GetTensionCompe().GetMinTimeBetweenJumpPoints() && UnityEngine.Random.value < GetTensionCompe().GetJumpPointChance() && Singleton<WaveManager>.Instance.GetAggressionLevel() < GetTensionCompe().GetJumpPointWaveAggressionThreshold();
	}

	public override void Tick()
	{
		base.Tick();
		TensionZone CurrentZone = Singleton<LaneManager>.Instance.GetZoneAtPosition(MyPhysics.transform.position);
		if (ActiveAnimationRoutine == null)
		{
			Vector3 CameraPos = GameController.GetLeadCamera().transform.position;
			Vector3 ToCamera = WadeUtils.SetY(CameraPos - GetTensionEnemyPhysics().transform.position, 0f);
			float ToCameraDist = ToCamera.magnitude;
			float ForwardDotToPlayer = Vector3.Dot(ToCamera.normalized, GetTensionEnemy().transform.forward);
			if (GetTensionEnemy().DoPlayIdleAnimDiceRoll(CurrentZone))
			{
				ActiveAnimationRoutine = GetTensionEnemy().StartCoroutine(PlayIdleAnimationRoutine());
				return;
			}
			else if (CanPounce(ToCameraDist, ForwardDotToPlayer))
			{
				float PounceAlpha = GetTensionEnemy().PounceDistanceRange.InverseLerp(ToCamera.magnitude);
				GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionPounce, new TensionEnemyPounceStateParams(PounceAlpha));
				return;
			}
			else if (CanGoToLane(CurrentZone))
			{
				// Integer Random.Range excludes the upper bound, so the argument is 1 or 2.
				int TargetLane = GetTensionEnemy().GetNeighborLane(UnityEngine.Random.Range(1, 3));
				GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionGoToLane, new TensionEnemyGoToLaneStateParams(TargetLane));
				return;
			}
			else if (CanGoHide(CurrentZone, ForwardDotToPlayer))
			{
				Vector3 HidePos = WadeUtils.Random(Singleton<LaneManager>.Instance.GetHidingSpots()).transform.position;
				GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionGoToPoint, new TensionEnemyGoToPointStateParams(HidePos, GetTensionEnemy().HideWaitTime));
				return;
			}
			else if (CanGoToJumpPoint())
			{
				// Picks the nearest point not marked BeingUsed; with none free, FirstOrDefault
				// gives null and the state stays as it is.
				JumpPoint NearestJumpPoint = (from jp in Singleton<LaneManager>.Instance.GetJumpPoints()
					where !jp.BeingUsed
					orderby Vector3.Distance(jp.transform.position, MyPhysics.transform.position)
					select jp).FirstOrDefault();
				if (NearestJumpPoint)
				{
					// Stamped only when a point is actually taken, so a failed search does not
					// restart the cooldown.
					LastJumpPointTime = Time.time;
					GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionGoToJumpPoint, new TensionCompeGoToJumpPointStateParams(NearestJumpPoint));
				}
			}
			else if (CurrentZone != PrevZone)
			{
				// Only these two inward moves play a reaction; PrevZone still updates on any
				// change, so a move from Stalker straight to Danger plays none.
				if (PrevZone == TensionZone.Stalker && CurrentZone == TensionZone.InnerMiddle)
				{
					ActiveAnimationRoutine = GetTensionEnemy().StartCoroutine(EnterCoverZoneRoutine());
					GetTensionEnemy().EnterCoverZoneEvent.Invoke();
				}
				else if (PrevZone == TensionZone.InnerMiddle && CurrentZone == TensionZone.Danger)
				{
					ActiveAnimationRoutine = GetTensionEnemy().StartCoroutine(EnterDangerZoneRoutine());
					GetTensionEnemy().EnterDangerZoneEvent.Invoke();
				}
				PrevZone = CurrentZone;
			}
		}
		if (ActiveAnimationRoutine != null)
		{
			GetAIInput().ClearMoveTarget();
		}
		else if (CurrentZone != TensionZone.Danger)
		{
			Vector3 MoveTarget = GameController.GetLeadCamera().transform.position;
			if (NavMesh.SamplePosition(MoveTarget, out NavMeshHitInfo, GetTensionEnemy().MaxOffNavMeshFixDistance, NavMesh.AllAreas))
			{
				MoveTarget = NavMeshHitInfo.position;
			}
			GetAIInput().UpdateMoveTarget(MoveTarget);
		}
		else
		{
			GetAIInput().ClearMoveTarget();
		}
	}
}
