/*
 * Drives one orb that rides on the stun baton, grows into view, and is then either withdrawn or
 * thrown. Initialize must run first: it records the full scale, parents the orb hidden at zero
 * scale and turns its physics off. Show grows and slides the orb out, then hides it once
 * OrbMaxAliveTime has passed. Hide shrinks and slides it back, reports to the baton through
 * OnOrbWillBeDestroyed and destroys it. Throw frees it as a physics body, and its first collision
 * shocks enemies near the impact, spawns an effect and destroys the orb.
 */
using System.Collections;
using UnityEngine;

public class LightOrb : LaneInteractable
{
    [SerializeField]
    private GameObject ShockVFXPrefab;
    [SerializeField] 
    private float DinoHitRadius = 4.0f;
    [SerializeField]
    private float DinoScareRadius = 6.0f;
    [SerializeField]
    private LayerMask DinoLayer;
    [SerializeField]
    private Vector3 LocalHidePosition = Vector3.zero;
    [SerializeField]
    private Vector3 LocalShowPosition = Vector3.zero;
    [SerializeField]
    private float OrbHideShowTime = 0.18f;
    [SerializeField]
    private float OrbMaxAliveTime = 4.0f;

    private StunBaton StunBaton;
    /// <summary>
    /// Set by Show and cleared by Hide; Throw leaves it set, but the shocker drops its reference to
    /// a thrown orb.
    /// </summary>
    public bool IsUsable { get; private set; }
    private Coroutine ActiveScaleOrbRoutine;
    /// <summary>
    /// Prefab scale, recorded before Initialize zeroes it; ScaleUp grows back to this value.
    /// </summary>
    private Vector3 InitialScale;
    private Coroutine ActiveShowOrbRoutine;
    private Coroutine ActiveHideOrbRoutine;

    /// <summary>
    /// Reused buffers, so each impact query allocates nothing; a query fills at most ten colliders
    /// and ignores the rest.
    /// </summary>
    private Collider[] ShockScareColliders = new Collider[10];
    private Collider[] ShockHitColliders = new Collider[10];

    public void Initialize(StunBaton StunBaton)
    {
        this.StunBaton = StunBaton;
        IsUsable = false;
        // Must be read before the scale is zeroed below, or ScaleUp would grow toward zero.
        InitialScale = transform.localScale;
        transform.SetParent(StunBaton.GetOrbAttachPoint());
        transform.localPosition = LocalHidePosition;
        transform.localScale = Vector3.zero;
        // Collider off and kinematic so the held orb follows the attach point and cannot collide;
        // Throw reverses both.
        GetComponent<Collider>().enabled = false;
        GetComponent<Rigidbody>().isKinematic = true;
    }

    public void Show()
    {
        IsUsable = true;
        PlayOrbCreateSound();
        ScaleUp();
        // This routine also owns the lifetime timeout that ends in Hide.
        ActiveShowOrbRoutine = StartCoroutine(ShowOrbRoutine());
    }
 
    public void Hide()
    {
        IsUsable = false;
        // Stops the pending timeout so the show routine cannot call Hide a second time.
        StopShowOrbRoutineIfExists();
        StopOrbCreateSound();
        ScaleDown();
        // The hide routine ends by destroying the orb, so a hidden orb does not come back.
        ActiveHideOrbRoutine = StartCoroutine(HideOrbRoutine());
    }

    public void Throw(float ThrowSpeed, Vector3 ThrowVec)
    {
        // Cancelling the show routine keeps the lifetime timeout from hiding the orb mid-flight;
        // cancelling the scale routine freezes the orb at whatever size it had reached.
        StopShowOrbRoutineIfExists();
        StopScaleOrbRoutineIfExists();
        StopOrbCreateSound();
        PlayOrbThrowSound();
        // Detached so it moves in world space instead of with the baton.
        transform.SetParent(null);
        GetComponent<Collider>().enabled = true;
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().velocity = ThrowVec * ThrowSpeed;
    }

    private void PlayOrbThrowSound()
    {
        AudioManager.PlaySound("OrbThrow", transform);
    }

    private void StopShowOrbRoutineIfExists()
    {
        if (ActiveShowOrbRoutine != null)
        {
            StopCoroutine(ActiveShowOrbRoutine);
            ActiveShowOrbRoutine = null;
        }
    }

    private void StopHideOrbRoutineIfExists()
    {
        if (ActiveHideOrbRoutine != null)
        {
            StopCoroutine(ActiveHideOrbRoutine);
            ActiveHideOrbRoutine = null;
        }
    }

    private void StopScaleOrbRoutineIfExists()
    {
        if (ActiveScaleOrbRoutine != null)
        {
            StopCoroutine(ActiveScaleOrbRoutine);
            ActiveScaleOrbRoutine = null;
        }
    }

    private IEnumerator ShowOrbRoutine()
    {
        float OrbShowTimer = 0.0f;
        // Advances by the fixed step once per physics step. With 0.18 s and a 0.02 s step, the
        // fraction runs 0.11, 0.22 and so on up to 1 over about nine steps; Vector3.Lerp clamps
        // any overshoot past 1 to the end point.
        while (OrbShowTimer < OrbHideShowTime)
        {
            OrbShowTimer += Time.fixedDeltaTime;

            transform.localPosition = Vector3.Lerp(LocalHidePosition, LocalShowPosition, (OrbShowTimer / OrbHideShowTime));
            yield return new WaitForFixedUpdate();
        }

        // Holds at the shown position for OrbMaxAliveTime, then withdraws itself unless this
        // routine was stopped first.
        yield return new WaitForSeconds(OrbMaxAliveTime);
        Hide();
        ActiveShowOrbRoutine = null;
    }

    private IEnumerator HideOrbRoutine()
    {
        // Starts from wherever the orb is now, so a hide during the show slide reverses smoothly
        // instead of jumping.
        Vector3 StartPosition = transform.localPosition;
        float OrbHideTimer = 0.0f;
        while (OrbHideTimer < OrbHideShowTime)
        {
            OrbHideTimer += Time.fixedDeltaTime;

            transform.localPosition = Vector3.Lerp(StartPosition, LocalHidePosition, (OrbHideTimer / OrbHideShowTime));
            yield return new WaitForFixedUpdate();
        }

        // Reports before destruction so the shocker can drop its reference and turn off the baton
        // collider.
        StunBaton.OnOrbWillBeDestroyed(this);
        Destroy(gameObject);
        ActiveHideOrbRoutine = null;
    }

    private void PlayOrbCreateSound()
    {
        AudioManager.PlayFollowSound("OrbCreate", transform);
    }

    private void StopOrbCreateSound()
    {
        AudioManager.StopSound("OrbCreate");
    }

    private void ScaleUp()
    {
        ActiveScaleOrbRoutine = StartCoroutine(ScaleOrbRoutine(InitialScale));
    }

    private void ScaleDown()
    {
        // A hide during the show's scale-up takes over from it.
        StopScaleOrbRoutineIfExists();
        ActiveScaleOrbRoutine = StartCoroutine(ScaleOrbRoutine(Vector3.zero));
    }

    private IEnumerator ScaleOrbRoutine(Vector3 EndScale)
    {
        // Starts from the current scale, so a shrink that interrupts the growth begins at the
        // partial size.
        Vector3 StartScale = transform.localScale;
        float OrbHideTimer = 0.0f;
        while (OrbHideTimer < OrbHideShowTime)
        {
            OrbHideTimer += Time.fixedDeltaTime;

            float t = (OrbHideTimer / OrbHideShowTime);
            transform.localScale = Vector3.Lerp(StartScale, EndScale, t);
            yield return new WaitForFixedUpdate();
        }
        ActiveScaleOrbRoutine = null;
    }

    private void OnCollisionEnter(Collision InCollision)
    {
        // Records the impact lane in the inherited LaneNum before any enemy is notified; without a
        // LaneManager the previous value stays.
        if (Singleton<LaneManager>.DoesExist())
        {
            LaneNum = Singleton<LaneManager>.Instance.GetLaneAtPosition(transform.position);
        }

        // Hit pass first, because its results are needed below to exclude hit colliders from the
        // scare pass.
        int numHit = Physics.OverlapSphereNonAlloc(transform.position, DinoHitRadius, ShockHitColliders, DinoLayer, QueryTriggerInteraction.Ignore);
        for (int i = 0; i < numHit; i++)
        {
            if (ShockHitColliders[i].attachedRigidbody)
            {
                Enemy HitEnemy = ShockHitColliders[i].attachedRigidbody.GetComponent<Enemy>();
                if (HitEnemy)
                {
                    HitEnemy.OrbHit(this);
                }
            }
        }
        // Debug spheres: red for the hit radius here, yellow for the scare radius below.
        Gizmos.color = Color.red;
        GizmosImmediate.DrawWireSphere(transform.position, DinoHitRadius, "Hit");

        int numScare = Physics.OverlapSphereNonAlloc(transform.position, DinoScareRadius, ShockScareColliders, DinoLayer, QueryTriggerInteraction.Ignore);
        for (int i = 0; i < numScare; i++)
        {
            //Dont scare anything we are hitting.
            bool bContinue = false;
            // Linear search over at most ten hit results; a match skips this collider, so an enemy
            // hit through it is not also scared through it.
            for (int j = 0; j < numHit; j++)
            {
                if (ShockHitColliders[j] == ShockScareColliders[i])
                {
                    bContinue = true;
                    break;
                }
            }
            if (bContinue)
            {
                continue;
            }

            if (ShockScareColliders[i].attachedRigidbody)
            {
                Enemy HitEnemy = ShockScareColliders[i].attachedRigidbody.GetComponent<Enemy>();
                if (HitEnemy)
                {
                    HitEnemy.NearOrbHit(this);
                }
            }
        }
        Gizmos.color = Color.yellow;
        GizmosImmediate.DrawWireSphere(transform.position, DinoScareRadius, "Scare");

        GameObject OrbVFXObj = Instantiate(ShockVFXPrefab);
        // Effect placed 0.1 units off the surface along the first contact normal. No
        // OnOrbWillBeDestroyed call is needed here: the collider is enabled only by Throw, and the
        // shocker clears its reference when it throws.
        OrbVFXObj.transform.position = transform.position + InCollision.contacts[0].normal * 0.1f;
        Destroy(gameObject);
    }
}
