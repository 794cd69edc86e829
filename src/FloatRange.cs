using UnityEngine;

/// <summary>
/// A range of floats between min and max, as set in the inspector.
/// </summary>
[System.Serializable]
public class FloatRange
{
    public float min;
    public float max;

    public FloatRange()
    {
    }

    public FloatRange(float InMin, float InMax)
    {
        min = InMin;
        max = InMax;
    }

    /// <summary>
    /// A uniform random value between min and max.
    /// </summary>
    public float Random
    {
        get { return UnityEngine.Random.Range(min, max); }
    }

    /// <summary>
    /// Where InValue lies between min and max, clamped to 0..1.
    /// </summary>
    public float InverseLerp(float InValue)
    {
        return Mathf.InverseLerp(min, max, InValue);
    }

    /// <summary>
    /// The value at InAlpha (clamped to 0..1) between min and max.
    /// </summary>
    public float Lerp(float InAlpha)
    {
        return Mathf.Lerp(min, max, InAlpha);
    }

    public float Midpoint
    {
        get { return (min + max) * 0.5f; }
    }

    /// <summary>
    /// Both ends scaled by InScale.
    /// </summary>
    public static FloatRange operator *(FloatRange InRange, float InScale)
    {
        return new FloatRange(InRange.min * InScale, InRange.max * InScale);
    }

    /// <summary>
    /// Whether InValue lies between min and max, both included.
    /// </summary>
    public bool Contains(float InValue)
    {
        return InValue >= min && InValue <= max;
    }
}
