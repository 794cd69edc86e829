/*
 * Holds a ground enemy still until a condition turns true or a time passes, then moves it to the
 * tricky approach state. Enter starts the wait coroutine on the physics component and clears the
 * move target. FixedTick passes zero speed to movement, and Exit stops the coroutine and drops the
 * params.
 */
using System.Collections;
using UnityEngine;

public class TurretTerrorGroundEnemyWaitState : TurretTerrorGroundEnemyBaseState
{
	private TurretTerrorEnemyWaitStateParams WaitParams;
	private Coroutine ActiveWaitActionRoutine;

	public TurretTerrorGroundEnemyWaitState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{
	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);
		WaitParams = (TurretTerrorEnemyWaitStateParams)InParams;
		ActiveWaitActionRoutine = MyPhysics.StartCoroutine(WaitRoutine());
		GetTurretTerrorEnemyPhysics().GetNavMeshAgent().updateRotation = true;
		GetAIInput().ClearMoveTarget();
	}

	private IEnumerator WaitRoutine()
	{
		if (WaitParams) //As long as WaitParams are there, we can move on
		{
			if (WaitParams.WaitAction != null) //You can pass an action you want to call
			{
				// The condition is polled once per frame. If it is already true, nothing yields,
				// so the state change runs inside Enter's StartCoroutine call.
				while (!WaitParams.WaitAction())
				{
					yield return null;
				}
			}
			else
			{
				yield return new WaitForSeconds(WaitParams.WaitTime.Value); //Or just a strait time to wait
			}
		}

		MyPhysics.ChangeState(PhysicsStateType.TurretTerrorTrickyApproach);
		ActiveWaitActionRoutine = null;
	}

	public override void FixedTick()
	{
		base.FixedTick();
		HandleMovement(0f);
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

public class TurretTerrorEnemyWaitStateParams : PhysicsStateParams
{
	public System.Func<bool> WaitAction;
	public float? WaitTime;

	/// <summary>
	/// Each constructor sets exactly one of the two members, which decides the branch WaitRoutine
	/// takes.
	/// </summary>
	public TurretTerrorEnemyWaitStateParams(float InWaitTime)
	{
		WaitTime = InWaitTime;
		WaitAction = null;
	}

	public TurretTerrorEnemyWaitStateParams(System.Func<bool> InWaitAction)
	{
		WaitAction = InWaitAction;
		WaitTime = null;
	}
}
