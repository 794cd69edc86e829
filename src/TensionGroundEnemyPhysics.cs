/*
 * Base physics component for NavMesh-driven ground enemies. It turns movement input into a
 * destination just ahead of the transform for the NavMeshAgent. Its editor gizmos show whether the
 * active state is grounded and draw the agent's current path. Subclasses must supply Start.
 */
using UnityEngine;

public abstract class TensionGroundEnemyPhysics : EntityPhysics
{
	NavMeshAgent MyNavMeshAgent;

	protected TensionGroundEnemyPhysics()
	{

	}

	public NavMeshAgent GetNavMeshAgent()
	{
		// Fetches the agent on the first call and caches it.
		if (!MyNavMeshAgent)
		{
			MyNavMeshAgent = GetComponent<NavMeshAgent>();
		}

		return MyNavMeshAgent;
	}

	public TensionGroundEnemy GetTensionEnemy()
	{
		return (TensionGroundEnemy)GetActor();
	}

	public override ActorSettings GetActorSettings()
	{
		return GetEntitySettings();
	}

	public override void HandleMovement(Vector2 input, float? speed = null, float overrideTurnSpeed = -1)
	{
		// Maps input x and y to world x and z, then sets the destination that far from the current
		// position, e.g. input (0, 1) aims one unit along +z. It reads the cached field directly,
		// so GetNavMeshAgent must have run once first. A null speed leaves the agent's speed
		// unchanged.
		Vector3 MoveDirection = Vector3.zero;
		MoveDirection.x = input.x;
		MoveDirection.z = input.y;

		if (MyNavMeshAgent.isOnNavMesh)
		{
			MyNavMeshAgent.SetDestination(transform.position + MoveDirection);

			if (speed != null)
			{
				MyNavMeshAgent.speed = (float)speed;
			}
		}
	}

	GUIStyle LabelGUIStyle = new GUIStyle();
	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		if (CurrentStateType != PhysicsStateType.None)
		{
			string OutText;
			// Assumes every state on this component is a TensionGroundEnemyBaseState.
			if (((TensionGroundEnemyBaseState)CurrentState).IsGrounded)
			{
				LabelGUIStyle.normal.textColor = Color.white;
				OutText = "Grounded";
			}
			else
			{
				LabelGUIStyle.normal.textColor = Color.red;
				OutText = "NOT GROUNDED, THIS IS BAD, TALK TO A PROGRAMMER";
			}

			GizmosImmediate.DrawLabel(transform.position + Vector3.up, OutText, 0.00f, LabelGUIStyle);
		}

		if (MyNavMeshAgent && MyNavMeshAgent.path != null)
		{
			for (int CornerIndex = 0; CornerIndex < MyNavMeshAgent.path.corners.Length; ++CornerIndex)
			{
				Vector3 CurrentCorner = MyNavMeshAgent.path.corners[CornerIndex];
				// Skips the first corner so each line joins a corner to the one before it.
				if (CornerIndex > 0)
				{
					Vector3 PreviousCorner = MyNavMeshAgent.path.corners[CornerIndex - 1];

					Gizmos.color = Color.white;
					Gizmos.DrawLine(CurrentCorner, PreviousCorner);
				}
			}
		}
	}

	protected abstract void Start();
}
