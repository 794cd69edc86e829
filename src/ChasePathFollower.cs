using UnityEngine;
using System.Collections;

public class ChasePathFollower : MonoBehaviour
{
	[SerializeField] bool																SnapToGround;
	[SerializeField] bool																KeepFlat;

	Transform																			CurrentNode = null;
	Transform																			NextNode = null;
	[SerializeField] float																SwitchNodeDistance = 1.0f;

	[SerializeField] public float														PathFollowSpeed = 2.0f;
	[SerializeField] float																VehicleRotationSpeed = 2.0f;

    //  Waits for the scenario, then takes the first two path nodes and moves along the path.
    void Start()
    {
		StartCoroutine(InitializeRoutine());
    }

	IEnumerator																			InitializeRoutine()
	{
		ChaseScenario																	scenario = Singleton<ChaseScenario>.Instance;
		// Nothing is read from the scenario until it reports Initialized, so the path nodes are
		// ready by then.
		yield return new WaitUntil(() => scenario.Initialized);

		// Each scenario AdvancePath call hands out the next node. The first node places the
		// vehicle and the second sets its heading.
		CurrentNode = scenario.AdvancePath();
		NextNode = scenario.AdvancePath();

		// With fewer than two nodes, CanMove stays false and the vehicle never moves.
		if (CurrentNode != null)
		{
			SetPathLocation(CurrentNode.position);

			if (NextNode != null)
			{
				SetPathRotation(NextNode.position);
			}
		}
		yield return null;
	}

	bool																				AdvancePath()
	{
		if (NextNode == null)
		{
			return false;
		}

		CurrentNode = NextNode;
		// At the end of the path this becomes null, which stops movement through CanMove.
		NextNode = Singleton<ChaseScenario>.Instance.AdvancePath();
		return true;
	}

	void																				SetPathLocation(Vector3 InPosition)
	{
		transform.position = InPosition;
	}

	void																				SetPathRotation(Vector3 InLookDirection)
	{
		transform.LookAt(InLookDirection);
	}

	Vector3 																			GetVectorToNextNode()
	{
		return NextNode.position - transform.position;
	}

	/// <summary>
	/// Returns True when we have progressed passed the next node
	/// </summary>
	/// <returns></returns>
	bool																				ProgressToNext()
	{
		if (!CanMove())
		{
			return false;
		}
		Vector3																			CurrentPosition = transform.position;
		Vector3																			CurrentNodePosition = CurrentNode.position;
		Vector3																			NextNodePosition = NextNode.position;

		Vector3																			PathDirection = (NextNodePosition - CurrentNodePosition);	//Direction from current node to the next node
		Vector3																			PlayerOffset = (CurrentPosition - CurrentNodePosition);	//Position vs node position

		float																			PathDistance = PathDirection.magnitude;
		// The node switches slightly before the vehicle reaches it. Path 20, switch 1 gives
		// max(19, 18) = 19. Path 5 gives max(4, 4.5) = 4.5, so short segments switch at 90%.
		float																			SwitchDist = Mathf.Max((PathDistance - SwitchNodeDistance), (PathDistance * 0.9f));
		// Consecutive nodes must differ in position. A zero-length segment makes this NaN, and the
		// comparison never passes.
		float																			ProjectedOffset = Vector3.Dot(PathDirection, PlayerOffset) / PathDistance;	// ||PathDir|| * ||PlayerOffset|| * Cos(angle) / ||PathDir||

		return (ProjectedOffset > SwitchDist);
	}


	//Use speed to find the Difference between the two points and move along that 
	void                                                                                VelocityBasedPathTraversal()
    {
		// This is the distance to travel this frame (speed times frame time).
		float																			RemainingMoveDistance = PathFollowSpeed * Time.deltaTime;
		Vector3																			vectorToNextNode = GetVectorToNextNode();

		if (KeepFlat)
		{
			// Dropping the height difference keeps the heading level, so slopes between nodes
			// don't pitch the vehicle.
			vectorToNextNode.y = 0;
		}

		Quaternion																		lookRotation = Quaternion.LookRotation(vectorToNextNode);

		//Rotate to face the next node
		transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, VehicleRotationSpeed * Time.deltaTime);

		//Move forward along the current facing
		Vector3																			Position = (this.gameObject.transform.position + ((this.gameObject.transform.forward).normalized) * RemainingMoveDistance);

		if (SnapToGround)
		{
			bool																		HitResult;
			float																		GroundHeight = PhoGameplayUtilities.GetGroundPosition(Position, out HitResult);
			Position.y = GroundHeight;
		}

		SetPathLocation(Position);
	}

	void Update()
	{
		// Advance before moving, so this frame already steers toward the new node.
		if (ProgressToNext())
		{
			AdvancePath();
		}

		if (CanMove())
		{
			VelocityBasedPathTraversal();
		}
	}

	/// <summary>
	/// Returns true when we have nodes to path between
	/// </summary>
	/// <returns></returns>
	bool CanMove()
	{
		return ((CurrentNode != null) && (NextNode != null));
	}

	//Used by events in the editor
	public void																			OnInitialPathSet(Transform trans)
	{
		// Copies both position and rotation from the given transform.
		transform.position = trans.position;
		transform.rotation = trans.rotation;
	}
}
