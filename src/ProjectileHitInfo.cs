/*
 * Carries a shot's fire position, hit position and damage. Update overwrites all three from a
 * ray's origin and its hit point, so one instance can be refilled for each shot.
 */
using UnityEngine;

public class ProjectileHitInfo
{
    public ProjectileHitInfo() { }
    public ProjectileHitInfo(Vector3 InFirePos, Vector3 InHitPos, int InDamage)
    {
        FirePos = InFirePos;
        HitPos = InHitPos;
        Damage = InDamage;
    }

    public Vector3 FirePos { get; private set; }
    public Vector3 HitPos { get; private set; }
    public int Damage { get; private set; }

    public void Update(Ray CastRay, RaycastHit CastInfo, int Damage)
    {
        FirePos = CastRay.origin;
        HitPos = CastInfo.point;
        this.Damage = Damage;
    }
}
