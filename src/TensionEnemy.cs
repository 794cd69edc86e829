/*
 * Gives tension-mode enemies health, a courage count and a fade-out death. The serialized int
 * Health is copied into the float CurrentHealth at Start. Projectile hits subtract from
 * CurrentHealth and call OnHealthReachedZero once it is at or below zero. FadeThenDestroy starts a
 * single coroutine that lowers the alpha of the skinned mesh renderers cached in Awake, then
 * destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TensionEnemy : Enemy
{
    [SerializeField]
    private WaveEnemyType EnemyType;
    [SerializeField]
    private float FadeDuration = 0.5f;
    [SerializeField]
    protected int MaxCourage = 5;
    [SerializeField]
    protected int MaxHideCourage = 2;
    [SerializeField]
    protected int Health = 10;

    /// <summary>
    /// TensionGroundEnemy reads and raises this on each reacted hit to choose between retreating,
    /// hiding and dying.
    /// </summary>
    public int Courage;
    protected float CurrentHealth;
    protected List<ProjectileWeaponCollider> ProjectileHitList = new List<ProjectileWeaponCollider>();
    private Coroutine ActiveFadeRoutine;
    private SkinnedMeshRenderer[] SkinnedMeshRenderers;

    public override Animator animator
    {
        get
        {
            // Found in children on first access and then cached, so the search repeats only while
            // nothing is cached.
            if (!_animator)
            {
                _animator = GetComponentInChildren<Animator>();
            }

            return _animator;
        }
    }

    protected string GetHurtSoundName()
    {
        switch (EnemyType)
        {
            case WaveEnemyType.Compe: return "SFX_Compe_Hurt";
            case WaveEnemyType.Raptor: return "SFX_Raptor_Hurt";
            case WaveEnemyType.TRex: return string.Empty;
            case WaveEnemyType.Ptero: return string.Empty;
            // Any other enemy type falls back to the raptor hurt sound.
            default:
                return "SFX_Raptor_Hurt";
        }
    }

    protected override void Awake()
    {
        base.Awake();

        SkinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
    }

    public override void ProjectileHit(ProjectileHitInfo HitInfo)
    {
        if (CurrentHealth <= 0f)
        {
            // already dead
            OnHealthReachedZero();
            return;
        }

        // OnAttacked runs before the damage is applied, so it still sees the health from before
        // this hit.
        OnAttacked(HitInfo.HitPos);

        CurrentHealth -= HitInfo.Damage;
        if (CurrentHealth <= 0f)
        {
            OnHealthReachedZero();
        }
    }

    protected virtual void Start()
    {
        CurrentHealth = Health;
    }

    public override int GetHealth()
    {
        return (int)CurrentHealth;
    }

    public override void SetHealth(int Amount)
    {
        // Both values are set, so a later Start copies the same amount back and does not undo this
        // call.
        Health = Amount;
        CurrentHealth = Amount;
    }

    /// <summary>
    /// Used for non-physics states to destroy enemies
    /// </summary>
    public void FadeThenDestroy()
    {
        // A fade that is already running is left alone, so a second call never starts another
        // coroutine.
        if (ActiveFadeRoutine != null)
        {
            return;
        }

        ActiveFadeRoutine = StartCoroutine(FadeThenDestroyRoutine());
    }

    private System.Collections.IEnumerator FadeThenDestroyRoutine()
    {
        float t = 0f;

        while (t < FadeDuration)
        {
            t += Time.deltaTime;
            // Alpha falls linearly from 1 to 0. For example, with FadeDuration 0.5, t = 0.25 gives
            // (0.5 - 0.25) / 0.5 = 0.5.
            float alpha = Mathf.Clamp01((FadeDuration - t) / FadeDuration);
            SetAlpha(alpha);
            yield return null;
        }

        Destroy(gameObject);
    }

    private void SetAlpha(float a)
    {
        Color color = Color.white;
        color.a = a;

        for (int i = 0; i < SkinnedMeshRenderers.Length; i++)
        {
            SkinnedMeshRenderer skinnedMeshRenderer = SkinnedMeshRenderers[i];
            skinnedMeshRenderer.material.SetColor("_Color", color);
        }
    }
}
