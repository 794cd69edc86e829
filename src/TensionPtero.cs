/*
 * Pterodactyl air enemy that registers itself with PteroManager on Awake and deregisters on
 * destroy, counts as attacking while its physics is in either swoop state, and maps to the Ptero
 * wave type.
 */
using UnityEngine;

public class TensionPtero : TensionAirEnemy {
	/**
	 * CONSTRUCTION
	 */
	
	protected override void Awake() {
		base.Awake();
		PteroManager.RegisterPtero(this);
	}
	
	private void OnDestroy() {
		PteroManager.DeregisterPtero(this);
	}
	
	public bool IsAttacking() {
		PhysicsStateType CurState = GetPhysics().GetCurrentStateType();
		return CurState == PhysicsStateType.TensionAirSwoopDown || CurState == PhysicsStateType.TensionAirSwoopUp;
	}
	
	/**
	 * WAVE MANAGER
	 */
	
	public override WaveEnemyType GetAssociatedWaveEnemyType() {
		return WaveEnemyType.Ptero;
	}
	
	/**
	 * ENTITY
	 */
	
	protected override void OnHealthReachedZero() {
	}
}
