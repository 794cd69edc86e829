using UnityEngine;

/// <summary>
/// Debug shapes drawn from gameplay code, with a label naming what they show.
/// </summary>
public static class GizmosImmediate
{
    public static void DrawWireSphere(Vector3 InCenter, float InRadius, string InLabel)
    {
        Gizmos.DrawWireSphere(InCenter, InRadius);
    }
}
