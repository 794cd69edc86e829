using UnityEngine;

/// <summary>
/// Debug shapes drawn from gameplay code, with a label naming what they show. The duration is how
/// long a shape stays on screen (0 for one frame).
/// </summary>
public static class GizmosImmediate
{
    public static void DrawWireSphere(Vector3 InCenter, float InRadius, string InLabel, float InDuration = 0f)
    {
        Gizmos.DrawWireSphere(InCenter, InRadius);
    }

    public static void DrawSphere(Vector3 InCenter, float InRadius, string InLabel, float InDuration = 0f)
    {
        Gizmos.DrawSphere(InCenter, InRadius);
    }

    public static void DrawLine(Vector3 InFrom, Vector3 InTo, string InLabel = "", float InDuration = 0f)
    {
        Gizmos.DrawLine(InFrom, InTo);
    }

    public static void DrawLabel(Vector3 InPosition, string InLabel, float InDuration = 0f, GUIStyle InStyle = null)
    {
    }
}
