using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers and extension methods shared across the game.
/// </summary>
public static class WadeUtils
{
    public enum ResetType
    {
        All,
        Position,
        Rotation,
        Scale
    }

    /// <summary>
    /// Zeroes the local position and rotation and sets the local scale to one; a type other than
    /// All resets only that part.
    /// </summary>
    public static void ResetLocals(this Transform InTransform, ResetType InType = ResetType.All)
    {
        if (InType == ResetType.All || InType == ResetType.Position)
        {
            InTransform.localPosition = Vector3.zero;
        }
        if (InType == ResetType.All || InType == ResetType.Rotation)
        {
            InTransform.localRotation = Quaternion.identity;
        }
        if (InType == ResetType.All || InType == ResetType.Scale)
        {
            InTransform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Appends every item of the array to the list.
    /// </summary>
    public static void Add<T>(List<T> InList, T[] InItems)
    {
        InList.AddRange(InItems);
    }

    /// <summary>
    /// The same colour with another alpha.
    /// </summary>
    public static Color SetA(this Color InColor, float InAlpha)
    {
        InColor.a = InAlpha;
        return InColor;
    }

    public static Vector3 SetX(this Vector3 InVector, float InX)
    {
        InVector.x = InX;
        return InVector;
    }

    /// <summary>
    /// The same vector with another y.
    /// </summary>
    public static Vector3 SetY(this Vector3 InVector, float InY)
    {
        InVector.y = InY;
        return InVector;
    }
}
