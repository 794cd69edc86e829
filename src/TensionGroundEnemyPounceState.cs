/*
 * Plays a pounce as a root-motion animation. Enter disables the NavMeshAgent, clears the move
 * target, passes the distance alpha to the animator and fires the Pounce trigger. Exit undoes each
 * of these steps.
 */
using UnityEngine;

public class TensionGroundEnemyPounceState : TensionGroundEnemyBaseState
{
	public TensionGroundEnemyPounceState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{

	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);

		// With the agent off, root motion moves the transform instead of the agent.
		GetTensionEnemyPhysics().GetNavMeshAgent().enabled = false;
		GetAIInput().ClearMoveTarget();

		TensionEnemyPounceStateParams CastParams = InParams as TensionEnemyPounceStateParams;

		GetTensionEnemyPhysics().animator.ResetTrigger("Movement");
		GetTensionEnemyPhysics().animator.applyRootMotion = true;
		// CastParams is null if params of another type are passed, and this line would then throw.
		GetTensionEnemyPhysics().animator.SetFloat("PounceDistance", CastParams.PounceDistanceAlpha);
		GetTensionEnemyPhysics().animator.SetTrigger("Pounce");
	}

	public override void FixedTick()
	{
		base.FixedTick();

		HandleMovement(0.0f);
	}

	public override void Exit()
	{
		base.Exit();

		GetTensionEnemyPhysics().animator.SetTrigger("Movement");
		GetTensionEnemyPhysics().animator.applyRootMotion = false;
		// Sets the agent's next position to wherever the animation left the body, before the agent
		// is re-enabled.
		GetTensionEnemyPhysics().GetNavMeshAgent().nextPosition = GetTensionEnemyPhysics().transform.position;
		GetTensionEnemyPhysics().GetNavMeshAgent().enabled = true;
	}
}

public class TensionEnemyPounceStateParams : PhysicsStateParams
{
	public float PounceDistanceAlpha;

	public TensionEnemyPounceStateParams(float InPounceDistanceAlpha)
	{
		PounceDistanceAlpha = InPounceDistanceAlpha;
	}
}
