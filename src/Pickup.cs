using UnityEngine;

public class Pickup : CacheBehaviour
{
    /// <summary>
    /// Seconds after Awake before shots count. Example: spawned at t=10, hits before t=12 are
    /// ignored.
    /// </summary>
    const float AwakeTimerThreshold = 2f;

    [SerializeField] string HitSound;
    int healthAmount = 50;

    Animator anim;
    bool Done = false;

    float? AwakeTimer = null;
    [SerializeField] GameObject FinishEffectPrefab;

    void Awake()
    {
        anim = GetComponent<Animator>();
        AwakeTimer = Time.time;
    }

    public void ProjectileHit(ProjectileWeaponCollider projectile)
    {
        if (AwakeTimer != null && (AwakeTimer + AwakeTimerThreshold) != null)
        {
            // only let players shoot them if they've been alive for a while.
            // basically to prevent them from dying when spawned and projectiles are in their path.
            if (Time.time > (AwakeTimer + AwakeTimerThreshold) && !Done)
            {
                // Done makes the heal, sound and effect happen once. Later hits do nothing.
                Done = true;

                // Restores healthAmount (50).
                JWGameController.GetHealth().Change(healthAmount);
                AudioManager.PlaySound(HitSound, gameObject.transform);
                FinishEffect();
            }
        }
    }

    void FinishEffect()
    {
        Instantiate(FinishEffectPrefab, transform.position, transform.rotation);
        anim.SetTrigger("Finish");
    }

    void Destroy()
    {
        Destroy(gameObject);
    }
}
