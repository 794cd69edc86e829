using UnityEngine;

/// <summary>
/// Marker for a point at the outer edge of the arena that dinos of the allowed kinds leave through.
/// It registers with the lane manager while enabled, like the other markers.
/// </summary>
public class OuterEdgeExitPoint : MonoBehaviour
{
    public bool AllowRaptors = true;
    public bool AllowCompes = true;

    private void OnEnable()
    {
        TurretTerrorLaneManager.RegisterOuterEdgeExitPoint(this);
    }

    private void OnDisable()
    {
        TurretTerrorLaneManager.DeregisterOuterEdgeExitPoint(this);
    }
}
