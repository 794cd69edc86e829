using UnityEngine;

/// <summary>
/// Splits the space around the manager into NumLanes angular lanes over DegreeRange degrees.
/// </summary>
public class LaneManager : Singleton<LaneManager>
{
    [SerializeField]
    [Range(3, 20)]
    private int NumLanes = 8;

    [Range(0, 360)]
    [SerializeField]
    private float DegreeRange = 360;

    public float GetDegreesPerLane()
    {
        return DegreeRange / (float)NumLanes;
    }

    /// <summary>
    /// The lane whose angular span holds the position, measured around the manager from its yaw.
    /// Positions past the end of a partial arc count as the last lane.
    /// </summary>
    public int GetLaneAtPosition(Vector3 InPosition)
    {
        Vector3 Delta = InPosition - transform.position;
        float Degree = Mathf.Atan2(Delta.z, Delta.x) * Mathf.Rad2Deg;
        Degree = Mathf.Repeat(Degree + transform.eulerAngles.y, 360.0f);
        return Mathf.Min(Mathf.FloorToInt(Degree / GetDegreesPerLane()), NumLanes - 1);
    }
}
