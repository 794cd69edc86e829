/*
 * Holds the settings and overrides for the Compe ground enemy. It exposes the jump-point tuning
 * values to its states. While the physics is in the go-to-jump-point state, it routes hits to that
 * state and skips the normal death paths, so that state's own hit handling ends in death.
 */
using UnityEngine;

public class TensionCompe : TensionGroundEnemy
{
	[SerializeField]
	[Header("Jump Point")]
	[Range(0f, 2f)]
	private float JumpPointChancePerSecond = 0.1f;

	[SerializeField]
	private float JumpPointMaxDistance = 2f;

	[SerializeField]
	[Range(0.01f, 2f)]
	private float ToJumpPointTime = 0.7f;

	[SerializeField]
	private float MinTimeBetweenJumpPoints = 10f;

	public override WaveEnemyType GetAssociatedWaveEnemyType()
	{
		return WaveEnemyType.Compe;
	}

	public float GetJumpPointChance()
	{
		// Turns the per-second chance into a per-physics-step chance: 0.1 per second at a 0.02 s
		// step gives 0.002 per call.
		return JumpPointChancePerSecond * Time.fixedDeltaTime;
	}

	public float GetJumpPointMaxDistance()
	{
		return JumpPointMaxDistance;
	}

	public float GetToJumpPointTime()
	{
		return ToJumpPointTime;
	}

	public float GetMinTimeBetweenJumpPoints()
	{
		return MinTimeBetweenJumpPoints;
	}

	protected override void OnAttacked(Vector3 AttackPos)
	{
		// On a jump point, the hit goes to the state's own reaction instead of the base handling.
		if (GetPhysics().IsInState(PhysicsStateType.TensionGoToJumpPoint))
		{
			GetJumpPointState().OnAttacked();
			Courage++;
		}
		else
		{
			base.OnAttacked(AttackPos);
		}
	}

	protected override void GoDie()
	{
		if (!GetPhysics().IsInState(PhysicsStateType.TensionGoToJumpPoint))
		{
			base.GoDie();
		}
	}

	protected override void OnHealthReachedZero()
	{
		// Health reaching zero on a jump point starts no death here; the jump-point state sends
		// the enemy to die after its hit reaction.
		if (!GetPhysics().IsInState(PhysicsStateType.TensionGoToJumpPoint))
		{
			GetPhysics().ChangeState(PhysicsStateType.TensionGoDie);
		}
	}

	private TensionCompeGoToJumpPointState GetJumpPointState()
	{
		return GetPhysics().GetState<TensionCompeGoToJumpPointState>(PhysicsStateType.TensionGoToJumpPoint);
	}
}
