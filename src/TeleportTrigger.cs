/*
 * When a collider attached to a rigidbody carrying a Vehicle enters the trigger, the vehicle is
 * moved to TeleportTo's position and rotation. The editor draws a translucent green box matching
 * the trigger's transform.
 */
using UnityEngine;

public class TeleportTrigger : CacheBehaviour
{
	[SerializeField]
    private Transform TeleportTo;

	void OnTriggerEnter(Collider collider)
	{
		// Colliders without an attached rigidbody are ignored.
		var parent = collider.attachedRigidbody;
		if(parent)
		{
			var vehicle = parent.GetComponent<Vehicle>();
			if(vehicle)
			{
				vehicle.transform.position = TeleportTo.position;
				vehicle.transform.rotation = TeleportTo.rotation;
			}
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = new Color(0,1,0,0.1f);
		// Applying the transform lets a unit cube at the origin follow the object's position,
		// rotation and scale.
		Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.localScale);
		Gizmos.DrawCube(Vector3.zero, Vector3.one);
	}
}
