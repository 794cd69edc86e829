using UnityEngine;

/// <summary>
/// Input of an AI actor: steers toward a move target. The move vector is the flat direction to the
/// target (x is world X, y is world Z), shortened to the remaining distance within one unit, and
/// zero while there is no target.
/// </summary>
public class ActorAIInput : ActorInput
{
    private Vector3? MoveTarget;

    public void UpdateMoveTarget(Vector3 InTarget)
    {
        MoveTarget = InTarget;
    }

    public void ClearMoveTarget()
    {
        MoveTarget = null;
    }

    public Vector2 GetMoveVec()
    {
        if (!MoveTarget.HasValue)
        {
            return Vector2.zero;
        }

        Vector3 ToTarget = MoveTarget.Value - transform.position;
        return Vector2.ClampMagnitude(new Vector2(ToTarget.x, ToTarget.z), 1.0f);
    }
}
