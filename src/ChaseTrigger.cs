/*
 * Abstract base requiring a trigger-enter handler and sharing a TriggerDone flag.
 */
using UnityEngine;

public abstract class ChaseTrigger : CacheBehaviour
{
    protected bool TriggerDone;

    protected abstract void OnTriggerEnter(Collider HitCollider);
}
