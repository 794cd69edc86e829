using UnityEngine;

/// <summary>
/// Ground-check settings of an actor, read by ActorPhysics.
/// </summary>
[System.Serializable]
public class ActorSettings
{
    public float GroundCheckOriginHeightOffset = 0.5f;
    public float GroundCheckDistance = 0.6f;
    public LayerMask GroundCheckRayLayer;
    public float GroundCheckRadius = 0.3f;
    public LayerMask GroundCheckSphereLayer;
    public FloatRange GroundCheckDelayTime = new FloatRange(0.1f, 0.2f);
}
