/*
 * Base physics component for ground enemies that move through a NavMeshAgent. Movement input
 * becomes a destination a short step ahead of the body. Editor gizmos show whether the current
 * state is grounded and draw the agent's current path.
 */
using UnityEngine;

public abstract class TurretTerrorGroundEnemyPhysics : EntityPhysics
{
	protected abstract void Start();
	private NavMeshAgent MyNavMeshAgent;
	private GUIStyle LabelGUIStyle = new GUIStyle();

	#region Utils

	/// <summary>
	/// Looks up the agent on first use and caches it.
	/// </summary>
	public NavMeshAgent GetNavMeshAgent()
	{
		if (!MyNavMeshAgent)
		{
			MyNavMeshAgent = GetComponent<NavMeshAgent>();
		}

		return MyNavMeshAgent;
	}

	public TurretTerrorGroundEnemy GetTurretTerrorEnemy()
	{
		return (TurretTerrorGroundEnemy)GetActor();
	}

	public override ActorSettings GetActorSettings()
	{
		return GetEntitySettings();
	}

	#endregion

	/// <summary>
	/// Input x and y become world x and z offsets, and the agent is sent to the current position
	/// plus that offset. This reads the cached field directly, so GetNavMeshAgent must have run
	/// first. Nothing happens while the agent is off the NavMesh, and a null speed leaves the
	/// agent's speed unchanged.
	/// </summary>
	public override void HandleMovement(Vector2 input, float? speed = null, float overrideTurnSpeed = -1)
	{
		Vector3 localDirection = Vector3.zero;
		localDirection.x = input.x;
		localDirection.z = input.y;

		// Move
		if (MyNavMeshAgent.isOnNavMesh)
		{
			MyNavMeshAgent.SetDestination(transform.position + localDirection);
			if (speed.HasValue)
			{
				MyNavMeshAgent.speed = speed.Value;
			}
		}
	}

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		if (CurrentStateType != default(PhysicsStateType))
		{
			TurretTerrorGroundEnemyBaseState GroundState = (TurretTerrorGroundEnemyBaseState)CurrentState;

			#region Grounded

			string IsGroundedString;
			if (GroundState.IsGrounded)
			{
				LabelGUIStyle.normal.textColor = Color.white;
				IsGroundedString = "Grounded";
			}
			else
			{
				LabelGUIStyle.normal.textColor = Color.red;
				IsGroundedString = "NOT GROUNDED, THIS IS BAD, TALK TO A PROGRAMMER";
			}

			GizmosImmediate.DrawLabel(transform.position + Vector3.up, IsGroundedString, 0f, LabelGUIStyle);
			#endregion
		}

		#region Path Corners

		// Each corner after the first is joined to the one before it, drawing the path as a
		// polyline.
		if (MyNavMeshAgent && MyNavMeshAgent.path != null)
		{
			for (int i = 0; i < MyNavMeshAgent.path.corners.Length; i++)
			{
				Vector3 cornerPos = MyNavMeshAgent.path.corners[i];
				if (i > 0)
				{
					Vector3 prevCornerPos = MyNavMeshAgent.path.corners[i - 1];
					Gizmos.color = Color.white;
					Gizmos.DrawLine(cornerPos, prevCornerPos);
				}
			}
		}
		#endregion

	}

}
