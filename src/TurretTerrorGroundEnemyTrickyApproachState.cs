/*
 * Shared base for approach states that can pounce, hide, or play taunt and idle animations while
 * closing on the player. FixedTick sets speed by the lane zone the enemy stands in: stalk speed in
 * Stalker, zero in Danger, and full approach speed elsewhere. Entering while in Danger starts the
 * danger-zone routine. The animation routines clear ActiveAnimationRoutine when they finish.
 */
using System.Collections;
using UnityEngine;

public abstract class TurretTerrorGroundEnemyTrickyApproachState : TurretTerrorGroundEnemyApproachState
{
	#region Utils

	/// <summary>
	/// Needs a passing dice roll, a distance inside PounceDistanceRange and a facing dot of at
	/// least AttackMinDotToPlayer; the roll is made on every call. Only then is a ray cast forward
	/// over the distance to the player, starting one unit up and one unit ahead. Any non-trigger
	/// hit on PounceRayCheckLayer blocks the pounce.
	/// </summary>
	protected bool CanPounce(float DistToPlayer, float ForwardDotToPlayer)
	{
		TurretTerrorGroundEnemy TurretTerrorEnemy = GetTurretTerrorEnemy();
		bool CanPounceOnChance = TurretTerrorEnemy.DoPounceDiceRoll();
		bool IsInPounceDistance = TurretTerrorEnemy.PounceDistanceRange.Contains(DistToPlayer);
		bool IsInAggroAngle = ForwardDotToPlayer >= TurretTerrorEnemy.AttackMinDotToPlayer;
		if (CanPounceOnChance && IsInPounceDistance && IsInAggroAngle)
		{
			Vector3 RayStartPos = TurretTerrorEnemy.transform.position + Vector3.up + TurretTerrorEnemy.transform.forward;
			bool HasClearLine = !Physics.Raycast(RayStartPos, TurretTerrorEnemy.transform.forward, DistToPlayer, TurretTerrorEnemy.PounceRayCheckLayer, QueryTriggerInteraction.Ignore);
			return HasClearLine;
		}

		return false;
	}

	protected bool CanGoHide(TurretTerrorZone CurrentZone, float ForwardDotToPlayer)
	{
		// Zones are compared by enum order, so only zones after Stalker qualify. The chain
		// short-circuits, so the hide roll happens only when the zone check passes. A dot above
		// 0.8 means the enemy is facing the player fairly directly.
		return CurrentZone > TurretTerrorZone.Stalker &&
		GetTurretTerrorEnemy().DoHideDiceRoll() &&
		ForwardDotToPlayer > 0.8f &&
		(Singleton<WaveManager>.Instance.GetAggressionLevel() < GetTurretTerrorEnemy().GetHidePointWaveAggressionThreshold()) &&
		Singleton<TurretTerrorLaneManager>.Instance.GetHidingSpots().Count > 0;
	}
	#endregion

	public TurretTerrorGroundEnemyTrickyApproachState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{
	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);

		TurretTerrorZone CurrentZone = Singleton<TurretTerrorLaneManager>.Instance.GetZoneAtPosition(MyPhysics.transform.position);
		switch (CurrentZone)
		{
			case TurretTerrorZone.Danger:
				ActiveAnimationRoutine = GetTurretTerrorEnemy().StartCoroutine(EnterDangerZoneRoutine());
				break;
			default:
				break;
		}
	}

	public override void Tick()
	{
		base.Tick();

		// Update when stuck
		CheckForStuck();
	}

	public override void FixedTick()
	{
		base.FixedTick();
		TurretTerrorZone CurrentZone = Singleton<TurretTerrorLaneManager>.Instance.GetZoneAtPosition(MyPhysics.transform.position);
		switch (CurrentZone)
		{
			case (TurretTerrorZone.Stalker):
				// Go slowly when close
				HandleMovement(GetTurretTerrorEnemy().StalkApproachSpeed);
				break;
			case (TurretTerrorZone.Danger):
				// Stop when we're at the player
				HandleMovement(0);
				break;
			default:
				// Go at full speed
				HandleMovement(GetTurretTerrorEnemy().ApproachSpeed);
				break;
		}
	}

	protected IEnumerator PlayIdleAnimationRoutine()
	{
		// Play Idle Animation
		if (GetTurretTerrorEnemy().NumSpookyIdleAnims > 0)
		{
			WadeUtils.PlayRandomAnim(GetTurretTerrorEnemy().animator, "SpookyIdle", GetTurretTerrorEnemy().NumSpookyIdleAnims);
			yield return new WaitUntil(() => GetTurretTerrorEnemy().animator.GetNextAnimatorStateInfo(0).IsName("Movement"));
		}

		ActiveAnimationRoutine = null;
	}

	protected IEnumerator EnterCoverZoneRoutine()
	{
		// Sometimes taunt the player as we get into the cover zone
		GetTurretTerrorEnemy().animator.SetTrigger("CoverRoar");
		yield return new WaitUntil(() => GetTurretTerrorEnemy().animator.GetNextAnimatorStateInfo(0).IsName("Movement"));
		ActiveAnimationRoutine = null;
	}
}
