/*
 * Moves its object along the PathNodes of a GameplayTile. Each frame it turns smoothly toward the
 * next node and steps forward along its own facing. When the next node is within
 * SwitchNodeDistance horizontally, the target advances. Past the last node, the target wraps to
 * node 0 and the object is placed there, or the object is destroyed when DestroyAtEndOfPath is
 * set. Start chooses the first target, and Update drives the movement whenever the path has at
 * least two nodes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathFollower : CacheBehaviour
{
    	public bool	SnapToGround;
    	[SerializeField]
        private bool KeepFlat;
    	/// <summary>
    	/// A horizontal distance, because the traversal zeroes y before comparing against it.
    	/// </summary>
    	public float SwitchNodeDistance = 1.0f;
    
    	public float PathFollowSpeed = 2f;
    	public float VehicleRotationSpeed = 2f;

    	public bool		DestroyAtEndOfPath;

        public bool IsAtEndOfPath;
        
    	GameObject CurrentPathNode;
    	GameObject NextPathNode; 

        /// <summary>
        /// Starts at 0, so the first AdvanceToNextNode makes node 0 current and node 1 the target.
        /// </summary>
        int NextPathNodeIndex;

        public GameplayTile pathTileSet;

        public virtual List<Transform> PathNodes { get { return pathTileSet.Path; } }

    	public virtual void Awake() { }

        // Use this for initialization 
        void Start()
        {
            if (PathNodes.Count > 1)
            { AdvanceToNextNode(); }
        }

        /// <summary>
        /// For 3 nodes at index 2, the index becomes 3, which is out of range, so it wraps to 0.
        /// Node 2 becomes current and node 0 the target.
        /// </summary>
        void AdvanceToNextNode()
        {
            int NodeIndex = NextPathNodeIndex;

            NextPathNodeIndex++;

            // If at the last node, wrap around to the beginning again.
            if (NextPathNodeIndex >= PathNodes.Count)
            {
                if (DestroyAtEndOfPath)
                {
                    IsAtEndOfPath = true;
                    // Destroy is deferred to the end of the frame, so this method still finishes.
                    // IsAtEndOfPath lets the traversal return early.
                    Destroy(this.gameObject);
                }

                NextPathNodeIndex = 0;
                // Places the object using node 0's position and its own current y through
                // WadeUtils.SetY.
                transform.position = WadeUtils.SetY(PathNodes[NextPathNodeIndex].position, transform.position.y);
            }

            CurrentPathNode = PathNodes[NodeIndex].gameObject;
            NextPathNode = PathNodes[NextPathNodeIndex].gameObject;
        }

        void SetPathLocation(Vector3 InPosition)
        {
            gameObject.transform.position = InPosition;
        }

        void SetPathRotation(Vector3 InLookDirection)
        {
            gameObject.transform.LookAt(InLookDirection);
        }
    
        Vector3 GetVectorToNextNode()
        {
            return NextPathNode.transform.position - gameObject.transform.position;
        }

        void SimplePathTraverse()
        {
            float RemainingMoveDistance = PathFollowSpeed * Time.deltaTime;

            float CurrentVectorToNextNodeMag = GetVectorToNextNode().magnitude;
            // Each frame, move towards the next waypoint.
            if (CurrentVectorToNextNodeMag <= RemainingMoveDistance)
            {
                AdvanceToNextNode();
                SetPathLocation(CurrentPathNode.transform.position);
                SetPathRotation(NextPathNode.transform.position);

                RemainingMoveDistance -= CurrentVectorToNextNodeMag;
            }

            SetPathLocation(gameObject.transform.position + GetVectorToNextNode().normalized * RemainingMoveDistance);
        }

        void VelocityBasedPathTraversal()
        {
            float RemainingMoveDistance = PathFollowSpeed * Time.deltaTime;

            Vector3 VectorToNextNode = GetVectorToNextNode();
    
            // Ignores height so that nodes above or below still count as reached.
            VectorToNextNode.y = 0;

            float CurrentVectorToNextNodeMag = VectorToNextNode.magnitude;

            // Each frame, move towards the next waypoint.
            if (CurrentVectorToNextNodeMag <= SwitchNodeDistance)
            {
                AdvanceToNextNode();
                if (DestroyAtEndOfPath && IsAtEndOfPath)
                {
                    return;
                }
            }

            // Recomputed after a possible advance and with y kept, so unless KeepFlat is set, the
            // heading can pitch toward the node.
            VectorToNextNode = GetVectorToNextNode();

            if (KeepFlat)
            {
                VectorToNextNode.y = 0;
            }

            Quaternion targetRotation = Quaternion.LookRotation(VectorToNextNode);

            // Smoothly rotate towards the target point.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, VehicleRotationSpeed * Time.deltaTime);

            // Steps along the current facing, not straight at the node, so the object traces
            // curves while turning.
            Vector3 ProjectedPoint = gameObject.transform.position + gameObject.transform.forward.normalized * RemainingMoveDistance;

            // If SnapToGround is true, snap the projected point to ground height
            if (SnapToGround)
            {                
                bool UnusedSuccess = false;
                // The success flag is ignored, and the returned height is used either way.
                float GroundHeight = PhoGameplayUtilities.GetGroundPosition(ProjectedPoint, out UnusedSuccess);

                ProjectedPoint.y = GroundHeight;
            }

            SetPathLocation(ProjectedPoint);
        }

        // Update is called once per frame
        void Update()
        {
    		// Skips a null node list, or one of fewer than two nodes, which Start gave no segment.
    		if (PathNodes != null && PathNodes.Count > 1)
            {
                VelocityBasedPathTraversal();
            }
        }

        /// <summary>
        /// Copies the given transform's pose but leaves the node index unchanged.
        /// </summary>
        public void OnInitialPathSet(Transform trans)
        {
            transform.position = trans.position;
            transform.rotation = trans.rotation;
        }
    }
