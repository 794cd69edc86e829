/*
 * Walks a ground enemy to a fixed world point, can idle there for a set time, and then switches to
 * TensionTrickyApproach. Tick checks the horizontal distance each frame and keeps re-sending the
 * target while the enemy is far. Once it is close, a coroutine run on the enemy clears the move
 * target, waits, then clears both the wait time and its own handle. The next close Tick then makes
 * the switch, and Exit stops any wait still pending.
 */
using System.Collections;
using UnityEngine;

public class TensionGroundEnemyGoToPointState : TensionGroundEnemyBaseState
{
	Vector3 TargetPos = Vector3.zero;

	float? WaitAtTargetTime = null;

	Coroutine ActiveWaitAtTargetRoutine = null;

	public TensionGroundEnemyGoToPointState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{

	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);

		TensionEnemyGoToPointStateParams CastParams = InParams as TensionEnemyGoToPointStateParams;

		// Params must be TensionEnemyGoToPointStateParams. With any other type the as-cast yields
		// null and this line throws.
		TargetPos = CastParams.TargetPos;
		WaitAtTargetTime = CastParams.WaitAtTargetTime;

		GetAIInput().UpdateMoveTarget(TargetPos);
		CheckForWideTurn(TargetPos);
	}

	public override void Tick()
	{
		base.Tick();

		// Setting the target to the enemy's own height makes the distance check horizontal.
		TargetPos = WadeUtils.SetY(TargetPos, MyPhysics.transform.position.y);
		if (Vector3.Distance(MyPhysics.transform.position, TargetPos) > MaxReachedTargetDistance)
		{
			GizmosImmediate.DrawWireSphere(TargetPos, 0.69f, "nice");

			GetAIInput().UpdateMoveTarget(TargetPos);
		}
		else if (WaitAtTargetTime != null)
		{
			// The handle stops later ticks from starting a second wait.
			if (ActiveWaitAtTargetRoutine == null)
			{
				ActiveWaitAtTargetRoutine = GetTensionEnemy().StartCoroutine(WaitAtTargetRoutine());
			}
		}
		else if (ActiveWaitAtTargetRoutine == null)
		{
			// Reached, with no wait left to start and none running.
			GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionTrickyApproach);
		}

		CheckForStuck(5.0f);
	}

	IEnumerator WaitAtTargetRoutine()
	{
		// If the enemy is pushed away during the wait, the first branch of Tick resumes steering
		// while this routine keeps counting.
		GetAIInput().ClearMoveTarget();

		yield return new WaitForSeconds((float)WaitAtTargetTime);
		// Clearing both fields lets the last branch of Tick fire on the next frame.
		ActiveWaitAtTargetRoutine = null;

		WaitAtTargetTime = null;
	}

	public override void FixedTick()
	{
		base.FixedTick();

		float RunSpeed = GetTensionEnemy().RunAwaySpeed;
		if (GetTensionEnemy().IsRunningTurnAnim())
		{
			RunSpeed *= GetTensionEnemy().TurnMoveSpeedFactor;
		}

		HandleMovement(RunSpeed);
	}

	public override void Exit()
	{
		base.Exit();

		GetAIInput().ClearMoveTarget();
		if (ActiveWaitAtTargetRoutine != null)
		{
			GetTensionEnemy().StopCoroutine(ActiveWaitAtTargetRoutine);
			ActiveWaitAtTargetRoutine = null;
		}
	}
}

public class TensionEnemyGoToPointStateParams : PhysicsStateParams
{
	public Vector3 TargetPos = Vector3.zero;
	public float? WaitAtTargetTime = 0.0f;

	public TensionEnemyGoToPointStateParams(Vector3 InTargetPos, float? InWaitAtTargetTime = null)
	{
		TargetPos = InTargetPos;
		WaitAtTargetTime = InWaitAtTargetTime;
	}
}
