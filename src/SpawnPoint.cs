/*
 * Marks a point the WaveManager can pick for random spawns. While enabled with AutoRegister set,
 * it registers itself with the WaveManager singleton if that exists, and it deregisters on
 * disable. In the editor it draws as a yellow sphere that brightens when selected.
 */
using UnityEngine;


public class SpawnPoint : CacheBehaviour
{
    /// <summary>
    /// Guards against registering twice, and against deregistering a point that never registered
    /// because no WaveManager existed when it was enabled.
    /// </summary>
    bool Registered = false;
    float Radius = 0.3f;

    [Tooltip("Should this be a candidate for random spawning in the Wave Manager?")]
    [SerializeField] bool AutoRegister = true;

    void OnEnable()
    {
        if (!Registered && AutoRegister && Singleton<WaveManager>.DoesExist())
        {
            Registered = true;
            WaveManager.RegisterSpawn(this);
        }
    }

    void OnDisable()
    {
        if (Registered && AutoRegister && Singleton<WaveManager>.DoesExist())
        {
            Registered = false;
            WaveManager.DeregisterSpawn(this);
        }
    }

    void DrawGizmo(bool Selected)
    {
        Color GizmoColor = new Color(0.7f, 0.7f, 0.0f, 1.0f);
        // Lifts the sphere by Radius in local space so it shows above the ground at the point.
        Vector3 VisualZeroPos = UnityEngine.Vector3.up * Radius;        // hardcode just so we can always see above the ground

        GizmoColor.a = Selected ? 0.3f : 0.1f;
        UnityEngine.Gizmos.color = GizmoColor;
        // Setting the matrix draws in the point's local space, so the gizmo moves and turns with
        // it.
        UnityEngine.Gizmos.matrix = transform.localToWorldMatrix;
        UnityEngine.Gizmos.DrawSphere(UnityEngine.Vector3.zero + VisualZeroPos, transform.localScale.x * Radius);

        GizmoColor.a = Selected ? 0.5f : 0.2f;
        UnityEngine.Gizmos.color = GizmoColor;
        UnityEngine.Gizmos.DrawWireSphere(UnityEngine.Vector3.zero + VisualZeroPos, transform.localScale.x * Radius);
    }

    public void OnDrawGizmos()
    {
        DrawGizmo(Selected: false);
    }

    public void OnDrawGizmosSelected()
    {
        DrawGizmo(Selected: true);
    }
}
