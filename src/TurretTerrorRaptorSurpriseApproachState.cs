/*
 * Approach state in which the raptor first plays a spooky idle until it is near the screen edge,
 * then dashes straight at the lead camera. It stops inside the Danger ring, playing the
 * danger-entry routine on the InnerMiddle-to-Danger crossing. A timer returns it to tricky
 * approach after the raptor's maximum surprise wait, and Exit stops both coroutines and resets the
 * Serpentine animator value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretTerrorRaptorSurpriseApproachState : TurretTerrorGroundEnemyApproachState
{
	Coroutine ActiveMaxWaitRoutine;

	public TurretTerrorRaptorSurpriseApproachState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{
	}

	protected TurretTerrorRaptor GetTurretTerrorRaptor()
	{
		return GetTurretTerrorEnemy() as TurretTerrorRaptor;
	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);
		// Both coroutines run on the enemy MonoBehaviour, since the state itself cannot host them;
		// Exit must stop them.
		ActiveAnimationRoutine = GetTurretTerrorEnemy().StartCoroutine(WaitForNearScreenEdgeRoutine());
		ActiveMaxWaitRoutine = GetTurretTerrorEnemy().StartCoroutine(MaxWaitRoutine());

		GetTurretTerrorEnemy().animator.SetFloat("Serpentine", 1);
	}

	public override void Tick() 
	{
		TurretTerrorZone NewZone = Singleton<TurretTerrorLaneManager>.Instance.GetZoneAtPosition(MyPhysics.transform.position);

		// Zone changes are tracked only when no animation routine is running, so a crossing made
		// during one is seen once it ends.
		if(ActiveAnimationRoutine == null && NewZone != PrevZone)
		{
			if(PrevZone == TurretTerrorZone.InnerMiddle && NewZone == TurretTerrorZone.Danger)
			{
				ActiveAnimationRoutine = GetTurretTerrorEnemy().StartCoroutine(EnterDangerZoneRoutine());
				GetTurretTerrorEnemy().EnterDangerZoneEvent.Invoke();
			}
			
			PrevZone = NewZone;
		}

		// While an animation routine runs the raptor holds still. Outside Danger it heads for the
		// lead camera, and inside Danger it stops.
		if(ActiveAnimationRoutine != null)
		{
			GetAIInput().ClearMoveTarget();
		}
		else if(NewZone != TurretTerrorZone.Danger)
		{
			Vector3 LeadCameraPosition = GameController.GetLeadCamera().transform.position;
			GetAIInput().UpdateMoveTarget(LeadCameraPosition);
		}
		else
		{
			GetAIInput().ClearMoveTarget();
		}
	}

	IEnumerator WaitForNearScreenEdgeRoutine()
	{
		Animator Animator = GetTurretTerrorEnemy().animator;
		
		WadeUtils.PlayRandomAnim(Animator, "SpookyIdle", GetTurretTerrorEnemy().NumSpookyIdleAnims);
		// Waits a frame first, so the routine cannot end inside StartCoroutine before Enter stores it.
		yield return null;

		while(!GetTurretTerrorEnemy().IsCloseToScreenEdge())
		{
			yield return null;
		}

		Animator.SetTrigger("Movement");
		// Clearing the handle lets Tick start steering toward the camera.
		ActiveAnimationRoutine = null;
	}

	IEnumerator MaxWaitRoutine()
	{
		yield return new WaitForSeconds(GetTurretTerrorRaptor().GetMaxSurpriseWaitTime());

		// Changing state runs Exit, which stops this routine and clears its handle.
		GetTurretTerrorEnemyPhysics().ChangeState(PhysicsStateType.TurretTerrorTrickyApproach);

		ActiveMaxWaitRoutine = null;
	}

	public override void FixedTick()
	{
		base.FixedTick();

		TurretTerrorZone NewZone = Singleton<TurretTerrorLaneManager>.Instance.GetZoneAtPosition(MyPhysics.transform.position);
		// Dash speed is zero inside Danger and SurpriseDashSpeed everywhere else.
		switch(NewZone)
		{
		case TurretTerrorZone.Danger:
			HandleMovement(0, -1);
			break;
		default:
			HandleMovement(GetTurretTerrorEnemy().SurpriseDashSpeed, -1);
			break;
		}
	}

	public override void Exit()
	{
		base.Exit();

		GetTurretTerrorEnemy().animator.SetFloat("Serpentine", 0);

		if(ActiveAnimationRoutine != null)
		{
			GetTurretTerrorEnemy().StopCoroutine(ActiveAnimationRoutine);
			ActiveAnimationRoutine = null;
		}

		if(ActiveMaxWaitRoutine != null)
		{
			GetTurretTerrorEnemy().StopCoroutine(ActiveMaxWaitRoutine);
			ActiveMaxWaitRoutine = null;
		}
	}
}
