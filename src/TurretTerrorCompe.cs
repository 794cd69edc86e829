/*
 * Compe turret-terror ground enemy holding the jump point tuning its states read. While its
 * physics is in the go-to-jump-point state, an attack goes to that state and raises Courage
 * instead of the base reaction. GoDie and zero health are ignored in that state, which ends in its
 * own die sequence.
 */
using UnityEngine;

public class TurretTerrorCompe : TurretTerrorGroundEnemy {
	public bool debug = false;
	
	/**
	 * JUMP POINT
	 */
	
	[Header("Jump Point")]
	[SerializeField][Range(0, 2)]
		private float JumpPointChancePerSecond = 0.1f;
	[SerializeField]
		private float JumpPointMaxDistance = 2f;
	[SerializeField]
		private float MinTimeBetweenJumpPoints = 10f;
	/// <summary>
	/// The lower bound keeps the jump duration above zero, since JumpRoutine divides by it.
	/// </summary>
	[SerializeField][Range(0.01f, 2)]
		private float ToJumpPointTime = 0.7f;
	
	public float GetJumpPointChance() {
		// Per-second chance times the fixed step: 0.1 at a 0.02 s step gives 0.002 per roll.
		return JumpPointChancePerSecond * Time.fixedDeltaTime;
	}
	
	public float GetJumpPointMaxDistance() {
		return JumpPointMaxDistance;
	}
	
	public float GetToJumpPointTime() {
		return ToJumpPointTime;
	}
	
	public float GetMinTimeBetweenJumpPoints() {
		return MinTimeBetweenJumpPoints;
	}
	
	/**
	 * WAVE MANAGER
	 */
	
	public override WaveEnemyType GetAssociatedWaveEnemyType() {
		return WaveEnemyType.Compe;
	}
	
	/**
	 * ENTITY
	 */
	
	protected override void OnAttacked(Vector3 AttackPos) {
		if (GetPhysics().IsInState(PhysicsStateType.TurretTerrorGoToJumpPoint)) {
			GetJumpPointState().OnAttacked();
			++Courage;
		}
		else {
			base.OnAttacked(AttackPos);
		}
	}
	
	protected override void GoDie() {
		if (GetPhysics().IsInState(PhysicsStateType.TurretTerrorGoToJumpPoint)) {
			return;
		}
		
		base.GoDie();
	}
	
	protected override void OnHealthReachedZero() {
		if (GetPhysics().IsInState(PhysicsStateType.TurretTerrorGoToJumpPoint)) {
			return;
		}
		
		GetPhysics().ChangeState(PhysicsStateType.TurretTerrorGoDie, null);
	}
	
	/**
	 * OTHER
	 */
	
	private TurretTerrorCompeGoToJumpPointState GetJumpPointState() {
		return GetPhysics().GetState<TurretTerrorCompeGoToJumpPointState>(PhysicsStateType.TurretTerrorGoToJumpPoint);
	}
}
