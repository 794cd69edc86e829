using UnityEngine;

/// <summary>
/// A chain of cubic Bezier curves in local space. Control point 3k is core point k; the points
/// around it are its handles. A loop's last core point is its first. Alpha runs from 0 to 1 over
/// the whole chain, each curve taking an equal share.
/// </summary>
public class BezierSpline : MonoBehaviour
{
    [SerializeField]
    private Vector3[] Points = new Vector3[0];
    [SerializeField]
    private BezierControlPointMode[] Modes = new BezierControlPointMode[0];
    [SerializeField]
    private bool IsLoop;
    [SerializeField]
    [Tooltip("The speed a flyer keeps at the core points")]
    private float PointSpeed = 8f;

    /// <summary>
    /// Closing the spline joins its last core point to its first.
    /// </summary>
    public bool Loop
    {
        get { return IsLoop; }
        set
        {
            IsLoop = value;
            if (value && Points.Length > 0)
            {
                Modes[Modes.Length - 1] = Modes[0];
                SetControlPoint(0, Points[0]);
            }
        }
    }

    public int ControlPointCount
    {
        get { return Points.Length; }
    }

    public int CorePointCount
    {
        get { return Modes.Length; }
    }

    public int CurveCount
    {
        get { return Points.Length > 0 ? (Points.Length - 1) / 3 : 0; }
    }

    /// <summary>
    /// Gives an empty spline its first curve, unit steps along x from the origin.
    /// </summary>
    public void AddCurve()
    {
        Points = new Vector3[] { Vector3.zero, Vector3.right, Vector3.right * 2f, Vector3.right * 3f };
        Modes = new BezierControlPointMode[2];

        if (IsLoop)
        {
            Points[Points.Length - 1] = Points[0];
            Modes[Modes.Length - 1] = Modes[0];
            EnforceMode(0);
        }
    }

    public Vector3 GetWorldControlPoint(int InControlIndex)
    {
        return transform.TransformPoint(Points[InControlIndex]);
    }

    public Vector3 GetWorldCorePoint(int InCoreIndex)
    {
        return GetWorldControlPoint(InCoreIndex * 3);
    }

    /// <summary>
    /// Moves a core point and its handles with it, so their offsets stay.
    /// </summary>
    public void SetCorePoint(int InCoreIndex, Vector3 InLocalPoint)
    {
        int Index = InCoreIndex * 3;
        Vector3 Delta = InLocalPoint - Points[Index];
        if (Index > 0)
        {
            Points[Index - 1] += Delta;
        }
        if (Index + 1 < Points.Length)
        {
            Points[Index + 1] += Delta;
        }
        Points[Index] = InLocalPoint;
        EnforceMode(Index);
    }

    /// <summary>
    /// Moves one control point; a handle makes its partner follow the core point's mode.
    /// </summary>
    public void SetControlPoint(int InControlIndex, Vector3 InLocalPoint)
    {
        if (InControlIndex % 3 == 0)
        {
            SetCorePoint(InControlIndex / 3, InLocalPoint);
            return;
        }
        Points[InControlIndex] = InLocalPoint;
        EnforceMode(InControlIndex);
    }

    public void SetCorePointMode(int InCoreIndex, BezierControlPointMode InMode)
    {
        Modes[InCoreIndex] = InMode;
        EnforceMode(InCoreIndex * 3);
    }

    /// <summary>
    /// Puts the handle opposite the one at InControlIndex (or, for a core point, after it) on the
    /// line through the core point. The ends of an open spline have no opposite handle.
    /// </summary>
    private void EnforceMode(int InControlIndex)
    {
        int ModeIndex = (InControlIndex + 1) / 3;
        BezierControlPointMode Mode = Modes[ModeIndex];
        if (Mode == BezierControlPointMode.Free || !IsLoop && (ModeIndex == 0 || ModeIndex == Modes.Length - 1))
        {
            return;
        }

        int MiddleIndex = ModeIndex * 3;
        int FixedIndex;
        int EnforcedIndex;
        if (InControlIndex <= MiddleIndex)
        {
            FixedIndex = MiddleIndex - 1 < 0 ? Points.Length - 2 : MiddleIndex - 1;
            EnforcedIndex = MiddleIndex + 1 >= Points.Length ? 1 : MiddleIndex + 1;
        }
        else
        {
            FixedIndex = MiddleIndex + 1 >= Points.Length ? 1 : MiddleIndex + 1;
            EnforcedIndex = MiddleIndex - 1 < 0 ? Points.Length - 2 : MiddleIndex - 1;
        }

        Vector3 Middle = Points[MiddleIndex];
        Vector3 EnforcedTangent = Middle - Points[FixedIndex];
        if (Mode == BezierControlPointMode.Aligned)
        {
            EnforcedTangent = EnforcedTangent.normalized * Vector3.Distance(Middle, Points[EnforcedIndex]);
        }
        Points[EnforcedIndex] = Middle + EnforcedTangent;
    }

    /// <summary>
    /// The curve an alpha falls on (its first control index) and the alpha within that curve.
    /// </summary>
    private int GetCurveAt(ref float InOutAlpha)
    {
        if (InOutAlpha >= 1f)
        {
            InOutAlpha = 1f;
            return Points.Length - 4;
        }
        float Scaled = Mathf.Clamp01(InOutAlpha) * CurveCount;
        int Curve = (int)Scaled;
        InOutAlpha = Scaled - Curve;
        return Curve * 3;
    }

    public Vector3 GetWorldPointFromAlpha(float InAlpha)
    {
        int i = GetCurveAt(ref InAlpha);
        float u = 1f - InAlpha;
        Vector3 Local = u * u * u * Points[i] + 3f * u * u * InAlpha * Points[i + 1] + 3f * u * InAlpha * InAlpha * Points[i + 2] + InAlpha * InAlpha * InAlpha * Points[i + 3];
        return transform.TransformPoint(Local);
    }

    /// <summary>
    /// The world direction of travel at an alpha, of unit length.
    /// </summary>
    public Vector3 GetDirection(float InAlpha)
    {
        int i = GetCurveAt(ref InAlpha);
        float u = 1f - InAlpha;
        Vector3 Velocity = 3f * u * u * (Points[i + 1] - Points[i]) + 6f * u * InAlpha * (Points[i + 2] - Points[i + 1]) + 3f * InAlpha * InAlpha * (Points[i + 3] - Points[i + 2]);
        return transform.TransformDirection(Velocity).normalized;
    }

    /// <summary>
    /// Alpha per world unit along the spline: one over its length, measured in short chords.
    /// </summary>
    public float GetAlphaSpeed()
    {
        int Steps = CurveCount * 10;
        float Length = 0f;
        Vector3 Previous = GetWorldPointFromAlpha(0f);
        for (int i = 1; i <= Steps; i++)
        {
            Vector3 Next = GetWorldPointFromAlpha(i / (float)Steps);
            Length += Vector3.Distance(Previous, Next);
            Previous = Next;
        }
        return 1f / Length;
    }

    public SplinePointContainer GetCorePointContainer(int InCoreIndex)
    {
        float Alpha = InCoreIndex / (float)CurveCount;
        return new SplinePointContainer(this, Alpha, GetDirection(Alpha), PointSpeed);
    }

    /// <summary>
    /// The core point whose direction of travel is nearest InWorldDirection. A loop's last core
    /// point is its first, so it is not counted twice.
    /// </summary>
    public SplinePointContainer GetCorePointContainerClosestToDirection(Vector3 InWorldDirection)
    {
        int Count = IsLoop ? CorePointCount - 1 : CorePointCount;
        SplinePointContainer Best = null;
        float BestDot = float.NegativeInfinity;
        for (int i = 0; i < Count; i++)
        {
            SplinePointContainer Container = GetCorePointContainer(i);
            float Dot = Vector3.Dot(Container.Direction, InWorldDirection);
            if (Dot > BestDot)
            {
                BestDot = Dot;
                Best = Container;
            }
        }
        return Best;
    }
}
