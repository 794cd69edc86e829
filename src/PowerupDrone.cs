/*
 * Drives a floating pickup that eases toward a follow point with a sine hover and tilts child
 * transforms in the direction it moves. When hit, it explodes, falls to the navmesh and destroys
 * itself. Movement runs in FixedUpdate only while no death coroutine is active. A LightOrb, a
 * ProjectileWeaponCollider or the Space key starts that coroutine, and ActiveDieRoutine blocks a
 * second start.
 */
using System.Collections;
using UnityEngine;

public class PowerupDrone : CacheBehaviour
{
    #region variables

    [Header("Movement")]
    [SerializeField] private float TimeOffsetRange = 10.0f;
    [SerializeField] private float MaxSpeed = 5.0f;
    [SerializeField] private float MaxDistance = 5.0f;
    [SerializeField] private float HoverAmount = 0.5f;
    [SerializeField] private float HoverSpeed = 1.0f;
    [SerializeField] private Transform FollowPoint;

    private float Speed = 0.0f;
    private float TimeOffset = 0.0f;

    [Header("Leaning")]
    [SerializeField] private float LeanFactor = 1.0f;
    [SerializeField] private Transform[] Leaners;

    [Header("Death")]
    [SerializeField] private LayerMask DieHitLayer;
    [SerializeField] private AnimationCurve DieFallHeightCurve = new AnimationCurve();
    [SerializeField] private float DieFallTime = 0.8f;
    private FloatRange DieFallRotateRange = new FloatRange(60.0f, 120.0f);
    [SerializeField] private ParticleSystem ExplosionPrefab;
    private Coroutine ActiveDieRoutine;

    #endregion

    #region start/update

    private void Awake()
    {
        // A random phase per drone keeps several drones from bobbing in step.
        TimeOffset = Random.value * TimeOffsetRange;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) && ActiveDieRoutine == null)
        {
            GivePowerup();
        }
    }

    private void FixedUpdate()
    {
        //if no die routine running
        if(ActiveDieRoutine == null)
        {
            Vector3 TargetPos = transform.position;

            //follow point override
            if(FollowPoint) { TargetPos = FollowPoint.position; }

            //hover motion
            TargetPos += Vector3.up * HoverAmount * Mathf.Sin((Time.time + TimeOffset) * Mathf.PI * HoverSpeed);

            //calculate point
            Vector3 Delta = TargetPos - transform.position;
            // Lerp clamps its fraction, so speed grows with distance up to MaxSpeed. A target 2.5
            // units away with MaxDistance 5 gives half of MaxSpeed, and anything 5 or more away
            // gives the full MaxSpeed.
            Speed = Mathf.Lerp(0.0f, MaxSpeed, Delta.magnitude / MaxDistance);
            // Limiting the step to the remaining distance keeps the drone from overshooting the
            // target in one step.
            Vector3 ClampedVel = Vector3.ClampMagnitude(Delta.normalized * Speed * Time.deltaTime, Delta.magnitude);

            //next location
            transform.position += ClampedVel;

            Quaternion StartRot = transform.rotation;
            // The rotation is briefly reduced to yaw only, so the velocity below is measured
            // relative to heading and ignores pitch and roll; StartRot is put back afterwards.
            transform.eulerAngles = WadeUtils.SetY(Vector3.zero, transform.eulerAngles.y);

            //leaning - vroom vroom
            for(int i = 0; i < Leaners.Length; i++)
            {
                Vector3 LocalVel = transform.InverseTransformDirection(WadeUtils.SetY(ClampedVel, 0.0f));
                // Forward motion tilts each leaner around local X and sideways motion around Z,
                // scaled by LeanFactor; the velocity used is the per-step displacement, not units
                // per second.
                Leaners[i].localRotation = Quaternion.Euler(LocalVel.z * LeanFactor, 0.0f, -LocalVel.x * LeanFactor);
            }

            //unleaner
            transform.rotation = StartRot;
        }
    }

    #endregion

    #region pickup and death

    private IEnumerator DieRoutine()
    {
        //disable collider
        BoxCollider PowerupBox = GetComponentInChildren<BoxCollider>();
        if (PowerupBox)
        {
            Instantiate(ExplosionPrefab, PowerupBox.transform.position, PowerupBox.transform.rotation);
            Destroy(PowerupBox.gameObject);
        }

        //navmesh ground hit
        NavMeshHit DeathNavMeshHit = new NavMeshHit();
        // Searches within 10 units for a navmesh position; if none is found the fall is skipped
        // and the drone explodes where it is.
        if (NavMesh.SamplePosition(transform.position, out DeathNavMeshHit, 10.0f, DieHitLayer))
        {
            //initial data
            var DieStartPos = transform.position;
            var DieStartRot = transform.rotation;
            // Each death adds a random 60 to 120 degree tumble on X and Z plus a half turn on Y.
            var DieEndRot = transform.rotation * Quaternion.Euler(DieFallRotateRange.Random, 180.0f, DieFallRotateRange.Random);

            float DieFallTimer = 0.0f;

            //until time is up
            while (DieFallTimer < DieFallTime)
            {
                DieFallTimer += Time.deltaTime;
                float TimeAlpha = DieFallTimer / DieFallTime;

                //lerp to ground
                transform.position = Vector3.Lerp(DieStartPos, DeathNavMeshHit.position, TimeAlpha);

                //lerp to final angle
                transform.rotation = Quaternion.Lerp(DieStartRot, DieEndRot, TimeAlpha);

                //lerp to animcurve height
                float FallYPos = Mathf.LerpUnclamped(DieStartPos.y, DeathNavMeshHit.position.y, DieFallHeightCurve.Evaluate(TimeAlpha));
                transform.position = WadeUtils.SetY(transform.position, FallYPos);

                yield return null;
            }
        }

        //spawn explosion and destroy
        Instantiate(ExplosionPrefab, transform.position, transform.rotation);

        ActiveDieRoutine = null;
        Destroy(gameObject);
    }

    private void OnTriggerEnter(Collider InCollider)
    {
        //ignore if we're already dying
        if (ActiveDieRoutine == null)
        {
            if (InCollider.GetComponent<LightOrb>())
            {
                GivePowerup();
            }
            else
            {                
                ProjectileWeaponCollider WeapCollider = InCollider.GetComponent<ProjectileWeaponCollider>();
                if (WeapCollider)
                {                    
                    GivePowerup();
                }
            }
        }
    }

    private void GivePowerup()
    {
        Debug.Log("POWERUP");
        ActiveDieRoutine = StartCoroutine(DieRoutine());
    }

    #endregion
}
