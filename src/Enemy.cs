/*
 * Abstract enemy actor that needs a Rigidbody, can be hit by projectiles and orbs, and leaves
 * health, wave type and the empty hit hooks to subclasses. It announces death through OnDeath,
 * filters animation sound events by wave type, and reports a defeat to the endless score manager
 * at most once.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public abstract class Enemy : Actor, IProjectileTarget
{
    public delegate void EnemyStateEvent(Enemy Instance);

    public EnemyStateEvent OnDeath;
    public EnemyStateEvent OnHitReact;
    public UnityEngine.Events.UnityEvent MeleeHitEvent;

    /// <summary>
    /// Set only after a defeat is actually scored, so scoring happens at most once per enemy.
    /// </summary>
    private bool DefeatHandled = false;

    public abstract WaveEnemyType GetAssociatedWaveEnemyType();

    public abstract int GetHealth();

    public abstract void SetHealth(int Amount);

    public virtual void MeleeShock()
    {
    }

    public virtual void OrbHit(LightOrb InOrb)
    {
    }

    public virtual void NearOrbHit(LightOrb InOrb)
    {
    }

    protected virtual void OnAttacked(Vector3 AttackPos)
    {
    }

    protected virtual void OnHealthReachedZero()
    {
    }

    protected void TriggerOnDeath()
    {
        if (OnDeath != null)
        {
            OnDeath(this);
        }
    }
    public void PlayDinoSound(AnimationEvent InEvent)
    {
        // The animation event's int parameter is cast to a wave type, and events tagged for any
        // other type are ignored.
        WaveEnemyType DinoType = (WaveEnemyType)InEvent.intParameter;
        if (DinoType == GetAssociatedWaveEnemyType())
        {
            AudioManager.PlaySound(InEvent.stringParameter, transform);
        }
    }

    public virtual void ProjectileHit(ProjectileHitInfo HitInfo)
    {
    }

    public void OnDefeated()
    {
        if (this.DefeatHandled)
        {
            return;
        }

        GameStateBase CurrentState = GameStateManager.GetCurrentState();

        // Counts only in endless mode before the mission completes; otherwise DefeatHandled stays
        // false, so a later call can still score.
        if (CurrentState.IsEndless() && !CurrentState.GetMissionIsCompleted())
        {
            EndlessScoreManager EScoreManager = Singleton<EndlessScoreManager>.Instance;
            EScoreManager.OnEnemyKilled(this);
            this.DefeatHandled = true;
        }
    }
}
