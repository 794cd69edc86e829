/*
 * Sends a ground enemy to the start of a zone on the lane it occupies when the state is entered.
 * Once it is within MaxReachedTargetDistance horizontally, the state switches to
 * TensionTrickyApproach. While a hit react animation runs, the move target is cleared and
 * FixedTick moves at zero speed; steering resumes afterwards. The lane is read once on Enter, so
 * changing lanes on the way does not move the target.
 */
using UnityEngine;

public class TensionGroundEnemyGoToZoneState : TensionGroundEnemyBaseState
{
	Vector3 TargetPos = Vector3.zero;

	public TensionGroundEnemyGoToZoneState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{

	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);

		// Hard cast: params of any other type throw here.
		TensionEnemyGoToZoneStateParams CastParams = (TensionEnemyGoToZoneStateParams)InParams;
		TargetPos = Singleton<LaneManager>.Instance.GetLaneZoneStart(GetTensionEnemy().GetLaneNum(), CastParams.TargetZone);

		NavMeshHit OutHit;
		// If no NavMesh point lies within MaxOffNavMeshFixDistance, the unsnapped zone start is
		// kept.
		if (NavMesh.SamplePosition(TargetPos, out OutHit, GetTensionEnemy().MaxOffNavMeshFixDistance, NavMesh.AllAreas))
		{
			TargetPos = OutHit.position;
		}

		CheckForWideTurn(TargetPos);
	}

	public override void Tick()
	{
		base.Tick();

		if (GetTensionEnemy().IsRunningHitReactAnim())
		{
			GetAIInput().ClearMoveTarget();
		}
		else if (Vector3.Distance(WadeUtils.SetY(MyPhysics.transform.position, TargetPos.y), TargetPos) > MaxReachedTargetDistance)
		{
			GetAIInput().UpdateMoveTarget(TargetPos);
		}
		else
		{
			GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionTrickyApproach);
		}

		CheckForStuck(5.0f);
	}

	public override void FixedTick()
	{
		base.FixedTick();

		float RunSpeed = GetTensionEnemy().RunAwaySpeed;

		if (GetTensionEnemy().IsRunningTurnAnim())
		{
			RunSpeed *= GetTensionEnemy().TurnMoveSpeedFactor;
		}

		if (GetTensionEnemy().IsRunningHitReactAnim())
		{
			HandleMovement(0);
		}
		else
		{
			HandleMovement(RunSpeed);
		}
	}

	public override void Exit()
	{
		base.Exit();

		GetAIInput().ClearMoveTarget();
	}
}

public class TensionEnemyGoToZoneStateParams : PhysicsStateParams
{
	public TensionZone TargetZone;

	public TensionEnemyGoToZoneStateParams(TensionZone InTargetZone)
	{
		TargetZone = InTargetZone;
	}
}
