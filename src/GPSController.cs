using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct GPSData 
{
	public float StartZPosition; 
	public float EndZPosition;
	public Mesh ScenarioMapMesh;
	public Texture StartTexture;
	public Vector3 StartTexturePosition;
	public Texture EndTexture;
	public Vector3 EndTexturePosition;
	public GPSPathData PathData;

	//This is the index in the list which will be 0 initially and increase as the player passes inbetween nodes.
	[HideInInspector]
	public int PathIndex;

	public Transform GetCurrentNode()
	{
		return PathData.GetNodeTransformAtIndex(PathIndex);
	}

	public bool AdvancePathIndexIfAble()
	{
		if(PathIndex < PathData.NodeList.Count-1)
		{
			PathIndex++;
			return true;
		}

		return false;
	}
}

[System.Serializable]
public struct GPSPathData
{
	public Transform PathParent;
	public List<GameObject> NodeList;

	public Transform GetNodeTransformAtIndex(int index)
	{
		return NodeList[index].transform;
	}
}

public class GPSController : MonoBehaviour 
{
	//The indicator that moves on the map
	[SerializeField]
	private Transform MapPositionIndicator;

	[SerializeField]
	private GameObject GPSScreenParent;
	[SerializeField]
	private MeshFilter MapMesh;
	[SerializeField]
	private MeshRenderer StartLocationImage;
	[SerializeField]
	private MeshRenderer EndLocationImage;

	//Initialize.  Is true after the gps data has been received from the gps init script.
	private bool Initialized = false;

	//The gps data sent to the gps controller via the gps initializer.
	private GPSData ActiveGPSData;

	private Vector3 NodePathDirection = Vector3.zero;
	private Quaternion IndicatorTargetRotation = Quaternion.identity;
	private float IndicatorRotateSpeed = 3f;

	//This is the progress as measured by the initialized start and end points.
	private float TotalProgressValue = 0.0f;

	//The total path length of a single node.
	private float NodePathLength = 0.0f;

	//The starting and ending of this node's path in reference to the total path length  (i.e. start 0.3, ending 0.4)
	private float NodePathStartValue = 0.0f;
	private float NodePathEndValue = 0.0f;

	//This is the amount of progress the player has made along the current node 0 = start of path 1 = end of path.
	private float CurrentPathProgress = 0.0f;

	//The first node we are currently following.
	private Transform CurrentNode;

	//The last node we are currently following.
	private Transform NextNode;

	void Update ()
	{
		
		if(Initialized)
		{
			if(CanUpdateGPSIndicator ())
			{
				//Calculate the total progress made linearly between the start and end positions.
				TotalProgressValue = Mathf.InverseLerp(ActiveGPSData.StartZPosition, ActiveGPSData.EndZPosition, ChaseVehicle.Instance.transform.position.z);

				//calculate the amount of progress the player has made along this path.
				CurrentPathProgress = Mathf.InverseLerp(NodePathStartValue, NodePathEndValue, TotalProgressValue);
				
				// Because of the clamp, CurrentPathProgress becomes exactly 1 once total progress
				// passes NodePathEndValue; that frame advances to the next node without moving the
				// indicator.
				if(CanAdvanceNodes ())
				{
					AdvanceNodes();
				}
				else
				{
					UpdateIndicatorPosition ();
					UpdateIndicatorRotation ();
				}
			}
		}
	}

	private void UpdateIndicatorPosition ()
	{
		MapPositionIndicator.transform.localPosition = Vector3.Lerp
			(
				CurrentNode.transform.localPosition,
				NextNode.transform.localPosition, 
				CurrentPathProgress
			);
	}

	private void UpdateIndicatorRotation ()
	{
		float speed = IndicatorRotateSpeed * Time.deltaTime;
		Quaternion LerpedIndicatorRotation = Quaternion.Slerp(MapPositionIndicator.transform.localRotation, IndicatorTargetRotation, speed);
		// Only the z angle of the slerped rotation is kept, and x and y stay pinned at 0 and 270.
		// With speed 3 at 60 fps, each frame closes about 5% of the remaining angle.
		MapPositionIndicator.transform.localRotation = Quaternion.Euler( 0 , 270 , LerpedIndicatorRotation.eulerAngles.z );
	}

	private bool CanUpdateGPSIndicator ()
	{
		return NextNode != null;
	}

	private bool CanAdvanceNodes()
	{
		return Mathf.Approximately(CurrentPathProgress, 1.0f);
	}

	private void AdvanceNodes()
	{
		CurrentNode = ActiveGPSData.GetCurrentNode();

		bool advancedSuccessfully = ActiveGPSData.AdvancePathIndexIfAble();

		if(advancedSuccessfully)
		{
			NextNode = ActiveGPSData.GetCurrentNode();
			
			// all of this is refreshed after the current node has been reached.
			NodePathStartValue = TotalProgressValue;
			NodePathEndValue = NodePathStartValue + NodePathLength;
			
			//subtract the current and the next node to get the direction from the current node to the next.
			NodePathDirection = NextNode.transform.localPosition - CurrentNode.transform.localPosition;
			
			//Rotate towards that path.
			IndicatorTargetRotation = Quaternion.LookRotation(-transform.right, NodePathDirection);
		}
		else
		{
			// Past the last node NextNode is null, which stops all further indicator updates.
			NextNode = null;
		}
	}

	public void InitializeGPSData(GPSData data)
	{
		EnableGPSScreen();
		// GPSData is a struct, so PathIndex changes below stay in this field and do not reach the
		// caller's copy.
		ActiveGPSData = data;

		//set the path parent to be child of the gps controller instead so that if the position is ever offset
		//(say it is started on a plane) it doesn't throw off the gps controller at all
		ActiveGPSData.PathData.PathParent.SetParent(transform);

		//Obtain the total percentage value of each stretch between two nodes.
		NodePathLength = (1.0f / (ActiveGPSData.PathData.NodeList.Count - 1));

		MapMesh.mesh = ActiveGPSData.ScenarioMapMesh;

		StartLocationImage.material.mainTexture = ActiveGPSData.StartTexture;
		StartLocationImage.transform.localPosition = data.StartTexturePosition;
		
		EndLocationImage.material.mainTexture = ActiveGPSData.EndTexture;
		EndLocationImage.transform.localPosition = ActiveGPSData.EndTexturePosition;

		ActiveGPSData.PathIndex = 0;
		// Needs at least one node, since GetCurrentNode indexes NodeList. With a single node there
		// is no next node and the indicator never moves.
		AdvanceNodes();

		// Set straight to the first heading so the indicator does not turn in from identity.
		MapPositionIndicator.transform.localRotation = IndicatorTargetRotation;
		
		Initialized = true;
	}

	private void EnableGPSScreen()
	{
		GPSScreenParent.SetActive(true);
	}
}
