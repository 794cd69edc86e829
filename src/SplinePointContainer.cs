using UnityEngine;

/// <summary>
/// One point of a spline: its alpha along it, the world direction of travel there and the speed a
/// flyer keeps at it.
/// </summary>
public class SplinePointContainer
{
    public BezierSpline Spline;
    public float Alpha;
    public Vector3 Direction;
    public float Speed;

    public SplinePointContainer(BezierSpline InSpline, float InAlpha, Vector3 InDirection, float InSpeed)
    {
        Spline = InSpline;
        Alpha = InAlpha;
        Direction = InDirection;
        Speed = InSpeed;
    }

    public Vector3 GetWorldPoint()
    {
        return Spline.GetWorldPointFromAlpha(Alpha);
    }
}
