/*
 * Shared base for a ground enemy's approach, with speed chosen by the zone it stands in: stalk
 * speed in Stalker, standstill in Danger, normal approach speed elsewhere. Subclasses get checks
 * for choosing a pounce, a lane switch or hiding. They also get coroutines that play an animation
 * and clear ActiveAnimationRoutine once the animator's next state is Movement. Entering while in
 * the Danger zone starts EnterDangerZoneRoutine.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;

public abstract class TensionGroundEnemyTrickyApproachState : TensionGroundEnemyApproachState
{
	public TensionGroundEnemyTrickyApproachState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{

	}

	protected bool CanPounce(float DistToPlayer, float ForwardDotToPlayer)
	{
		TensionGroundEnemy MyEnemy = GetTensionEnemy();

		// The dice roll is made on every call, even when the distance or facing check then fails.
		bool DiceRoll = MyEnemy.DoPounceDiceRoll();
		bool DistToPlayerIsWithinRange = MyEnemy.PounceDistanceRange.Contains(DistToPlayer);
		bool DotToPlayerIsGreater = ForwardDotToPlayer >= MyEnemy.AttackMinDotToPlayer;
		if (DiceRoll && DistToPlayerIsWithinRange && DotToPlayerIsGreater)
		{
			// Raycast to player with a small increase in height to avoid hitting the legs + ground
			Vector3 RayStartPos = MyEnemy.transform.position + (Vector3.up + MyEnemy.transform.forward);
			bool DoesHit = Physics.Raycast(RayStartPos, MyEnemy.transform.forward, DistToPlayer, MyEnemy.PounceRayCheckLayer, QueryTriggerInteraction.Ignore);

			return !DoesHit;
		}

		return false;
	}

	protected bool CanGoToLane(TensionZone CurrentZone)
	{
		// Don't jump between lanes in close
		TensionGroundEnemy MyEnemy = GetTensionEnemy();

		// Relies on the declared order of TensionZone. The dice roll runs only when the zone check
		// passes.
		return CurrentZone >= TensionZone.Danger && MyEnemy.DoSwitchLaneDiceRoll(CurrentZone);
	}

	protected bool CanGoHide(TensionZone CurrentZone, float ForwardDotToPlayer)
	{
		TensionGroundEnemy MyEnemy = GetTensionEnemy();

		// Evaluated left to right with short-circuiting, so the dice roll happens only beyond
		// Stalker. The remaining checks need a facing dot above 0.8, at least one hiding spot, and
		// wave aggression below the enemy's threshold.
		return CurrentZone > TensionZone.Stalker && MyEnemy.DoHideDiceRoll() && ForwardDotToPlayer > 0.8f && Singleton<LaneManager>.Instance.GetHidingSpots().Count > 0 && Singleton<WaveManager>.Instance.GetAggressionLevel() < MyEnemy.GetHidePointWaveAggressionThreshold();
	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);

		TensionZone CurrentZone = Singleton<LaneManager>.Instance.GetZoneAtPosition(MyPhysics.transform.position);
		if (CurrentZone == TensionZone.Danger)
		{
			ActiveAnimationRoutine = GetTensionEnemy().StartCoroutine(EnterDangerZoneRoutine());
		}
	}

	public override void Tick()
	{
		base.Tick();

		CheckForStuck(5.0f);
	}

	public override void FixedTick()
	{
		base.FixedTick();

		TensionZone CurrentZone = Singleton<LaneManager>.Instance.GetZoneAtPosition(MyPhysics.transform.position);

		switch (CurrentZone)
		{
			case TensionZone.Stalker:
				HandleMovement(GetTensionEnemy().StalkApproachSpeed);
				break;
			case TensionZone.Danger:
				HandleMovement(0.0f);
				break;
			default:
				HandleMovement(GetTensionEnemy().ApproachSpeed);
				break;
		}
	}

	protected IEnumerator PlayIdleAnimationRoutine()
	{
		// With no spooky idles, the routine ends at once and just clears the handle.
		if (GetTensionEnemy().NumSpookyIdleAnims > 0)
		{
			WadeUtils.PlayRandomAnim(GetTensionEnemy().animator, "SpookyIdle", GetTensionEnemy().NumSpookyIdleAnims);
			yield return new WaitUntil(() =>
			{
				return GetTensionEnemy().animator.GetNextAnimatorStateInfo(0).IsName("Movement");
			});
		}

		ActiveAnimationRoutine = null;
	}

	protected IEnumerator EnterCoverZoneRoutine()
	{
		GetTensionEnemy().animator.SetTrigger("CoverRoar");
		yield return new WaitUntil(() =>
		{
			return GetTensionEnemy().animator.GetNextAnimatorStateInfo(0).IsName("Movement");
		});

		ActiveAnimationRoutine = null;
	}

}
