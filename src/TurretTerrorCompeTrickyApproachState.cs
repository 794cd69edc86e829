/*
 * Decides each tick how a ground enemy closes in on the player. While no animation coroutine is
 * running, it tries these in order: an idle animation, a pounce, a random hiding spot, the nearest
 * free jump point, and a zone-entry animation. It then either steers toward a random point in the
 * Danger zone or stands still. A jump-point trip needs a cooldown measured from LastJumpPointTime,
 * a random roll and a low enough wave aggression level. Each state change except the jump-point
 * one returns at once, so that path still runs the movement code below.
 */
using System;
using UnityEngine;
using System.Linq;

public class TurretTerrorCompeTrickyApproachState : TurretTerrorGroundEnemyTrickyApproachState {
	/// <summary>
	/// Time.time of the last jump-point trip; it starts at 0, so the first trip only waits until
	/// Time.time passes the minimum gap.
	/// </summary>
	private float LastJumpPointTime;

	public TurretTerrorCompeTrickyApproachState(EntityPhysics InEntityPhysics, ActorInput InInput)
		: base (InEntityPhysics, InInput) {
	}

	private TurretTerrorCompe GetTurretTerrorCompe() {
		return GetTurretTerrorEnemy() as TurretTerrorCompe;
	}

	/// <summary>
	/// All four conditions must hold. Example: minimum gap 10 s, last trip at 5 s, now 12 s gives 7
	/// &lt; 10, so it fails whatever the other checks say.
	/// </summary>
	private bool CanGoToJumpPoint() {
		bool IsCompePhysics = GetTurretTerrorEnemyPhysics() is TurretTerrorCompePhysics;
		float TimeSinceLastJumpPoint = Time.time - LastJumpPointTime;
		float MinTimeBetweenJumpPoints = GetTurretTerrorCompe().GetMinTimeBetweenJumpPoints();
		// The chance is compared with Random.value as is, not scaled by fixedDeltaTime like the
		// per-second rolls, and a new roll is made on every call.
		float DiceRoll = UnityEngine.Random.value;
		float JumpPointChance = GetTurretTerrorCompe().GetJumpPointChance();
		bool PassedDiceRoll = DiceRoll < JumpPointChance;
		float WaveAggressionLevel = Singleton<WaveManager>.Instance.GetAggressionLevel();
		bool CalmEnough = WaveAggressionLevel < GetTurretTerrorCompe().GetJumpPointWaveAggressionThreshold();
		return IsCompePhysics && TimeSinceLastJumpPoint > MinTimeBetweenJumpPoints && PassedDiceRoll && CalmEnough;
	}

	public override void Tick() {
		base.Tick();

		// The zone is read once per tick and serves both the decisions and the movement choice
		// below.
		TurretTerrorZone CurrentZone = Singleton<TurretTerrorLaneManager>.Instance.GetZoneAtPosition(MyPhysics.transform.position);

		if (ActiveAnimationRoutine == null) {
			Vector3 PlayerPos = GameController.GetLeadCamera().transform.position;
			// The height difference is dropped, so distance and facing are measured on the ground
			// plane only.
			Vector3 ToPlayer = WadeUtils.SetY(PlayerPos - GetTurretTerrorEnemyPhysics().transform.position, 0);
			float DistToPlayer = ToPlayer.magnitude;
			// 1 means facing the player straight on, 0 means the player is to the side, and -1
			// means the player is behind.
			float DotToPlayer = Vector3.Dot(ToPlayer.normalized, GetTurretTerrorEnemy().transform.forward);

			if (GetTurretTerrorEnemy().DoPlayIdleAnimDiceRoll(CurrentZone)) {
				ActiveAnimationRoutine = GetTurretTerrorEnemy().StartCoroutine(PlayIdleAnimationRoutine());
				return;
			}

			if (CanPounce(DistToPlayer, DotToPlayer)) {
				float PounceAmount = GetTurretTerrorEnemy().PounceDistanceRange.InverseLerp(ToPlayer.magnitude);
				GetTurretTerrorEnemyPhysics().ChangeState(PhysicsStateType.TurretTerrorPounce, new TurretTerrorEnemyPounceStateParams(PounceAmount));
				return;
			}

			if (CanGoHide(CurrentZone, DotToPlayer)) {
				// Picks any hiding spot at random, not the nearest one.
				Vector3 HidePos = WadeUtils.Random<TurretTerrorHidingSpot>(Singleton<TurretTerrorLaneManager>.Instance.GetHidingSpots()).transform.position;
				GetTurretTerrorEnemyPhysics().ChangeState(PhysicsStateType.TurretTerrorGoToPoint, new TurretTerrorEnemyGoToPointStateParams(HidePos, GetTurretTerrorEnemy().HideWaitTime));
				return;
			}

			if (CanGoToJumpPoint()) {
				// Skips points marked BeingUsed and takes the closest remaining one;
				// FirstOrDefault gives null when every point is busy or none exist.
				TurretTerrorJumpPoint NearestJumpPoint = Singleton<TurretTerrorLaneManager>.Instance.GetJumpPoints()
					.Where((TurretTerrorJumpPoint jp) => !jp.BeingUsed)
					.OrderBy((TurretTerrorJumpPoint jp) => Vector3.Distance(jp.transform.position, MyPhysics.transform.position))
					.FirstOrDefault();

				if (NearestJumpPoint) {
					// The cooldown restarts only when a point was actually found, so a failed
					// search can be retried on the next tick.
					LastJumpPointTime = Time.time;
					GetTurretTerrorEnemyPhysics().ChangeState(PhysicsStateType.TurretTerrorGoToJumpPoint, new TurretTerrorCompeGoToJumpPointStateParams(NearestJumpPoint));
				}
			} else if (CurrentZone != PrevZone) {
				// Only Stalker to InnerMiddle and InnerMiddle to Danger start an animation, but
				// PrevZone follows every change, so each later transition is judged from the
				// newest zone.
				if (PrevZone == TurretTerrorZone.Stalker && CurrentZone == TurretTerrorZone.InnerMiddle) {
					ActiveAnimationRoutine = GetTurretTerrorEnemy().StartCoroutine(EnterCoverZoneRoutine());
					GetTurretTerrorEnemy().EnterCoverZoneEvent.Invoke();
				} else if (PrevZone == TurretTerrorZone.InnerMiddle && CurrentZone == TurretTerrorZone.Danger) {
					ActiveAnimationRoutine = GetTurretTerrorEnemy().StartCoroutine(EnterDangerZoneRoutine());
					GetTurretTerrorEnemy().EnterDangerZoneEvent.Invoke();
				}

				PrevZone = CurrentZone;
			}
		}

		// While an animation runs, the move target is cleared so the enemy holds still.
		if (ActiveAnimationRoutine != null) {
			GetAIInput().ClearMoveTarget();
		} else if (CurrentZone != TurretTerrorZone.Danger) {
			// A new random Danger-zone point is picked on every tick that the enemy is outside
			// that zone.
			Vector3 MoveTarget = Singleton<TurretTerrorLaneManager>.Instance.GetRandomPointInZone(TurretTerrorZone.Danger);
			// Snaps the target onto the navmesh within MaxOffNavMeshFixDistance; if sampling finds
			// nothing, the raw point is used.
			if (NavMesh.SamplePosition(MoveTarget, out NavMeshHitInfo, GetTurretTerrorEnemy().MaxOffNavMeshFixDistance, NavMesh.AllAreas)) {
				MoveTarget = NavMeshHitInfo.position;
			}

			GetAIInput().UpdateMoveTarget(MoveTarget);
		} else {
			GetAIInput().ClearMoveTarget();
		}
	}
}
