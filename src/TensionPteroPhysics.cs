/*
 * Sets up pterodactyl physics. After the base Start it takes the child Animator, turns off root
 * motion so the animation no longer moves the transform, and registers the five air enemy states,
 * each sharing the object's AirActorAIInput. It then enters the go-to-loop state.
 */
using UnityEngine;

public class TensionPteroPhysics : TensionAirEnemyPhysics {
	protected override void Start() {
		base.Start();
		
		_animator = GetComponentInChildren<Animator>();
		_animator.applyRootMotion = false;
		
		AirActorAIInput AirAIInput = GetComponent<AirActorAIInput>();
		RegisterState(PhysicsStateType.TensionAirDead, new TensionAirEnemyDeadState(this, AirAIInput));
		RegisterState(PhysicsStateType.TensionAirGoToLoop, new TensionAirEnemyGoToLoopState(this, AirAIInput));
		RegisterState(PhysicsStateType.TensionAirOnLoop, new TensionAirEnemyOnLoopState(this, AirAIInput));
		RegisterState(PhysicsStateType.TensionAirSwoopDown, new TensionAirEnemySwoopDownState(this, AirAIInput));
		RegisterState(PhysicsStateType.TensionAirSwoopUp, new TensionAirEnemySwoopUpState(this, AirAIInput));
		
		ChangeState(PhysicsStateType.TensionAirGoToLoop, null);
	}
}
