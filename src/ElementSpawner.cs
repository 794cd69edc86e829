/*
 * Base for one-shot spawners placed in a level. Subclasses set Done after their single spawn, and
 * they raycast down against GroundLayer into the shared GroundHit to drop spawned objects onto the
 * ground.
 */
using System;
using UnityEngine;

public abstract class ElementSpawner : CacheBehaviour
{
    /// <summary>
    /// NonSerialized, so it is never saved with the scene and starts false on every load.
    /// </summary>
    [NonSerialized]
    public bool Done;
    protected RaycastHit GroundHit = new RaycastHit();

    protected LayerMask GroundLayer
    {
        get { return ChaseEnemyManager.Instance.GroundCollisionMask; }
    }

    void OnEnable()
    {
    }
    void OnDisable()
    {
    }

    /// <summary>
    /// Draws a faint red sphere with radius equal to the x scale, which is the radius EnemySpawner
    /// scatters within, plus a line from the sphere's edge to the parent.
    /// </summary>
    protected void OnDrawGizmos()
    {
        Gizmos.color = new Color(1.0f, 0, 0, 0.2f);
        Gizmos.DrawSphere(transform.position, transform.localScale.x);
        if (transform.parent)
        {
            Gizmos.color = new Color(1.0f, 1.0f, 1.0f, 0.3f);
            Vector3 Dir = transform.parent.position - transform.position;
            Gizmos.DrawLine(transform.position + Dir.normalized * transform.localScale.x, transform.parent.position);
        }
    }
}
