/*
 * Walks the Compe to a chosen jump point, hops onto it, waits, hops off toward the camera, and
 * returns to the tricky approach. Enter marks the point as in use and sets the navmesh move
 * target. Tick steers until within the jump distance, then starts JumpPointRoutine, which runs the
 * hop on and the hop off in turn. A hit before the way down starts OnAttackedRoutine: it lets any
 * hop finish, plays a hit reaction, hops off away from the camera and sends the enemy to die. Exit
 * stops every routine and restores root motion, the point and the agent.
 */
using System;
using System.Collections;
using UnityEngine;

public class TensionCompeGoToJumpPointState : TensionGroundEnemyBaseState
{
	private JumpPoint NearJumpPoint;

	private Coroutine ActiveSubJumpRoutine;

	private Coroutine ActiveJumpRoutine;

	private Coroutine ActiveAttackedRoutine;

	private bool OnWayDown;

	private bool PrevRootMotion;

	public TensionCompeGoToJumpPointState(EntityPhysics InEntityPhysics, ActorInput InInput)
		: base(InEntityPhysics, InInput)
	{
	}

	private TensionCompe GetTensionCompe()
	{
		return MyPhysics.GetActor() as TensionCompe;
	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);
		TensionCompeGoToJumpPointStateParams CastParams = InParams as TensionCompeGoToJumpPointStateParams;
		NearJumpPoint = CastParams.NearJumpPoint;
		NearJumpPoint.BeingUsed = true;
		PrevRootMotion = GetTensionEnemy().animator.applyRootMotion;
		ActiveJumpRoutine = null;
		OnWayDown = false;
		Vector3 TargetPos = NearJumpPoint.transform.position;
		// The target is snapped onto the navmesh within MaxOffNavMeshFixDistance; when no sample
		// is found the raw point is kept.
		if (NavMesh.SamplePosition(TargetPos, out NavMeshHitInfo, GetTensionEnemy().MaxOffNavMeshFixDistance, NavMesh.AllAreas))
		{
			TargetPos = NavMeshHitInfo.position;
		}
		GetAIInput().UpdateMoveTarget(TargetPos);
		CheckForWideTurn(TargetPos);
	}

	public override void Tick()
	{
		// Steering pauses while a jump or hit routine moves the body by hand.
		if (ActiveJumpRoutine == null && ActiveAttackedRoutine == null)
		{
			base.Tick();
			Vector3 TargetPos = NearJumpPoint.transform.position;
			if (NavMesh.SamplePosition(TargetPos, out NavMeshHitInfo, GetTensionEnemy().MaxOffNavMeshFixDistance, NavMesh.AllAreas))
			{
				TargetPos = NavMeshHitInfo.position;
			}
			if (Vector3.Distance(MyPhysics.transform.position, TargetPos) > GetTensionCompe().GetJumpPointMaxDistance())
			{
				GetAIInput().UpdateMoveTarget(TargetPos);
			}
			else
			{
				ActiveJumpRoutine = MyPhysics.StartCoroutine(JumpPointRoutine());
			}
		}
		// Stuck checks are skipped during the jump sequence, when the agent is off.
		if (ActiveJumpRoutine == null)
		{
			CheckForStuck(5f);
		}
	}

	public override void FixedTick()
	{
		base.FixedTick();
		float MoveSpeed = GetTensionEnemy().RunAwaySpeed;
		if (GetTensionEnemy().IsRunningTurnAnim())
		{
			MoveSpeed *= GetTensionEnemy().TurnMoveSpeedFactor;
		}
		HandleMovement(MoveSpeed);
	}

	private IEnumerator JumpPointRoutine()
	{
		PrevRootMotion = GetTensionEnemy().animator.applyRootMotion;
		// Root motion is turned off so only JumpRoutine's lerp moves the body; the earlier value
		// is put back when the sequence ends or the state exits.
		GetTensionEnemy().animator.applyRootMotion = false;
		GetTensionEnemy().animator.ResetTrigger("Movement");
		GetTensionEnemy().animator.SetFloat("MoveSpeed", 0f);
		ActiveSubJumpRoutine = MyPhysics.StartCoroutine(JumpOnRoutine());
		// Yielding the started Coroutine waits until that hop has finished.
		yield return ActiveSubJumpRoutine;
		yield return new WaitForSeconds(3f);
		Vector3 CameraPos = GameController.GetLeadCamera().transform.position;
		Vector3 ToCamera = CameraPos - MyPhysics.transform.position;
		// Set before hopping off, so any hit from here on no longer starts the hit reaction.
		OnWayDown = true;
		ActiveSubJumpRoutine = MyPhysics.StartCoroutine(JumpOffRoutine(ToCamera));
		yield return ActiveSubJumpRoutine;
		ActiveJumpRoutine = null;
		GetTensionEnemy().animator.applyRootMotion = PrevRootMotion;
		GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionTrickyApproach);
	}

	private IEnumerator JumpOnRoutine()
	{
		// The agent is disabled so it stops driving the position while the hop moves the body;
		// JumpOffRoutine enables it again after landing.
		GetTensionEnemyPhysics().GetNavMeshAgent().enabled = false;
		Vector3 EndPos = NearJumpPoint.transform.position;
		yield return JumpRoutine(EndPos);
		ActiveSubJumpRoutine = null;
	}

	private IEnumerator JumpOffRoutine(Vector3 EndDir)
	{
		// The landing spot is half a unit along the direction, snapped to the navmesh when a
		// sample is found.
		Vector3 End = MyPhysics.transform.position + EndDir.normalized * 0.5f;
		if (NavMesh.SamplePosition(End, out NavMeshHitInfo, GetTensionEnemy().MaxOffNavMeshFixDistance, NavMesh.AllAreas))
		{
			End = NavMeshHitInfo.position;
		}
		yield return JumpRoutine(End);
		GetTensionEnemyPhysics().GetNavMeshAgent().enabled = true;
		ActiveSubJumpRoutine = null;
	}

	private IEnumerator JumpRoutine(Vector3 EndPos)
	{
		Vector3 StartPos = MyPhysics.transform.position;
		Quaternion StartRot = MyPhysics.transform.rotation;
		// The Y of the end forward is removed before normalizing, so the hop only turns about the
		// vertical axis.
		Vector3 EndForward = (EndPos - MyPhysics.transform.position).SetY(0f).normalized;
		Quaternion EndRot = Quaternion.LookRotation(EndForward, Vector3.up);
		Gizmos.color = Color.green;
		GizmosImmediate.DrawSphere(StartPos, 0.2f, "Start");
		Gizmos.color = Color.red;
		GizmosImmediate.DrawSphere(EndPos, 0.2f, "End");
		Gizmos.color = Color.white;
		GizmosImmediate.DrawLine(StartPos, EndPos);
		MyPhysics.animator.SetTrigger("JumpPoint");
		// The body starts moving 0.25 s after the JumpPoint trigger.
		yield return new WaitForSeconds(0.25f);
		float JumpTimer = 0f;
		while (JumpTimer < GetTensionCompe().GetToJumpPointTime())
		{
			JumpTimer += Time.deltaTime;
			// TimeAlpha climbs from near 0 to 1 or slightly past it, and Lerp clamps the
			// overshoot; a 0.7 s hop at 60 fps advances about 0.024 a frame, and the lines after
			// the loop set the exact end pose.
			float TimeAlpha = JumpTimer / GetTensionCompe().GetToJumpPointTime();
			MyPhysics.transform.position = Vector3.Lerp(StartPos, EndPos, TimeAlpha);
			MyPhysics.transform.rotation = Quaternion.Lerp(StartRot, EndRot, TimeAlpha);
			yield return null;
		}
		MyPhysics.transform.position = EndPos;
		MyPhysics.transform.rotation = EndRot;
	}

	public void OnAttacked()
	{
		// Hits are ignored while a reaction is running and once the way down has begun.
		if (ActiveAttackedRoutine == null && !OnWayDown)
		{
			ActiveAttackedRoutine = MyPhysics.StartCoroutine(OnAttackedRoutine());
		}
	}

	private IEnumerator OnAttackedRoutine()
	{
		// A hop in progress finishes before the outer sequence is stopped, so the enemy is not
		// halted part-way along a hop.
		if (ActiveJumpRoutine != null)
		{
			while (ActiveSubJumpRoutine != null)
			{
				yield return null;
			}
			MyPhysics.StopCoroutine(ActiveJumpRoutine);
			ActiveJumpRoutine = null;
		}
		MyPhysics.animator.SetFloat("HitRightness", (UnityEngine.Random.value < 0.5f) ? 1 : 0);
		MyPhysics.animator.SetTrigger("HitReact");
		yield return new WaitForSeconds(1f);
		Vector3 CameraPos = GameController.GetLeadCamera().transform.position;
		Vector3 FromCamera = MyPhysics.transform.position - CameraPos;
		ActiveJumpRoutine = MyPhysics.StartCoroutine(JumpOffRoutine(FromCamera));
		// The hop off is stored in both fields, so Exit stops it through either, and Tick's
		// steering stays paused.
		ActiveSubJumpRoutine = ActiveJumpRoutine;
		yield return ActiveJumpRoutine;
		ActiveJumpRoutine = null;
		ActiveSubJumpRoutine = null;
		ActiveAttackedRoutine = null;
		GetTensionEnemyPhysics().GetNavMeshAgent().updateRotation = true;
		GetTensionEnemy().animator.applyRootMotion = PrevRootMotion;
		GoDie();
	}

	private void GoDie()
	{
		GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionGoDie);
	}

	public override void Exit()
	{
		base.Exit();
		GetAIInput().ClearMoveTarget();
		if (ActiveJumpRoutine != null)
		{
			MyPhysics.StopCoroutine(ActiveJumpRoutine);
			ActiveJumpRoutine = null;
		}
		// A hop or a hit reaction still running is stopped too, with the hop it runs inside it.
		if (ActiveSubJumpRoutine != null)
		{
			MyPhysics.StopCoroutine(ActiveSubJumpRoutine);
			ActiveSubJumpRoutine = null;
		}
		if (ActiveAttackedRoutine != null)
		{
			MyPhysics.StopCoroutine(ActiveAttackedRoutine);
			ActiveAttackedRoutine = null;
		}
		GetTensionEnemy().animator.applyRootMotion = PrevRootMotion;
		// Unity's object check releases the point only if it still exists.
		if (NearJumpPoint)
		{
			NearJumpPoint.BeingUsed = false;
		}
		GetTensionEnemyPhysics().GetNavMeshAgent().enabled = true;
	}
}
