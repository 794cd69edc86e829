/*
 * Keeps turning each frame to face away from the head transform, and deactivates itself when a
 * projectile hits it.
 */
using UnityEngine;

public class ChaseTrexAttackTarget : MonoBehaviour, IProjectileTarget
{
    void Start()
    {
        
    }

    void Update()
    {
        var Head = GameController.GetAlpsHead();

        var CamPos = Head.position;
        var GoPos = transform.position;
        // The look point lies on the line from the head through the target, twice that distance
        // beyond it.
        var LookAt = 2.0f * (GoPos - CamPos) + GoPos;
        transform.LookAt(LookAt);
    }

    public void ProjectileHit(ProjectileHitInfo HitInfo)
    {
        gameObject.SetActive(false);
    }
}
