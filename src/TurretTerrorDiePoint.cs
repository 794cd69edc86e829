/*
 * Marks a point for the turret lane manager's die list, registering on enable and deregistering on
 * disable. Because of ExecuteInEditMode this also runs in the editor. It draws a red sphere gizmo
 * sized by its x scale.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TurretTerrorDiePoint : CacheBehaviour
{
	float RadiusMod = 0.3f;

	void OnEnable()
	{
		// Clears pitch and roll and keeps only yaw, so the point always stands upright.
		transform.eulerAngles = transform.eulerAngles.SetX(0).SetZ(0);
		TurretTerrorLaneManager.RegisterDie(this);
	}

	void OnDisable()
	{
		TurretTerrorLaneManager.DeregisterDie(this);
	}

	void DrawGizmo(bool Selected)
	{
		Color C = new Color(1f, 0.3f, 0.3f, 1f);
		// Radius is localScale.x times 0.3, so an x scale of 2 gives 0.6 in local space.
		Vector3 DrawPos = Vector3.up * transform.localScale.x * RadiusMod;
		C.a = Selected ? 0.3f : 0.1f; Gizmos.color = C;
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawSphere(Vector3.zero + DrawPos, transform.localScale.x * RadiusMod);
		C.a = Selected ? 0.5f : 0.2f; Gizmos.color = C;
		Gizmos.DrawWireSphere(Vector3.zero + DrawPos, transform.localScale.x * RadiusMod);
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
