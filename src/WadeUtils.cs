using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers and extension methods shared across the game.
/// </summary>
public static class WadeUtils
{
    public enum ResetType
    {
        All
    }

    /// <summary>
    /// Zeroes the local position and rotation and sets the local scale to one.
    /// </summary>
    public static void ResetLocals(this Transform InTransform, ResetType InType = ResetType.All)
    {
        InTransform.localPosition = Vector3.zero;
        InTransform.localRotation = Quaternion.identity;
        InTransform.localScale = Vector3.one;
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

    public static Vector3 SetZ(this Vector3 InVector, float InZ)
    {
        InVector.z = InZ;
        return InVector;
    }

    public static Vector2 SetX(this Vector2 InVector, float InX)
    {
        InVector.x = InX;
        return InVector;
    }

    public static bool IsZero(this Vector2 InVector)
    {
        return InVector == Vector2.zero;
    }

    /// <summary>
    /// Where InValue lies between InA and InB, as 0..1 (clamped).
    /// </summary>
    public static float InverseLerp(float InA, float InB, float InValue)
    {
        return Mathf.InverseLerp(InA, InB, InValue);
    }

    /// <summary>
    /// An element picked at random; the list must not be empty.
    /// </summary>
    public static T Random<T>(this List<T> InList)
    {
        return InList[UnityEngine.Random.Range(0, InList.Count)];
    }

    /// <summary>
    /// 1 or -1, with even chances.
    /// </summary>
    public static int RandomSign()
    {
        return UnityEngine.Random.value < 0.5f ? -1 : 1;
    }

    /// <summary>
    /// Plays one of InCount animator states named InBaseName followed by a number from 1 to
    /// InCount, picked at random.
    /// </summary>
    public static void PlayRandomAnim(Animator InAnimator, string InBaseName, int InCount)
    {
        InAnimator.Play(InBaseName + UnityEngine.Random.Range(1, InCount + 1));
    }
}
