/*
 * Surprise approach for a raptor. On entry it plays a random spooky idle and clears its move
 * target until the raptor is close to the screen edge. It then triggers movement and dashes toward
 * the lead camera at SurpriseDashSpeed, stopping once in the Danger zone. A parallel timer returns
 * the raptor to the tricky approach after its maximum surprise wait time. Exit resets the
 * Serpentine float and stops whichever of the two routines is still running.
 */
using UnityEngine;
using System.Collections;

public class TensionRaptorSurpriseApproachState : TensionGroundEnemyApproachState {
	private Coroutine ActiveMaxWaitRoutine;
	
	public TensionRaptorSurpriseApproachState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput) {
	}
	
	protected TensionRaptor GetTensionRaptor() {
		return GetTensionEnemy() as TensionRaptor;
	}
	
	/**
	 * STATE MACHINE
	 */
	
	public override void Enter(PhysicsStateParams InParams) {
		base.Enter(InParams);
		
		ActiveAnimationRoutine = GetTensionEnemy().StartCoroutine(WaitForNearScreenEdgeRoutine());
		ActiveMaxWaitRoutine = GetTensionEnemy().StartCoroutine(MaxWaitRoutine());
		GetTensionEnemy().animator.SetFloat("Serpentine", 1.0f);
	}
	
	public override void Tick() {
		TensionZone CurrentZone = LaneManager.Instance.GetZoneAtPosition(MyPhysics.transform.position);
		// Zone changes are tracked only while no animation routine runs. Moving from InnerMiddle
		// into Danger starts the danger-zone reaction and fires EnterDangerZoneEvent.
		if (ActiveAnimationRoutine == null && CurrentZone != PrevZone) {
			if (PrevZone == TensionZone.InnerMiddle && CurrentZone == TensionZone.Danger) {
				ActiveAnimationRoutine = GetTensionEnemy().StartCoroutine(EnterDangerZoneRoutine());
				GetTensionEnemy().EnterDangerZoneEvent.Invoke();
			}
			PrevZone = CurrentZone;
		}
		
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
	
	private IEnumerator WaitForNearScreenEdgeRoutine() {
		WadeUtils.PlayRandomAnim(GetTensionEnemy().animator, "SpookyIdle",
		                         GetTensionEnemy().NumSpookyIdleAnims);
		// Waits a frame first, so the routine cannot end inside StartCoroutine before Enter stores it.
		yield return null;
		
		while (!GetTensionEnemy().IsCloseToScreenEdge()) {
			yield return null;
		}
		
		GetTensionEnemy().animator.SetTrigger("Movement");
		
		ActiveAnimationRoutine = null;
	}
	
	private IEnumerator MaxWaitRoutine() {
		// Runs alongside the animation routine and ends the surprise approach if the raptor still
		// has not finished it in time.
		yield return new WaitForSeconds(GetTensionRaptor().GetMaxSurpriseWaitTime());
		
		GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionTrickyApproach, null);
		
		ActiveMaxWaitRoutine = null;
	}
	
	public override void FixedTick() {
		base.FixedTick();
		
		TensionZone Zone = LaneManager.Instance.GetZoneAtPosition(MyPhysics.transform.position);
		switch (Zone) {
		case TensionZone.Danger:
			// Zero speed halts the dash once the raptor is in Danger.
			HandleMovement(0.0f, -1.0f);
			break;
		default:
			HandleMovement(GetTensionEnemy().SurpriseDashSpeed, -1.0f);
			break;
		}
	}
	
	public override void Exit() {
		base.Exit();
		
		GetTensionEnemy().animator.SetFloat("Serpentine", 0.0f);
		
		if (ActiveAnimationRoutine != null) {
			GetTensionEnemy().StopCoroutine(ActiveAnimationRoutine);
			ActiveAnimationRoutine = null;
		}
		
		if (ActiveMaxWaitRoutine != null) {
			GetTensionEnemy().StopCoroutine(ActiveMaxWaitRoutine);
			ActiveMaxWaitRoutine = null;
		}
	}
}
