/*
 * Moves a compe onto a jump point and back down. Enter claims the point, remembers root motion,
 * and steers toward the point snapped to the NavMesh. Tick keeps steering until within the max
 * jump distance, then starts JumpPointRoutine: hop on with the NavMesh agent off, wait three
 * seconds, hop off toward the camera, and return to the tricky approach. An attack before the way
 * down waits for the current hop, cancels the rest, plays a hit reaction, hops away from the
 * camera and sends the compe to die. Exit stops every routine, restores root motion, frees the
 * point and re-enables the agent.
 */
using UnityEngine;
using System.Collections;

public class TurretTerrorCompeGoToJumpPointState : TurretTerrorGroundEnemyBaseState {
	private TurretTerrorJumpPoint NearJumpPoint;
	/// <summary>
	/// ActiveSubJumpRoutine is the single hop running inside the whole on-wait-off sequence held by
	/// ActiveJumpRoutine. OnAttackedRoutine waits on it so a hop is never cut short.
	/// </summary>
	private Coroutine ActiveSubJumpRoutine;
	
	private Coroutine ActiveJumpRoutine;
	private Coroutine ActiveAttackedRoutine;
	
	/// <summary>
	/// Set once the hop off starts; attacks are ignored from then on.
	/// </summary>
	private bool OnWayDown = false;
	
	private bool PrevRootMotion;
	
	public TurretTerrorCompeGoToJumpPointState(EntityPhysics InEntityPhysics, ActorInput InInput)
		: base(InEntityPhysics, InInput) {
	}
	
	private TurretTerrorCompe GetTurretTerrorCompe() {
		return MyPhysics.GetActor() as TurretTerrorCompe;
	}
	
	/**
	 * STATE MACHINE
	 */
	
	public override void Enter(PhysicsStateParams InParams) {
		base.Enter(InParams);
		
		// Requires this params type. Any other type casts to null, and the next line would then
		// fail.
		TurretTerrorCompeGoToJumpPointStateParams Params = InParams as TurretTerrorCompeGoToJumpPointStateParams;
		NearJumpPoint = Params.NearJumpPoint;
		// The point stays claimed until Exit releases it.
		NearJumpPoint.BeingUsed = true;
		
		PrevRootMotion = GetTurretTerrorEnemy().animator.applyRootMotion;
		
		ActiveJumpRoutine = null;
		OnWayDown = false;
		
		Vector3 TargetPos = NearJumpPoint.transform.position;
		// Snaps the target onto the NavMesh when a point lies within MaxOffNavMeshFixDistance;
		// otherwise the raw position is kept.
		if (NavMesh.SamplePosition(TargetPos, out NavMeshHitInfo, GetTurretTerrorEnemy().MaxOffNavMeshFixDistance, NavMesh.AllAreas)) {
			TargetPos = NavMeshHitInfo.position;
		}
		
		GetAIInput().UpdateMoveTarget(TargetPos);
		CheckForWideTurn(TargetPos);
	}
	
	public override void Tick() {
		// Steering pauses while a jump or hit reaction runs, since those move the transform
		// directly.
		if (!(ActiveJumpRoutine != null || ActiveAttackedRoutine != null)) {
			base.Tick();
			
			// Uses the compe's own height so the distance check ignores the jump point's
			// elevation.
			Vector3 TargetPos = NearJumpPoint.transform.position.SetY(GetTurretTerrorCompe().transform.position.y);
			
			if (NavMesh.SamplePosition(TargetPos, out NavMeshHitInfo, GetTurretTerrorEnemy().MaxOffNavMeshFixDistance, NavMesh.AllAreas)) {
				TargetPos = NavMeshHitInfo.position;
			}
			
			// Within the max distance, 2 units by default, the jump starts. Setting
			// ActiveJumpRoutine keeps later ticks from starting another.
			if (Vector3.Distance(MyPhysics.transform.position, TargetPos) > GetTurretTerrorCompe().GetJumpPointMaxDistance()) {
				GetAIInput().UpdateMoveTarget(TargetPos);
			}
			else {
				ActiveJumpRoutine = MyPhysics.StartCoroutine(JumpPointRoutine());
			}
			
			GizmosImmediate.DrawWireSphere(TargetPos, 0.5f, "target pos", 0.0f);
		}
	}
	
	public override void FixedTick() {
		base.FixedTick();
		
		float MoveSpeed = GetTurretTerrorEnemy().RunAwaySpeed;
		if (GetTurretTerrorEnemy().IsRunningTurnAnim())
		{
			MoveSpeed *= GetTurretTerrorEnemy().TurnMoveSpeedFactor;
		}
		HandleMovement(MoveSpeed, -1.0f);
	}
	
	private IEnumerator JumpPointRoutine() {
		PrevRootMotion = GetTurretTerrorEnemy().animator.applyRootMotion;
		GetTurretTerrorEnemy().animator.applyRootMotion = false;
		
		GetTurretTerrorEnemy().animator.ResetTrigger("Movement");
		GetTurretTerrorEnemy().animator.SetFloat("MoveSpeed", 0.0f);
		
		ActiveSubJumpRoutine = MyPhysics.StartCoroutine(JumpOnRoutine());
		// Yielding a Coroutine waits until it finishes.
		yield return ActiveSubJumpRoutine;
		
		yield return new WaitForSeconds(3.0f);
		
		Vector3 CameraPos = GameController.GetLeadCamera().transform.position;
		Vector3 ToCamera = CameraPos - MyPhysics.transform.position;
		
		OnWayDown = true;
		
		ActiveSubJumpRoutine = MyPhysics.StartCoroutine(JumpOffRoutine(ToCamera));
		yield return ActiveSubJumpRoutine;
		
		ActiveJumpRoutine = null;
		
		GetTurretTerrorEnemy().animator.applyRootMotion = PrevRootMotion;
		GetTurretTerrorEnemyPhysics().ChangeState(PhysicsStateType.TurretTerrorTrickyApproach, null);
	}
	
	private IEnumerator JumpOnRoutine() {
		// The agent is turned off so it does not hold the transform to the NavMesh during the hop.
		GetTurretTerrorEnemyPhysics().GetNavMeshAgent().enabled = false;
		
		Vector3 EndPos = NearJumpPoint.transform.position;
		
		yield return JumpRoutine(EndPos);
		
		ActiveSubJumpRoutine = null;
	}
	
	private IEnumerator JumpOffRoutine(Vector3 EndDir) {
		// Lands half a unit along EndDir, snapped to the NavMesh where possible.
		Vector3 EndPos = MyPhysics.transform.position + EndDir.normalized * 0.5f;
		
		if (NavMesh.SamplePosition(EndPos, out NavMeshHitInfo, GetTurretTerrorEnemy().MaxOffNavMeshFixDistance, NavMesh.AllAreas)) {
			EndPos = NavMeshHitInfo.position;
		}
		
		yield return JumpRoutine(EndPos);
		
		GetTurretTerrorEnemyPhysics().GetNavMeshAgent().enabled = true;
		
		ActiveSubJumpRoutine = null;
	}
	
	private IEnumerator JumpRoutine(Vector3 EndPos) {
		Vector3 StartPos = MyPhysics.transform.position;
		Quaternion StartRot = MyPhysics.transform.rotation;
		
		// Final facing is the horizontal direction of travel.
		Vector3 EndForward = (EndPos - MyPhysics.transform.position).SetY(0).normalized;
		Quaternion EndRot = Quaternion.LookRotation(EndForward, Vector3.up);
		
		Gizmos.color = Color.green;
		GizmosImmediate.DrawSphere(StartPos, 0.2f, "Start", 2);
		
		Gizmos.color = Color.red;
		GizmosImmediate.DrawSphere(EndPos, 0.2f, "End", 2);
		
		Gizmos.color = Color.white;
		GizmosImmediate.DrawLine(StartPos, EndPos, string.Empty, 2);
		
		MyPhysics.animator.SetTrigger("JumpPoint");
		// Short pause after the trigger before the body starts to move.
		yield return new WaitForSeconds(0.25f);
		
		float JumpTimer = 0.0f;
		// Linear blend over ToJumpPointTime: at 0.7 s, a frame at 0.35 s puts the body halfway.
		// Lerp clamps alpha, and the exact end pose is set after the loop.
		while (JumpTimer < GetTurretTerrorCompe().GetToJumpPointTime()) {
			JumpTimer += Time.deltaTime;
			float TimeAlpha = JumpTimer / GetTurretTerrorCompe().GetToJumpPointTime();
			
			MyPhysics.transform.position = Vector3.Lerp(StartPos, EndPos, TimeAlpha);
			MyPhysics.transform.rotation = Quaternion.Lerp(StartRot, EndRot, TimeAlpha);
			
			yield return null;
		}
		
		MyPhysics.transform.position = EndPos;
		MyPhysics.transform.rotation = EndRot;
	}
	
	public void OnAttacked() {
		// Allows at most one hit reaction at a time, and none once the compe is on its way down.
		if (ActiveAttackedRoutine == null && !OnWayDown) {
			ActiveAttackedRoutine = MyPhysics.StartCoroutine(OnAttackedRoutine());
		}
	}
	
	private IEnumerator OnAttackedRoutine() {
		if (ActiveJumpRoutine != null) {
			// Waits out the current hop so the compe is not stopped mid-air, then cancels the
			// remaining sequence.
			while (ActiveSubJumpRoutine != null) {
				yield return null;
			}
			
			if (MyPhysics != null) {
				MyPhysics.StopCoroutine(ActiveJumpRoutine);
			}
			ActiveJumpRoutine = null;
		}
		
		MyPhysics.animator.SetFloat("HitRightness", Random.value < 0.5f ? 1 : 0);
		MyPhysics.animator.SetTrigger("HitReact");
		yield return new WaitForSeconds(1);
		
		Vector3 CameraPos = GameController.GetLeadCamera().transform.position;
		Vector3 FromCamera = MyPhysics.transform.position - CameraPos;
		// The same handle goes in both fields so Exit can stop this hop by either one.
		ActiveJumpRoutine = MyPhysics.StartCoroutine(JumpOffRoutine(FromCamera));
		ActiveSubJumpRoutine = ActiveJumpRoutine;
		yield return ActiveJumpRoutine;
		
		ActiveJumpRoutine = null;
		ActiveSubJumpRoutine = null;
		ActiveAttackedRoutine = null;
		GetTurretTerrorEnemyPhysics().GetNavMeshAgent().updateRotation = true;
		GetTurretTerrorEnemy().animator.applyRootMotion = PrevRootMotion;
		// After the hop away, the compe always goes to the die state.
		GoDie();
	}
	
	private void GoDie() {
		GetTurretTerrorEnemyPhysics().ChangeState(PhysicsStateType.TurretTerrorGoDie, null);
	}
	
	public override void Exit() {
		base.Exit();
		
		GetAIInput().ClearMoveTarget();
		
		if (ActiveJumpRoutine != null) {
			MyPhysics.StopCoroutine(ActiveJumpRoutine);
			ActiveJumpRoutine = null;
		}
		// A hop or a hit reaction still running is stopped too, with the hop it runs inside it.
		if (ActiveSubJumpRoutine != null) {
			MyPhysics.StopCoroutine(ActiveSubJumpRoutine);
			ActiveSubJumpRoutine = null;
		}
		if (ActiveAttackedRoutine != null) {
			MyPhysics.StopCoroutine(ActiveAttackedRoutine);
			ActiveAttackedRoutine = null;
		}
		GetTurretTerrorEnemy().animator.applyRootMotion = PrevRootMotion;
		
		if (NearJumpPoint) {
			NearJumpPoint.BeingUsed = false;
		}
		
		// Re-enabled on every exit, because a hop may have been stopped while the agent was off.
		GetTurretTerrorEnemyPhysics().GetNavMeshAgent().enabled = true;
	}
}
