/*
 * A jump point registered with TurretTerrorLaneManager while enabled. ExecuteInEditMode makes
 * OnEnable run in the editor too, so registration and rotation flattening also happen outside play
 * mode. BeingUsed is a public flag hidden from the inspector.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TurretTerrorJumpPoint : CacheBehaviour
{
    [HideInInspector]
    public bool BeingUsed = false;
    private float RadiusMod = 0.3f;

    private void OnEnable()
    {
        // Sets the X and Z Euler angles to zero, keeping only yaw, each time the object is
        // enabled.
        transform.eulerAngles = transform.eulerAngles.SetX( 0 ).SetZ( 0 );
        TurretTerrorLaneManager.RegisterJump(this);
    }
    
    private void OnDisable()
    {
        TurretTerrorLaneManager.DeregisterJump(this);
    }

    /// <summary>
    /// The radius is 0.3 times localScale.x, and Gizmos.matrix applies the scale again. So with a
    /// uniform scale of 2 the local radius is 0.6 and the drawn radius is 1.2.
    /// </summary>
    private void DrawGizmo(bool Selected)
    {
        Color gizmoColor = new Color(0.2f, 1f, 0.2f, 1.0f);
        Vector3 offset = Vector3.up * transform.localScale.x * RadiusMod;

        gizmoColor.a = Selected ? 0.3f : 0.1f;
        Gizmos.color = gizmoColor;
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawSphere(Vector3.zero + offset, transform.localScale.x * RadiusMod);

        gizmoColor.a = Selected ? 0.5f : 0.2f;
        Gizmos.color = gizmoColor;
        Gizmos.DrawWireSphere(Vector3.zero + offset, transform.localScale.x * RadiusMod);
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
