/*
 * Holds a ground enemy in place until a predicate returns true or a set time passes, then switches
 * to TensionTrickyApproach. The wait runs as a coroutine on the physics component. FixedTick keeps
 * the speed at zero, and Exit stops the coroutine if it is still running.
 */
using System;
using System.Collections;
using UnityEngine;

public class TensionGroundEnemyWaitState : TensionGroundEnemyBaseState
{

	Coroutine ActiveWaitActionRoutine;
	TensionEnemyWaitStateParams WaitParams;

	public TensionGroundEnemyWaitState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{

	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);

		// Stored before the coroutine starts, because the coroutine body runs up to its first
		// yield immediately.
		WaitParams = (TensionEnemyWaitStateParams)InParams;
		ActiveWaitActionRoutine = MyPhysics.StartCoroutine(WaitRoutine());

		GetTensionEnemyPhysics().GetNavMeshAgent().updateRotation = true;
		GetAIInput().ClearMoveTarget();
	}

	IEnumerator WaitRoutine()
	{
		// Null params skip the wait and switch at once.
		if (WaitParams)
		{
			if (WaitParams.WaitAction != null)
			{
				// The predicate is polled once per frame and takes priority over WaitTime.
				while (!WaitParams.WaitAction())
				{
					yield return null;
				}
			}
			else
			{
				yield return new WaitForSeconds((float)WaitParams.WaitTime);
			}
		}
		MyPhysics.ChangeState(PhysicsStateType.TensionTrickyApproach);

		ActiveWaitActionRoutine = null;
	}

	public override void FixedTick()
	{
		base.FixedTick();

		HandleMovement(0.0f);
	}

	public override void Exit()
	{
		base.Exit();

		if (ActiveWaitActionRoutine != null)
		{
			MyPhysics.StopCoroutine(ActiveWaitActionRoutine);
		}

		WaitParams = null;
	}
}

public class TensionEnemyWaitStateParams : PhysicsStateParams
{
	public float? WaitTime;
	public Func<bool> WaitAction;

	/// <summary>
	/// Each constructor sets exactly one of WaitTime and WaitAction and nulls the other.
	/// </summary>
	public TensionEnemyWaitStateParams(float InWaitTime)
	{
		WaitTime = InWaitTime;
		WaitAction = null;
	}

	public TensionEnemyWaitStateParams(Func<bool> InWaitAction)
	{
		WaitAction = InWaitAction;
		WaitTime = null;
	}
}
