/*
 * Leads a ground enemy from the outer edge to the nearest exit point allowed for its kind, then
 * sends it on to the OuterMiddle zone. Enter clears movement, lets the NavMesh agent rotate the
 * body and triggers the Movement animation. Each Tick picks the closest viable exit point again,
 * snaps it to the NavMesh, and either updates the move target or changes state once in reach.
 * FixedTick applies run-away speed, scaled while turning.
 */
using UnityEngine;

public class TurretTerrorGroundEnemyOuterEdgeState : TurretTerrorGroundEnemyBaseState
{
	public TurretTerrorGroundEnemyOuterEdgeState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{
	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);

		GetAIInput().ClearMoveTarget();
		GetTurretTerrorEnemyPhysics().GetNavMeshAgent().updateRotation = true;
		GetTurretTerrorEnemy().animator.SetTrigger("Movement");
	}

	public override void Tick()
	{
		if (GetAIInput())
		{
			Vector3 exitPointPos = GetExitPoint().transform.position;
			NavMeshHit hit;
			// If no NavMesh position lies within MaxOffNavMeshFixDistance, the raw exit point
			// position is used as the target.
			if (NavMesh.SamplePosition(exitPointPos, out hit, GetTurretTerrorEnemy().MaxOffNavMeshFixDistance, NavMesh.AllAreas))
			{
				exitPointPos = hit.position;
			}

			GizmosImmediate.DrawWireSphere(exitPointPos, 0.69f, "nice");

			// The body's height is set to the target's Y, so only horizontal distance decides
			// arrival.
			float distanceToTarget = Vector3.Distance(WadeUtils.SetY(MyPhysics.transform.position, exitPointPos.y), exitPointPos);
			bool hasReachedTarget = distanceToTarget <= MaxReachedTargetDistance;
			if (hasReachedTarget)
			{
				GetTurretTerrorEnemyPhysics().ChangeState(PhysicsStateType.TurretTerrorGoToZone, new TurretTerrorEnemyGoToZoneStateParams(TurretTerrorZone.OuterMiddle));
			}
			else
			{
				GetAIInput().UpdateMoveTarget(exitPointPos);
			}
		}
	}

	private OuterEdgeExitPoint GetExitPoint()
	{
		TurretTerrorEnemy TurretTerrorEnemy = GetTurretTerrorEnemy();
		var exitPoints = Singleton<TurretTerrorLaneManager>.Instance.GetOuterEdgeExitPoints();

		// Raptors may use only points with AllowRaptors, and Compes only points with AllowCompes;
		// any other enemy type adds nothing. At least one viable point must exist, because index 0
		// is read unconditionally.
		System.Collections.Generic.List<OuterEdgeExitPoint> viableExitPoints = new System.Collections.Generic.List<OuterEdgeExitPoint>();
		for (int i = 0; i < exitPoints.Count; i++)
		{
			OuterEdgeExitPoint exitPoint = exitPoints[i];
			if (TurretTerrorEnemy.GetAssociatedWaveEnemyType() == WaveEnemyType.Raptor)
			{
				if (exitPoint.AllowRaptors)
				{
					viableExitPoints.Add(exitPoint);
				}
			}
			else if (TurretTerrorEnemy.GetAssociatedWaveEnemyType() == WaveEnemyType.Compe)
			{
				if (exitPoint.AllowCompes)
				{
					viableExitPoints.Add(exitPoint);
				}
			}
		}

		OuterEdgeExitPoint closestExitPoint = viableExitPoints[0];
		// Squared distances rank the points the same as true distances but skip the square root.
		float closestDistance = (TurretTerrorEnemy.transform.position - closestExitPoint.transform.position).sqrMagnitude;
		if (viableExitPoints.Count > 1)
		{
			for (int i = 0; i < viableExitPoints.Count; i++)
			{
				OuterEdgeExitPoint exitPoint = viableExitPoints[i];
				float distance = (TurretTerrorEnemy.transform.position - exitPoint.transform.position).sqrMagnitude;
				if (distance < closestDistance)
				{
					closestDistance = distance;
					closestExitPoint = exitPoint;
				}
			}
		}

		return closestExitPoint;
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
	}
}
