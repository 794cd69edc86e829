using UnityEngine;

public class TensionCompePhysics : TensionGroundEnemyPhysics
{
	/// <summary>
	/// Root motion starts off, and the states are registered before the first ChangeState.
	/// </summary>
	protected override void Start()
	{
		_animator = GetComponentInChildren<Animator>();
		_animator.applyRootMotion = false;
		RegisterStates();
		ChangeState(PhysicsStateType.TensionTrickyApproach);
	}

	private void RegisterStates()
	{
		ActorAIInput component = GetComponent<ActorAIInput>();
		RegisterState(PhysicsStateType.TensionTrickyApproach, new TensionCompeTrickyApproachState(this, component));
		RegisterState(PhysicsStateType.TensionGoToLane, new TensionGroundEnemyGoToLaneState(this, component));
		RegisterState(PhysicsStateType.TensionGoToZone, new TensionGroundEnemyGoToZoneState(this, component));
		RegisterState(PhysicsStateType.TensionGoToPoint, new TensionGroundEnemyGoToPointState(this, component));
		RegisterState(PhysicsStateType.TensionPounce, new TensionGroundEnemyPounceState(this, component));
		RegisterState(PhysicsStateType.TensionWait, new TensionGroundEnemyWaitState(this, component));
		RegisterState(PhysicsStateType.TensionGoDie, new TensionGroundEnemyGoDieState(this, component));
		RegisterState(PhysicsStateType.TensionDieImmediately, new TensionGroundEnemyDieImmediatelyState(this, component));
		// Only this physics registers the jump point state. The approach state checks for this
		// type before choosing it.
		RegisterState(PhysicsStateType.TensionGoToJumpPoint, new TensionCompeGoToJumpPointState(this, component));
	}
}
