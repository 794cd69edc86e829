/*
 * A projectile target that reacts to any hit by firing a WhimsyTrigger event with an empty string
 * on the Whimsy attached to the same object. The hit details are ignored.
 */
using UnityEngine;

/// <summary>
/// Guarantees a Whimsy on the same object for the lazy lookup below.
/// </summary>
[RequireComponent(typeof(Whimsy))]
public class ProjectileHitWhimsy : MonoBehaviour, IProjectileTarget
{
    Whimsy _WhimsyCached;

    public Whimsy WhimsyCached
    {
        get
        {
            if (_WhimsyCached == null)
                _WhimsyCached = GetComponent<Whimsy>();

            return _WhimsyCached;
        }
    }

    public void ProjectileHit(ProjectileHitInfo InHitInfo)
    {
        WhimsyCached.TriggerWhimsy(WhimsyEventType.WhimsyTrigger,string.Empty);
    }
}
