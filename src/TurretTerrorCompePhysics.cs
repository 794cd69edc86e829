/*
 * Sets up compe physics. It takes the child Animator, turns off root motion, and registers the
 * shared turret-terror ground states plus the compe's own tricky approach and go-to-jump-point
 * states, all sharing the object's ActorAIInput. It then starts in the tricky approach.
 */
using UnityEngine;

public class TurretTerrorCompePhysics : TurretTerrorGroundEnemyPhysics {
	protected override void Start() {
		_animator = GetComponentInChildren<Animator>();
		_animator.applyRootMotion = false;
		
		RegisterStates();
		
		ChangeState(PhysicsStateType.TurretTerrorTrickyApproach, null);
	}
	
	private void RegisterStates() {
		ActorAIInput AIInput = GetComponent<ActorAIInput>();
		
		RegisterState(PhysicsStateType.TurretTerrorTrickyApproach, new TurretTerrorCompeTrickyApproachState(this, AIInput));
		RegisterState(PhysicsStateType.TurretTerrorGoToZone, new TurretTerrorGroundEnemyGoToZoneState(this, AIInput));
		RegisterState(PhysicsStateType.TurretTerrorGoToPoint, new TurretTerrorGroundEnemyGoToPointState(this, AIInput));
		RegisterState(PhysicsStateType.TurretTerrorPounce, new TurretTerrorGroundEnemyPounceState(this, AIInput));
		RegisterState(PhysicsStateType.TurretTerrorWait, new TurretTerrorGroundEnemyWaitState(this, AIInput));
		RegisterState(PhysicsStateType.TurretTerrorGoDie, new TurretTerrorGroundEnemyGoDieState(this, AIInput));
		RegisterState(PhysicsStateType.TurretTerrorDieImmediately, new TurretTerrorGroundEnemyDieImmediatelyState(this, AIInput));
		// Registering it here lets TurretTerrorCompe fetch it by type to forward attacks.
		RegisterState(PhysicsStateType.TurretTerrorGoToJumpPoint, new TurretTerrorCompeGoToJumpPointState(this, AIInput));
	}
}
