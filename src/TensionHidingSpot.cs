/*
 * Marks a hiding spot: it joins LaneManager's hiding-spot registry while enabled and leaves it
 * when disabled, and draws a light-blue sphere gizmo.
 */
using UnityEngine;

public class TensionHidingSpot : CacheBehaviour
{
	float Radius = 0.3f;

	void OnEnable()
	{
		LaneManager.RegisterHidingSpot(this);
	}

	void OnDisable()
	{
		LaneManager.DeregisterHidingSpot(this);
	}

	void DrawGizmo(bool Selected)
	{
		Color C = new Color(0, 0.7f, 1f, 1f);
		// Lifting the centre by the radius makes the sphere rest on the transform origin.
		Vector3 DrawPos = Vector3.up * Radius;
		C.a = Selected ? 0.3f : 0.1f; Gizmos.color = C;
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawSphere(Vector3.zero + DrawPos, Radius);
		C.a = Selected ? 0.5f : 0.2f; Gizmos.color = C;
		Gizmos.DrawWireSphere(Vector3.zero + DrawPos, Radius);
	}

	public void OnDrawGizmos()
	{
		DrawGizmo(false);
	}

	public void OnDrawGizmosSelected()
	{
		DrawGizmo(true);
	}
}
