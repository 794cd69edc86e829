/*
 * Raptor version of tricky approach. Each Tick, when no animation routine is running, it tries in
 * priority order an idle animation, a pounce, a pack callout, a surprise dash, and going to a
 * hiding spot. The first that passes wins and ends the Tick. Otherwise it handles zone-crossing
 * animations, then either holds still or hands off to a go-to-zone state aimed at Danger.
 */
using UnityEngine;

public class TurretTerrorRaptorTrickyApproachState : TurretTerrorGroundEnemyTrickyApproachState
{
	public TurretTerrorRaptorTrickyApproachState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{
	}

	TurretTerrorRaptor GetTurretTerrorRaptor()
	{
		return GetTurretTerrorEnemy() as TurretTerrorRaptor;
	}

	bool CanCallout(float ForwardDotToPlayer)
	{
		// Facing test, raptor-level conditions, then a per-fixed-step chance roll.
		return ForwardDotToPlayer > GetTurretTerrorEnemy().AttackMinDotToPlayer && GetTurretTerrorRaptor().CanCallout() && Random.value < GetTurretTerrorRaptor().GetCalloutChance();
	}

	bool CanSurpriseApproach(TurretTerrorZone CurrentZone, float ForwardDotToPlayer)
	{
		// The zone test relies on TurretTerrorZone's declared order: InnerMiddle and any member
		// before it pass. Compe physics never dash, and a dot above 0.8 means facing within about
		// 37 degrees of the camera.
		return CurrentZone <= TurretTerrorZone.InnerMiddle && !(GetTurretTerrorEnemyPhysics() is TurretTerrorCompePhysics) && Random.value < GetTurretTerrorRaptor().GetSurpriseDashChance() && ForwardDotToPlayer > 0.8f;
	}

	public override void Tick() 
	{
		base.Tick();

		TurretTerrorZone NewZone = Singleton<TurretTerrorLaneManager>.Instance.GetZoneAtPosition(MyPhysics.transform.position);
		if(ActiveAnimationRoutine == null)
		{
			Vector3 LeadCameraPos = GameController.GetLeadCamera().transform.position;
			// Flattening to the XZ plane keeps height from affecting distance or facing.
			Vector3 ToCamera = (LeadCameraPos - GetTurretTerrorEnemyPhysics().transform.position).SetY(0);
			float Distance = ToCamera.magnitude;
			float ForwardDotToPlayer = Vector3.Dot(ToCamera.normalized, GetTurretTerrorEnemy().transform.forward);
			if(GetTurretTerrorEnemy().DoPlayIdleAnimDiceRoll(NewZone))
			{
				ActiveAnimationRoutine = GetTurretTerrorEnemy().StartCoroutine(PlayIdleAnimationRoutine());
				return;
			}
			else if(CanPounce(Distance, ForwardDotToPlayer))
			{
				// Gives where the current distance falls within PounceDistanceRange, which is
				// passed on to the pounce state.
				float PounceRangeAlpha = GetTurretTerrorEnemy().PounceDistanceRange.InverseLerp(ToCamera.magnitude);
				GetTurretTerrorEnemyPhysics().ChangeState(PhysicsStateType.TurretTerrorPounce, new TurretTerrorEnemyPounceStateParams(PounceRangeAlpha));
				return;
			}
			else if(CanCallout(ForwardDotToPlayer))
			{
				// No state change here; DoCallout puts this raptor into the wait state itself.
				GetTurretTerrorRaptor().DoCallout();
				return;
			}
			else if(CanSurpriseApproach(NewZone, ForwardDotToPlayer))
			{
				GetTurretTerrorEnemyPhysics().ChangeState(PhysicsStateType.TurretTerrorSurpriseApproach);
				return;
			}
			else if(CanGoHide(NewZone, ForwardDotToPlayer))
			{
				// Picks a random registered hiding spot and waits there for HideWaitTime.
				Vector3 HidePos = Singleton<TurretTerrorLaneManager>.Instance.GetHidingSpots().Random().transform.position;
				GetTurretTerrorEnemyPhysics().ChangeState(PhysicsStateType.TurretTerrorGoToPoint, new TurretTerrorEnemyGoToPointStateParams(HidePos, GetTurretTerrorEnemy().HideWaitTime));
				return;
			}
			else if(NewZone != PrevZone)
			{
				if(PrevZone == TurretTerrorZone.Stalker && NewZone == TurretTerrorZone.InnerMiddle)
				{
					ActiveAnimationRoutine = GetTurretTerrorEnemy().StartCoroutine(EnterCoverZoneRoutine());
					GetTurretTerrorEnemy().EnterCoverZoneEvent.Invoke();
				}
				else if(PrevZone == TurretTerrorZone.InnerMiddle && NewZone == TurretTerrorZone.Danger)
				{
					ActiveAnimationRoutine = GetTurretTerrorEnemy().StartCoroutine(EnterDangerZoneRoutine());
					GetTurretTerrorEnemy().EnterDangerZoneEvent.Invoke();
				}
				
				PrevZone = NewZone;
			}
		}


		if(ActiveAnimationRoutine != null)
		{
			GetAIInput().ClearMoveTarget();
		}
		else if(NewZone != TurretTerrorZone.Danger)
		{
			// Outside Danger with nothing playing, control passes to GoToZone, which targets the
			// Danger ring.
			GetTurretTerrorEnemyPhysics().ChangeState(PhysicsStateType.TurretTerrorGoToZone, new TurretTerrorEnemyGoToZoneStateParams(TurretTerrorZone.Danger));
		}
		else
		{
			GetAIInput().ClearMoveTarget();
		}
	}
}
