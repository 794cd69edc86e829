/*
 * Sets up the Compe's physics. Start takes the first Animator found on the object or its children
 * and turns root motion off. It then registers one state object per state type, all sharing the
 * same ActorAIInput, and enters the tricky approach.
 */
using UnityEngine;

public class TensionCompePhysics : TensionGroundEnemyPhysics
{
	protected override void Start()
	{
		_animator = GetComponentInChildren<Animator>();
		_animator.applyRootMotion = false;
		RegisterStates();
		ChangeState(PhysicsStateType.TensionTrickyApproach);
	}

	private void RegisterStates()
	{
		ActorAIInput AIInput = GetComponent<ActorAIInput>();
		// The approach state is the Compe variant, which can also send the enemy to
		// TensionGoToJumpPoint, registered last.
		RegisterState(PhysicsStateType.TensionTrickyApproach, new TensionCompeTrickyApproachState(this, AIInput));
		RegisterState(PhysicsStateType.TensionGoToLane, new TensionGroundEnemyGoToLaneState(this, AIInput));
		RegisterState(PhysicsStateType.TensionGoToZone, new TensionGroundEnemyGoToZoneState(this, AIInput));
		RegisterState(PhysicsStateType.TensionGoToPoint, new TensionGroundEnemyGoToPointState(this, AIInput));
		RegisterState(PhysicsStateType.TensionPounce, new TensionGroundEnemyPounceState(this, AIInput));
		RegisterState(PhysicsStateType.TensionWait, new TensionGroundEnemyWaitState(this, AIInput));
		RegisterState(PhysicsStateType.TensionGoDie, new TensionGroundEnemyGoDieState(this, AIInput));
		RegisterState(PhysicsStateType.TensionDieImmediately, new TensionGroundEnemyDieImmediatelyState(this, AIInput));
		RegisterState(PhysicsStateType.TensionGoToJumpPoint, new TensionCompeGoToJumpPointState(this, AIInput));
	}
}
