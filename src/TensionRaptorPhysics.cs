/*
 * Sets up raptor physics without calling the base Start. It takes the child Animator, turns off
 * root motion, and registers nine ground enemy states, all sharing the object's ActorAIInput. It
 * then begins in the tricky approach.
 */
using UnityEngine;

public class TensionRaptorPhysics : TensionGroundEnemyPhysics {
	protected override void Start() {
		_animator = GetComponentInChildren<Animator>();
		_animator.applyRootMotion = false;
		
		// Registration comes first because the ChangeState below names one of these states.
		RegisterStates();
		
		ChangeState(PhysicsStateType.TensionTrickyApproach, null);
	}
	
	private void RegisterStates() {
		ActorAIInput AIInput = GetComponent<ActorAIInput>();
		
		// Only the tricky and surprise approaches are raptor-specific. The other seven are shared
		// ground enemy states.
		RegisterState(PhysicsStateType.TensionTrickyApproach, new TensionRaptorTrickyApproachState(this, AIInput));
		RegisterState(PhysicsStateType.TensionSurpriseApproach, new TensionRaptorSurpriseApproachState(this, AIInput));
		RegisterState(PhysicsStateType.TensionGoToLane, new TensionGroundEnemyGoToLaneState(this, AIInput));
		RegisterState(PhysicsStateType.TensionGoToZone, new TensionGroundEnemyGoToZoneState(this, AIInput));
		RegisterState(PhysicsStateType.TensionGoToPoint, new TensionGroundEnemyGoToPointState(this, AIInput));
		RegisterState(PhysicsStateType.TensionPounce, new TensionGroundEnemyPounceState(this, AIInput));
		RegisterState(PhysicsStateType.TensionWait, new TensionGroundEnemyWaitState(this, AIInput));
		RegisterState(PhysicsStateType.TensionGoDie, new TensionGroundEnemyGoDieState(this, AIInput));
		RegisterState(PhysicsStateType.TensionDieImmediately, new TensionGroundEnemyDieImmediatelyState(this, AIInput));
	}
}
