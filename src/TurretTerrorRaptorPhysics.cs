/*
 * Sets up the raptor's physics state machine on Start: it finds the child Animator, turns off root
 * motion, registers every state the raptor can use, and enters tricky approach. All states share
 * the one ActorAIInput on this GameObject.
 */
using UnityEngine;


public class TurretTerrorRaptorPhysics : TurretTerrorGroundEnemyPhysics
{
	protected override void Start()
	{
		_animator = GetComponentInChildren<Animator>();
		// With root motion off, the states control movement instead of the animation clips.
		_animator.applyRootMotion = false;

		// States must be registered before ChangeState can switch to one.
		RegisterStates();
		ChangeState(PhysicsStateType.TurretTerrorTrickyApproach);
	}

	void RegisterStates()
	{
		var AIInput = GetComponent<ActorAIInput>();
		RegisterState(PhysicsStateType.TurretTerrorTrickyApproach, new TurretTerrorRaptorTrickyApproachState(this, AIInput));
		RegisterState(PhysicsStateType.TurretTerrorSurpriseApproach, new TurretTerrorRaptorSurpriseApproachState(this, AIInput));
		RegisterState(PhysicsStateType.TurretTerrorGoToZone, new TurretTerrorGroundEnemyGoToZoneState(this, AIInput));
		RegisterState(PhysicsStateType.TurretTerrorGoToPoint, new TurretTerrorGroundEnemyGoToPointState(this, AIInput));
		RegisterState(PhysicsStateType.TurretTerrorPounce, new TurretTerrorGroundEnemyPounceState(this, AIInput));
		RegisterState(PhysicsStateType.TurretTerrorWait, new TurretTerrorGroundEnemyWaitState(this, AIInput));
		RegisterState(PhysicsStateType.TurretTerrorGoDie, new TurretTerrorGroundEnemyGoDieState(this, AIInput));
		RegisterState(PhysicsStateType.TurretTerrorDieImmediately, new TurretTerrorGroundEnemyDieImmediatelyState(this, AIInput));
		RegisterState(PhysicsStateType.TurretTerrorOuterEdge, new TurretTerrorGroundEnemyOuterEdgeState(this, AIInput));
	}
}
