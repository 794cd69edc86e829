/*
 * An attack point registered with TurretTerrorLaneManager while enabled. It links to neighbouring
 * points through the serialized Left and Right references, and RandomLeftRight picks one of them;
 * editor gizmos draw it as an orange sphere.
 */
using UnityEngine;

public class TurretTerrorIrexAttackPoint : MonoBehaviour
{
    [SerializeField]
    private TurretTerrorIrexAttackPoint _Left;
    [SerializeField]
    private TurretTerrorIrexAttackPoint _Right;

    public TurretTerrorIrexAttackPoint Left { get { return _Left; } }
    public TurretTerrorIrexAttackPoint Right { get { return _Right; } }
    /// <summary>
    /// A Random.value above 0.5 returns Left, otherwise Right, so the odds are about even. The
    /// chosen neighbour is null if it was not assigned.
    /// </summary>
    public TurretTerrorIrexAttackPoint RandomLeftRight
    {
        get
        {
            if( Random.value > 0.5f )
                return _Left;

            return _Right;
        }
    }

    private void OnEnable()
    {
        TurretTerrorLaneManager.RegisterIrexAttackPoint(this);
    }

    private void OnDisable()
    {
        TurretTerrorLaneManager.DeregisterIrexAttackPoint(this);
    }
    
    /// <summary>
    /// A 0.3-radius sphere in local space, lifted so it sits on the pivot. Selected points use
    /// alphas of 0.3 for the fill and 0.5 for the outline; unselected points use 0.1 and 0.2.
    /// </summary>
    private void DrawGizmo(bool Selected)
    {
        float radius = 0.3f;
        Color gizmoColor = new Color(1f, 0.64f, 0f, 1f);
        Vector3 offset = Vector3.up * radius;

        gizmoColor.a = Selected ? 0.3f : 0.1f;
        Gizmos.color = gizmoColor;
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawSphere(Vector3.zero + offset, radius);

        gizmoColor.a = Selected ? 0.5f : 0.2f;
        Gizmos.color = gizmoColor;
        Gizmos.DrawWireSphere(Vector3.zero + offset, radius);
    }

    public void OnDrawGizmos()
    {
        DrawGizmo(false);
    }

    public void OnDrawGizmosSelected()
    {
        DrawGizmo(true);
    }
}
