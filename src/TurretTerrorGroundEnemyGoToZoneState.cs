/*
 * Moves a ground enemy into a requested lane zone and then switches it to the tricky approach
 * state. Enter picks a random point in that zone and snaps it onto the NavMesh. Tick steers toward
 * the point and pauses during hit reacts. It leaves as soon as the enemy stands in the target zone
 * or is within reach of the point. FixedTick uses run-away speed, scaled while turning and zero
 * during hit reacts.
 */
using UnityEngine;

public class TurretTerrorGroundEnemyGoToZoneState : TurretTerrorGroundEnemyBaseState
{
	private TurretTerrorZone TargetZone;

	private Vector3 TargetPos = Vector3.zero;

	public TurretTerrorGroundEnemyGoToZoneState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{
	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);

		TurretTerrorEnemyGoToZoneStateParams Params = (TurretTerrorEnemyGoToZoneStateParams)InParams;
		SetTargetPosInZone(Params.TargetZone);
		TargetZone = Params.TargetZone;

		CheckForWideTurn(TargetPos);
	}

	/// <summary>
	/// Tries up to 10 random points and uses the first one that has a NavMesh position within
	/// MaxOffNavMeshFixDistance, snapped onto the mesh. If all 10 miss, TargetPos keeps the last
	/// unsnapped random point.
	/// </summary>
	private void SetTargetPosInZone(TurretTerrorZone InZone)
	{
		for (int i = 0, attempts = 10; i < attempts; i++)
		{
			TargetPos = Singleton<TurretTerrorLaneManager>.Instance.GetRandomPointInZone(InZone);
			NavMeshHit hit;
			if (NavMesh.SamplePosition(TargetPos, out hit, GetTurretTerrorEnemy().MaxOffNavMeshFixDistance, NavMesh.AllAreas))
			{
				TargetPos = hit.position;
				break;
			}
		}
	}

	public override void Tick()
	{
		GizmosImmediate.DrawWireSphere(TargetPos, 0.5f, "target pos");

		if (GetTurretTerrorEnemy().IsRunningHitReactAnim())
		{
			GetAIInput().ClearMoveTarget();
		}
		else if (Singleton<TurretTerrorLaneManager>.Instance.GetZoneAtPosition(GetTurretTerrorEnemy().transform.position) == TargetZone)
		{
			GetAIInput().ClearMoveTarget();
			GetTurretTerrorEnemyPhysics().ChangeState(PhysicsStateType.TurretTerrorTrickyApproach);
		}
		else if (Vector3.Distance(WadeUtils.SetY(MyPhysics.transform.position, TargetPos.y), TargetPos) > MaxReachedTargetDistance)
		{
			GetAIInput().UpdateMoveTarget(TargetPos);
		}
		else
		{
			GetAIInput().ClearMoveTarget();
			GetTurretTerrorEnemyPhysics().ChangeState(PhysicsStateType.TurretTerrorTrickyApproach);
		}

		CheckForStuck();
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
	}
}

public class TurretTerrorEnemyGoToZoneStateParams : PhysicsStateParams
{
	public TurretTerrorZone TargetZone;
	public TurretTerrorEnemyGoToZoneStateParams(TurretTerrorZone InTargetZone)
	{
		TargetZone = InTargetZone;
	}
}
