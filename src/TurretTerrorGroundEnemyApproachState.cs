/*
 * Base approach state for ground enemies. Enter switches the animator to movement, gives rotation
 * back to the navmesh agent and records the starting zone. Subclasses keep the coroutine handles
 * for their zone-entry animations here. Exit clears the move target, stops those coroutines and
 * resets the attack animator parameters. The danger-zone routine turns the enemy toward the player
 * while it roars, then starts the attack animation.
 */
using System.Collections;
using UnityEngine;

public class TurretTerrorGroundEnemyApproachState : TurretTerrorGroundEnemyBaseState {
	/// <summary>
	/// Seeded in Enter and updated by subclasses whenever the zone changes, so transitions are
	/// judged against the last zone seen.
	/// </summary>
	protected TurretTerrorZone PrevZone;

	/// <summary>
	/// Set when a subclass starts an animation coroutine and reset to null in Exit; while it is
	/// non-null, the subclass Tick skips its decisions and keeps the move target cleared.
	/// </summary>
	protected Coroutine ActiveAnimationRoutine;

	private Coroutine ActivePointTowardsPlayerRoutine;

	protected int AddedPressure;

	protected GameStateTurretTerror TurretTerrorState;

	public TurretTerrorGroundEnemyApproachState(EntityPhysics InEntityPhysics, ActorInput InInput)
		: base (InEntityPhysics, InInput) {
			// Found once per state instance at construction; it is null if the scene has no such
			// object.
			TurretTerrorState = GameObject.FindObjectOfType<GameStateTurretTerror>();
	}

	public override void Enter(PhysicsStateParams InParams) {
		base.Enter(InParams);

		GetTurretTerrorEnemyPhysics().animator.SetTrigger("Movement");
		// Rotation may have been handed to a turn animation earlier, so it is given back to the
		// agent here.
		GetTurretTerrorEnemyPhysics().GetNavMeshAgent().updateRotation = true;

		PrevZone = Singleton<TurretTerrorLaneManager>.Instance.GetZoneAtPosition(MyPhysics.transform.position);
	}

	public override void Exit() {
		base.Exit();

		GetAIInput().ClearMoveTarget();

		// The attack parameters are cleared only when an animation routine was running, so the
		// next state does not start in the attack pose.
		if (ActiveAnimationRoutine != null) {
			GetTurretTerrorEnemy().animator.ResetTrigger("StartAttack");
			GetTurretTerrorEnemy().animator.SetBool("Attacking", false);
			GetTurretTerrorEnemy().animator.SetBool("LookUp", false);

			GetTurretTerrorEnemy().StopCoroutine(ActiveAnimationRoutine);
			ActiveAnimationRoutine = null;
		}
		if (ActivePointTowardsPlayerRoutine != null) {
			GetTurretTerrorEnemy().StopCoroutine(ActivePointTowardsPlayerRoutine);
			ActivePointTowardsPlayerRoutine = null;
		}
	}

	protected IEnumerator EnterDangerZoneRoutine() {
		// The turn runs as its own coroutine alongside the roar and is stopped separately in Exit.
		ActivePointTowardsPlayerRoutine = GetTurretTerrorEnemy().StartCoroutine(PointTowardsPlayerRoutine());

		GetTurretTerrorEnemy().animator.SetTrigger("DangerRoar");

		// Waits until the animator's next state on layer 0 is Movement, that is, until the
		// transition out of the roar has begun.
		yield return new WaitUntil(() => GetTurretTerrorEnemy().animator.GetNextAnimatorStateInfo(0).IsName("Movement"));

		GetTurretTerrorEnemy().animator.SetTrigger("StartAttack");
		GetTurretTerrorEnemy().animator.SetBool("Attacking", true);
		GetTurretTerrorEnemy().animator.SetBool("LookUp", true);
	}

	IEnumerator PointTowardsPlayerRoutine() {
		Vector3 diff = GameController.GetLeadCamera().transform.position - GetTurretTerrorEnemy().transform.position;
		Vector3 dir = diff.normalized;
		// The direction is normalized before y is zeroed, so the flat vector can be shorter than
		// 1; LookRotation only uses its direction.
		dir.y = 0;

		Quaternion initialRot = GetTurretTerrorEnemy().transform.rotation;
		Quaternion targetRot = Quaternion.LookRotation(dir);

		float t = 0;
		// The turn to face the player takes a fixed half second.
		float dur = 0.5f;
		// p is taken before t advances, so the loop can stop just short of targetRot; it is set after.
		while(t < dur) {
			float p = Mathf.Clamp01(t / dur);
			Quaternion smoothedRot = Quaternion.Slerp(initialRot, targetRot, p);
			GetTurretTerrorEnemy().transform.rotation = smoothedRot;
			t += Time.deltaTime;
			yield return null;
		}
		GetTurretTerrorEnemy().transform.rotation = targetRot;
	}

}
