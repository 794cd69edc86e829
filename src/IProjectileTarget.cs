/// <summary>
/// Anything a turret's projectile can hit.
/// </summary>
public interface IProjectileTarget
{
    void ProjectileHit(ProjectileHitInfo HitInfo);
}
