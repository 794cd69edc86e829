/*
 * Raptor version of the tricky approach. After the base tick, while no animation routine runs, it
 * tries these actions in fixed priority order: idle animation, pounce, callout, lane change,
 * surprise approach, hide. It returns as soon as one fires. If none fires, it watches zone changes
 * to play the cover or danger reaction. Finally it steers toward the lead camera, unless an
 * animation is playing or the raptor is in Danger.
 */
using UnityEngine;

public class TensionRaptorTrickyApproachState : TensionGroundEnemyTrickyApproachState {
	public TensionRaptorTrickyApproachState(EntityPhysics InEntityPhysics, ActorInput InInput)
		: base(InEntityPhysics, InInput) {
	}
	
	private TensionRaptor GetTensionRaptor() {
		return GetTensionEnemy() as TensionRaptor; }
	
	/// <summary>
	/// Needs the raptor facing the camera more closely than AttackMinDotToPlayer, the raptor's own
	/// callout conditions, and a random roll against the per-roll chance.
	/// </summary>
	private bool CanCallout(float ForwardDotToPlayer) {
		return ForwardDotToPlayer > GetTensionEnemy().AttackMinDotToPlayer
			&& GetTensionRaptor().CanCallout()
			&& Random.value < GetTensionRaptor().GetCalloutChance();
	}
	
	private bool CanSurpriseApproach(TensionZone CurrentZone, float ForwardDotToPlayer) {
		// Relies on TensionZone ordering, so any zone up to InnerFront qualifies. Compe physics
		// never take this path. A dot above 0.8 means facing within about 37 degrees of the
		// camera.
		return CurrentZone <= TensionZone.InnerFront
			&& !(GetTensionEnemyPhysics() is TensionCompePhysics)
			&& Random.value < GetTensionRaptor().GetSurpriseDashChance()
			&& ForwardDotToPlayer > 0.8f;
	}
	
	public override void Tick() {
		base.Tick();
		
		TensionZone CurrentZone = LaneManager.Instance.GetZoneAtPosition(MyPhysics.transform.position);
		if (ActiveAnimationRoutine == null) {
			Vector3 CameraPos = GameController.GetLeadCamera().transform.position;
			// Flattened to the ground plane so height does not affect distance or facing. The dot
			// of unit vectors runs from -1 (camera behind) to 1 (straight ahead).
			Vector3 ToCamera = (CameraPos - GetTensionEnemyPhysics().transform.position).SetY(0.0f);
			float ToCameraDist = ToCamera.magnitude;
			float ForwardDotToPlayer = Vector3.Dot(ToCamera.normalized, GetTensionEnemy().transform.forward);
			
			if (GetTensionEnemy().DoPlayIdleAnimDiceRoll(CurrentZone)) {
				ActiveAnimationRoutine = GetTensionEnemy().StartCoroutine(PlayIdleAnimationRoutine());
				return;
			}
			else if (CanPounce(ToCameraDist, ForwardDotToPlayer)) {
				// Places the camera distance within PounceDistanceRange: 0 at its start, 1 at its
				// end.
				float PounceAlpha = GetTensionEnemy().PounceDistanceRange.InverseLerp(ToCamera.magnitude);
				GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionPounce,
				                                     new TensionEnemyPounceStateParams(PounceAlpha));
				return;
			}
			else if (CanCallout(ForwardDotToPlayer)) {
				GetTensionRaptor().DoCallout();
				return;
			}
			else if (CanGoToLane(CurrentZone)) {
				// Random.Range with int bounds excludes the upper one, so the lane offset is 1 or
				// 2.
				int TargetLane = GetTensionEnemy().GetNeighborLane(Random.Range(1, 3));
				GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionGoToLane,
				                                     new TensionEnemyGoToLaneStateParams(TargetLane));
				return;
			}
			else if (CanSurpriseApproach(CurrentZone, ForwardDotToPlayer)) {
				GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionSurpriseApproach,
				                                     null);
				return;
			}
			else if (CanGoHide(CurrentZone, ForwardDotToPlayer)) {
				Vector3 HidePos = LaneManager.Instance.GetHidingSpots().Random().transform.position;
				GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionGoToPoint,
				                                     new TensionEnemyGoToPointStateParams(HidePos, GetTensionEnemy().HideWaitTime));
				return;
			}
			else if (CurrentZone != PrevZone) {
				if (PrevZone == TensionZone.Stalker && CurrentZone == TensionZone.InnerMiddle) {
					ActiveAnimationRoutine = GetTensionEnemy().StartCoroutine(EnterCoverZoneRoutine());
					GetTensionEnemy().EnterCoverZoneEvent.Invoke();
				}
				else if (PrevZone == TensionZone.InnerMiddle && CurrentZone == TensionZone.Danger) {
					ActiveAnimationRoutine = GetTensionEnemy().StartCoroutine(EnterDangerZoneRoutine());
					GetTensionEnemy().EnterDangerZoneEvent.Invoke();
				}

				PrevZone = CurrentZone;
			}
		}
		
		// Steering runs even when no action fired, using the zone read at the top of this tick.
		if (ActiveAnimationRoutine != null) {
			GetAIInput().ClearMoveTarget();
		}
		else if (CurrentZone != TensionZone.Danger) {
			Vector3 CameraPos = GameController.GetLeadCamera().transform.position;
			GetAIInput().UpdateMoveTarget(CameraPos);
		}
		else {
			GetAIInput().ClearMoveTarget();
		}
	}
}
