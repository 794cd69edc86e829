/*
 * Walks a ground enemy to a fixed position, can pause it there, and then hands it to the tricky
 * approach state. Enter reads the target and the optional wait from the params. Tick re-issues the
 * move target until the enemy is in reach, then starts a coroutine on the enemy that clears
 * movement and waits. Exit stops that coroutine so it cannot outlive the state.
 */
using System.Collections;
using UnityEngine;

public class TurretTerrorGroundEnemyGoToPointState : TurretTerrorGroundEnemyBaseState
{
	private Vector3 TargetPos = Vector3.zero;
	private float? WaitAtTargetTime;

	private Coroutine ActiveWaitAtTargetRoutine;

	public TurretTerrorGroundEnemyGoToPointState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{
	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);

		TurretTerrorEnemyGoToPointStateParams Params = InParams as TurretTerrorEnemyGoToPointStateParams;
		TargetPos = Params.TargetPos;
		WaitAtTargetTime = Params.WaitAtTargetTime;

		GetAIInput().UpdateMoveTarget(TargetPos);

		CheckForWideTurn(TargetPos);
	}

	public override void Tick()
	{
		// This uses full 3D distance, so a height gap also keeps the enemy moving.
		if (Vector3.Distance(MyPhysics.transform.position, TargetPos) > MaxReachedTargetDistance)
		{
			// Go to point
			GizmosImmediate.DrawWireSphere(TargetPos, 0.69f, "nice");
			GetAIInput().UpdateMoveTarget(TargetPos);
		}
		else
		{
			if (WaitAtTargetTime.HasValue)
			{
				// Wait at point 
				if (ActiveWaitAtTargetRoutine == null)
				{
					ActiveWaitAtTargetRoutine = GetTurretTerrorEnemy().StartCoroutine(WaitAtTargetRoutine());
				}
			}
			else if (ActiveWaitAtTargetRoutine == null)
			{
				// Done
				GetTurretTerrorEnemyPhysics().ChangeState(PhysicsStateType.TurretTerrorTrickyApproach);
			}
		}

		CheckForStuck();
	}

	private IEnumerator WaitAtTargetRoutine()
	{
		GetAIInput().ClearMoveTarget();
		yield return new WaitForSeconds(WaitAtTargetTime.Value);
		// Clearing both fields sends the next in-reach Tick to the else-if branch, which changes
		// state instead of waiting again.
		ActiveWaitAtTargetRoutine = null;
		WaitAtTargetTime = null;
	}

	public override void FixedTick()
	{
		base.FixedTick();

		float speed = GetTurretTerrorEnemy().RunAwaySpeed;
		if (GetTurretTerrorEnemy().IsRunningTurnAnim())
		{
			speed *= GetTurretTerrorEnemy().TurnMoveSpeedFactor;
		}

		HandleMovement(speed);
	}

	public override void Exit()
	{
		base.Exit();

		GetAIInput().ClearMoveTarget();
		if (ActiveWaitAtTargetRoutine != null)
		{
			GetTurretTerrorEnemy().StopCoroutine(ActiveWaitAtTargetRoutine);
			ActiveWaitAtTargetRoutine = null;
		}
	}
}

public class TurretTerrorEnemyGoToPointStateParams : PhysicsStateParams
{
	public Vector3 TargetPos = Vector3.zero;
	/// <summary>
	/// The 0 here is always overwritten by the constructor; leaving out the argument gives null,
	/// which means no wait.
	/// </summary>
	public float? WaitAtTargetTime = 0f;
	public TurretTerrorEnemyGoToPointStateParams(Vector3 InTargetPos, float? InWaitAtTargetTime = null)
	{
		TargetPos = InTargetPos;
		WaitAtTargetTime = InWaitAtTargetTime;
	}
}
