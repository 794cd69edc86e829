/// <summary>
/// How the two handles around a core point of a spline follow each other: not at all, along one
/// line, or along one line at the same distance.
/// </summary>
public enum BezierControlPointMode
{
    Free,
    Aligned,
    Mirrored
}
