using UnityEngine;

/// <summary>
/// A perch a compy can leap onto. It is in the lane manager's list while enabled; BeingUsed keeps
/// a second compy off it.
/// </summary>
public class JumpPoint : CacheBehaviour
{
    [HideInInspector]
    public bool BeingUsed = false;

    private void OnEnable()
    {
        LaneManager.RegisterJump(this);
    }

    private void OnDisable()
    {
        LaneManager.DeregisterJump(this);
    }
}
