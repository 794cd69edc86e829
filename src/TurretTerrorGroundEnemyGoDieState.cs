/*
 * Sends a dying ground enemy to the nearest die point and removes it, either on arrival or by
 * fading out on the way. Enter picks the closest point and starts the cull clock. Tick steers
 * toward the point and advances that clock, FixedTick drives movement at run-away speed, and Exit
 * fades out anything not yet destroyed. DestroyStarted keeps the fade from being requested twice.
 */
using UnityEngine;

public class TurretTerrorGroundEnemyGoDieState : TurretTerrorGroundEnemyBaseState
{
	/// <summary>
	/// Seconds spent travelling; Tick advances it only while the enemy is still outside reach of
	/// the die point.
	/// </summary>
	private float CullTimer;
	private bool CullStarted;
	private bool DestroyStarted;

	private TurretTerrorDiePoint TargetDiePoint;

	private float TimeToDisappear = 1.5f;

	public TurretTerrorGroundEnemyGoDieState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{
	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);

		TargetDiePoint = GetClosestDiePoint();
		CullStarted = true;

		CheckForWideTurn(TargetDiePoint.transform.position);
	}

	/// <summary>
	/// Linear scan for the nearest die point. Distances are compared against a start value of 1000,
	/// so if every point is that far or farther, the first point is returned. The list must hold at
	/// least one point, because index 0 is read up front.
	/// </summary>
	private TurretTerrorDiePoint GetClosestDiePoint()
	{
		var diePoints = Singleton<TurretTerrorLaneManager>.Instance.GetDiePoints();

		float closestDistance = 1000;
		TurretTerrorDiePoint closestDiePoint = diePoints[0];
		for (int i = 0; i < diePoints.Count; i++)
		{
			TurretTerrorDiePoint diePoint = diePoints[i];
			float initialDistance = (GetTurretTerrorEnemy().transform.position - diePoint.transform.position).magnitude;
			if (initialDistance < closestDistance)
			{
				closestDistance = initialDistance;
				closestDiePoint = diePoint;
			}
		}

		return closestDiePoint;
	}

	public override void Tick()
	{
		base.Tick();

		Vector3 targetPos = TargetDiePoint.transform.position;

		// During a hit-react the move target is cleared and the cull clock does not advance.
		if (GetTurretTerrorEnemy().IsRunningHitReactAnim())
		{
			GetAIInput().ClearMoveTarget();
			return;
		}

		if (Vector3.Distance(WadeUtils.SetY(MyPhysics.transform.position, targetPos.y), targetPos) > MaxReachedTargetDistance)
		{
			GetAIInput().UpdateMoveTarget(targetPos);

			if (CullStarted)
			{
				CullTimer += Time.deltaTime;
				if (CullTimer >= TimeToDisappear && !DestroyStarted)
				{
					FadeThenDestroy();
				}
			}
		}
		else
		{
			if (!DestroyStarted)
			{
				GameObject.Destroy(MyPhysics.gameObject);
			}
		}
	}

	public override void FixedTick()
	{
		base.FixedTick();

		float speed = GetTurretTerrorEnemy().RunAwaySpeed;
		if (GetTurretTerrorEnemy().IsRunningTurnAnim())
		{
			speed *= GetTurretTerrorEnemy().TurnMoveSpeedFactor;
		}

		if (GetTurretTerrorEnemy().IsRunningHitReactAnim())
		{
			HandleMovement(0f);
		}
		else
		{
			HandleMovement(speed);
		}
	}

	public override void Exit()
	{
		base.Exit();

		GetAIInput().ClearMoveTarget();

		//fail-safe in case we leave the state before fade-delay is over
		if (!DestroyStarted)
		{
			FadeThenDestroy();
		}
	}
	private void FadeThenDestroy()
	{
		DestroyStarted = true;

		MyPhysics.gameObject.GetComponent<TurretTerrorEnemy>().FadeThenDestroy();
	}
}
