/*
 * Plays a root-motion pounce with the NavMesh agent switched off, then gives control back to the
 * agent on exit. Enter passes the params value to the animator's PounceDistance float and fires
 * Pounce. Exit restores the Movement trigger and turns root motion off.
 */
using UnityEngine;

public class TurretTerrorGroundEnemyPounceState : TurretTerrorGroundEnemyBaseState
{
	public TurretTerrorGroundEnemyPounceState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{
	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);
		GetTurretTerrorEnemyPhysics().GetNavMeshAgent().enabled = false;
		GetAIInput().ClearMoveTarget();

		TurretTerrorEnemyPounceStateParams Params = InParams as TurretTerrorEnemyPounceStateParams;

		GetTurretTerrorEnemyPhysics().animator.ResetTrigger("Movement");
		GetTurretTerrorEnemyPhysics().animator.applyRootMotion = true;
		GetTurretTerrorEnemyPhysics().animator.SetFloat("PounceDistance", Params.PounceDistanceAlpha);
		GetTurretTerrorEnemyPhysics().animator.SetTrigger("Pounce");
	}

	public override void FixedTick()
	{
		base.FixedTick();
		HandleMovement(0f);
	}

	public override void Exit()
	{
		base.Exit();

		GetTurretTerrorEnemyPhysics().animator.SetTrigger("Movement");
		GetTurretTerrorEnemyPhysics().animator.applyRootMotion = false;
		// The agent is moved to where root motion left the body before it is enabled again, so it
		// resumes from there and not from its old position.
		GetTurretTerrorEnemyPhysics().GetNavMeshAgent().nextPosition = GetTurretTerrorEnemyPhysics().transform.position;
		GetTurretTerrorEnemyPhysics().GetNavMeshAgent().enabled = true;
	}
}

public class TurretTerrorEnemyPounceStateParams : PhysicsStateParams
{
	public float PounceDistanceAlpha;
	public TurretTerrorEnemyPounceStateParams(float InPounceDistanceAlpha)
	{
		PounceDistanceAlpha = InPounceDistanceAlpha;
	}
}
