using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The ground approach with one more option: leaping onto a free jump point.
/// </summary>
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
		// All four conditions must hold: this physics type, more than MinTimeBetweenJumpPoints
		// since the last jump, a win on the per-step roll, and wave aggression below the
		// threshold. LastJumpPointTime starts at 0, so the first jump also needs that much game
		// time to have passed.
		return GetTensionEnemyPhysics() is TensionCompePhysics && Time.time - LastJumpPointTime > GetTensionCompe().GetMinTimeBetweenJumpPoints() && UnityEngine.Random.value < GetTensionCompe().GetJumpPointChance() && Singleton<WaveManager>.Instance.GetAggressionLevel() < GetTensionCompe().GetJumpPointWaveAggressionThreshold();
	}

	public override void Tick()
	{
		base.Tick();
		TensionZone zoneAtPosition = Singleton<LaneManager>.Instance.GetZoneAtPosition(MyPhysics.transform.position);
		if (ActiveAnimationRoutine == null)
		{
			Vector3 position = GameController.GetLeadCamera().transform.position;
			Vector3 v = WadeUtils.SetY(position - GetTensionEnemyPhysics().transform.position, 0f);
			float magnitude = v.magnitude;
			float num = Vector3.Dot(v.normalized, GetTensionEnemy().transform.forward);
			// The options are tried in priority order: idle animation, pounce, lane change, hide,
			// jump point, zone change. The jump point branch does not return, so the movement code
			// below still runs on that tick.
			if (GetTensionEnemy().DoPlayIdleAnimDiceRoll(zoneAtPosition))
			{
				ActiveAnimationRoutine = GetTensionEnemy().StartCoroutine(PlayIdleAnimationRoutine());
				return;
			}
			else if (CanPounce(magnitude, num))
			{
				float alpha = GetTensionEnemy().PounceDistanceRange.InverseLerp(v.magnitude);
				GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionPounce, new TensionEnemyPounceStateParams(alpha));
				return;
			}
			else if (CanGoToLane(zoneAtPosition))
			{
				// The integer Range excludes its maximum, so the argument is 1 or 2.
				int laneIndex = GetTensionEnemy().GetNeighborLane(UnityEngine.Random.Range(1, 3));
				GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionGoToLane, new TensionEnemyGoToLaneStateParams(laneIndex));
				return;
			}
			else if (CanGoHide(zoneAtPosition, num))
			{
				Vector3 position2 = WadeUtils.Random(Singleton<LaneManager>.Instance.GetHidingSpots()).transform.position;
				GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionGoToPoint, new TensionEnemyGoToPointStateParams(position2, GetTensionEnemy().HideWaitTime));
				return;
			}
			else if (CanGoToJumpPoint())
			{
				// Picks the nearest unused point. The result is null when every point is in use.
				JumpPoint jumpPoint = (from jp in Singleton<LaneManager>.Instance.GetJumpPoints()
					where !jp.BeingUsed
					orderby Vector3.Distance(jp.transform.position, MyPhysics.transform.position)
					select jp).FirstOrDefault();
				if (jumpPoint)
				{
					// The cooldown restarts only when a point was found, so a failed search can
					// retry on the next tick.
					LastJumpPointTime = Time.time;
					GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionGoToJumpPoint, new TensionCompeGoToJumpPointStateParams(jumpPoint));
				}
			}
			else if (zoneAtPosition != PrevZone)
			{
				// Only the inward moves from Stalker to InnerMiddle and from InnerMiddle to Danger
				// play an animation. PrevZone updates on any change.
				if (PrevZone == TensionZone.Stalker && zoneAtPosition == TensionZone.InnerMiddle)
				{
					ActiveAnimationRoutine = GetTensionEnemy().StartCoroutine(EnterCoverZoneRoutine());
					GetTensionEnemy().EnterCoverZoneEvent.Invoke();
				}
				else if (PrevZone == TensionZone.InnerMiddle && zoneAtPosition == TensionZone.Danger)
				{
					ActiveAnimationRoutine = GetTensionEnemy().StartCoroutine(EnterDangerZoneRoutine());
					GetTensionEnemy().EnterDangerZoneEvent.Invoke();
				}
				PrevZone = zoneAtPosition;
			}
		}
		// It stands still while an animation plays or while in the Danger zone. Otherwise it heads
		// for the camera position, snapped to the navmesh.
		if (ActiveAnimationRoutine != null)
		{
			GetAIInput().ClearMoveTarget();
		}
		else if (zoneAtPosition != TensionZone.Danger)
		{
			Vector3 position3 = GameController.GetLeadCamera().transform.position;
			if (NavMesh.SamplePosition(position3, out NavMeshHitInfo, GetTensionEnemy().MaxOffNavMeshFixDistance, NavMesh.AllAreas))
			{
				position3 = NavMeshHitInfo.position;
			}
			GetAIInput().UpdateMoveTarget(position3);
		}
		else
		{
			GetAIInput().ClearMoveTarget();
		}
	}
}
