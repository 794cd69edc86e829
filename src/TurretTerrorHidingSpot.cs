/*
 * Marks a hiding spot. It registers with TurretTerrorLaneManager while enabled, deregisters when
 * disabled, and draws a light-blue sphere gizmo in the editor.
 */
using UnityEngine;

public class TurretTerrorHidingSpot : CacheBehaviour
{
    private float Radius = 0.3f;

    private void OnEnable()
    {
        TurretTerrorLaneManager.RegisterHidingSpot(this);
    }

    private void OnDisable()
    {
        TurretTerrorLaneManager.DeregisterHidingSpot(this);
    }

    /// <summary>
    /// Draws in the object's local space, raised by the radius so the sphere rests on the pivot.
    /// Selection raises the fill alpha from 0.1 to 0.3 and the outline alpha from 0.2 to 0.5.
    /// </summary>
    private void DrawGizmo(bool Selected)
    {
        Color gizmoColor = new Color(0f, 0.7f, 1f, 1f);
        Vector3 offset = Vector3.up * Radius;
        gizmoColor.a = (Selected ? 0.3f : 0.1f);
        Gizmos.color = gizmoColor;
        Gizmos.matrix = base.transform.localToWorldMatrix;
        Gizmos.DrawSphere(Vector3.zero + offset, Radius);
        gizmoColor.a = (Selected ? 0.5f : 0.2f);
        Gizmos.color = gizmoColor;
        Gizmos.DrawWireSphere(Vector3.zero + offset, Radius);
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
