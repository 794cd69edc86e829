using UnityEngine;

/// <summary>
/// Gameplay helpers shared by the path followers.
/// </summary>
public static class PhoGameplayUtilities
{
    private const float GroundCastHeight = 50.0f;
    private const float GroundCastDistance = 100.0f;

    /// <summary>
    /// The height of the "Ground" layer under InPosition, looked for from 50 units above it down to
    /// 50 below. Without ground there, OutHit is false and InPosition's own height comes back.
    /// </summary>
    public static float GetGroundPosition(Vector3 InPosition, out bool OutHit)
    {
        RaycastHit HitInfo;
        Vector3 Origin = InPosition + Vector3.up * GroundCastHeight;
        int GroundMask = LayerMask.GetMask("Ground");
        OutHit = Physics.Raycast(Origin, Vector3.down, out HitInfo, GroundCastDistance, GroundMask, QueryTriggerInteraction.Ignore);
        return OutHit ? HitInfo.point.y : InPosition.y;
    }
}
