using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(ChaseBehavior))]
public abstract class ChaseRunner : ChaseEnemy
{
    FollowTarget MyFollower;    //Target observer

    //This is set by the ObjectPool
    [NonSerialized] public bool InPool;

    public ChaseBehavior GetChaseBehavior()
    {
        return (MyJeepBehaviour as ChaseBehavior);
    }

    [SerializeField] Vector2 ScaleRange = new Vector2(1.0f, 1.0f);

    [SerializeField] float FadeOnRetreatDelay = 2.0f;

    [Tooltip("Proportion from 0 to 1 remaining after each second of fading, smaller=faster larger=slower")]
    [Range(0.05f, 0.95f)]
    [SerializeField] float FadeOnRetreatSpeed = 0.1f;

    [SerializeField] int MeleeHitDamage;

    //Is called when we are enabled, after the ObjectPool sets Active = true
    protected override void Awake()
    {
        base.Awake();

        InPool = false;

        MyFollower = GetComponent<FollowTarget>();

        //Set the number to some range
        float XScale = UnityEngine.Random.Range(ScaleRange.x, ScaleRange.y);
        this.transform.localScale = new Vector3(XScale, XScale, XScale);

    }

    //
    //  Process flow

    public void OnClearWave(ScenarioSpawnPoint RetreatPoint)
    {
        //May have come from another event that happens on the same wave clear
        Retreat(RetreatPoint);
    }

    Coroutine ActiveRetreatRoutine = null;
    Coroutine Retreat(ScenarioSpawnPoint RetreatPoint)
    {
        // Only the first call starts the routine. Later calls get the same coroutine, so wave
        // clear and death can both request a retreat.
        if (ActiveRetreatRoutine == null)
        {
            ActiveRetreatRoutine = StartCoroutine(RetreatRoutine(RetreatPoint.Object));
        }
        return ActiveRetreatRoutine;
    }

    IEnumerator RetreatRoutine(Transform RetreatLocation)
    {
        //We cannot retreat until we're on the jeep
        while (!IsGrounded())
        {
            yield return null;
        }

        // This runs for every retreat, including a living runner leaving on wave clear.
        TriggerOnDeath();   //Stuff that happens if we die, not necessarily killed

        // Only skinned meshes fade.
        Renderer[] Renderers = GetComponentsInChildren<SkinnedMeshRenderer>();

        float FadeStartTime = Time.time + FadeOnRetreatDelay;
        bool ReadyToDestroy = false;
        while (!ReadyToDestroy)
        {
            if (MyFollower.Target != RetreatLocation)
            {
                // Re-asserted every frame, so nothing else can redirect the follower during a
                // retreat.
                MyFollower.Target = RetreatLocation;
            }
            Vector3 Delta = this.transform.position - RetreatLocation.position;
            // Only horizontal distance counts, so height differences at the retreat point don't
            // block arrival.
            Delta.y = 0.0f;
            float Distance = Delta.magnitude;
            ReadyToDestroy = (Distance < 4.0f);

            // At exactly 10 the previous speed is kept.
            if (Distance > 10.0f) {
                MyFollower.MoveSpeed = MyFollower.GetMaxRunSpeed();
            } else if (Distance < 10.0f)
            {
                MyFollower.MoveSpeed = MyFollower.GetMaxRunSpeed() / 2.0f;
            }
            
            // Fading starts FadeOnRetreatDelay seconds after grounding. The runner is destroyed on
            // arrival within 4 units or once average alpha is below 0.01.
            if (FadeStartTime < Time.time)
            {
                float RemainingAverage = LerpRendererAlpha(Renderers, 0.0f);

                ReadyToDestroy = ReadyToDestroy || (RemainingAverage < 0.01f);
            }

            yield return null;  //Once per frame
        }
        //When the chaser is out of events and will not be further updated
        Destroy(this.gameObject);
    }

    float LerpRendererAlpha(Renderer[] InRenderers, float AlphaTarget)
    {
        // This makes the fade independent of frame rate. With 0.1, alpha keeps 10% per second. At
        // 60 fps, 0.1^(1/60) ≈ 0.962, so each frame lerps about 3.8% of the way.
        float LerpSpeed = 1.0f - (float)Math.Pow(FadeOnRetreatSpeed, Time.deltaTime);

        float Result = 0.0f;
        foreach (Renderer toLerpRenderer in InRenderers)
        {
            // Reading .material gives this renderer its own material instance, so fading doesn't
            // change other objects using the asset.
            Material Instanced = toLerpRenderer.material;
            Color MyColor = Instanced.color;
            MyColor.a = Mathf.Lerp(MyColor.a, AlphaTarget, LerpSpeed);
            Instanced.SetColor("_Color", MyColor);
            Result += MyColor.a;
        }

        // With no skinned renderers this is 0/0 = NaN, so only the distance check can end the
        // retreat.
        return Result / InRenderers.Length;
    }

    protected override IEnumerator DetachFromVehicleRoutine()
    {
        //If we do not continue to track the vehicle, we stop at the position when the
        //  ground under us lands.
        MyJeepBehaviour.ClearVehicleJumpPoint();

        // Cleared first so a later MeleeShock can start a fresh detach.
        ActiveDetachFromVehicleRoutine = null;  //Signal that we are being allowed to re-enter this state later
        CallOnVehicle(false);   //Check with our subclass

        Vector3 StartPosition = transform.position;
        Vector3 EndPosition = StartPosition;

        //Cast downward to find out where we are heading
        Vector3 CastDirection = Vector3.down;
        float CastDistance = 50.0f;
        int GroundMask = LayerMask.GetMask("Ground");
        RaycastHit HitInfo;
        // If no Ground hit is found within 50 units, EndPosition stays at the start. The runner
        // then hops and lands where it was.
        bool Hit = UnityEngine.Physics.Raycast(StartPosition, CastDirection, out HitInfo, CastDistance, GroundMask, QueryTriggerInteraction.Ignore);
        if (Hit)
        {
            EndPosition = HitInfo.point;
        }

        //Our simple "distance interpolation" is not acting like a real parabola. We could fix it by computing
        //  the peak (can do if we know an arc distance maybe), and then splitting that into two steps with two parabolas -or- 
        //  using a physics object here. 

        //A tick-by-step tween function
        bool Falling = true;
        float FallStart = Time.time;
        while (Falling)
        {
            float Duration = Time.time - FallStart;
            // X and Z jump straight to the landing point, and only Y follows the arc.
            Vector3 NewPosition = EndPosition;

            //y = v0 * t - .5 * g * t*t
            float GravityY = StartPosition.y + 3.0f * Duration + UnityEngine.Physics.gravity.y * Duration * Duration;
            // The fall ends on the first frame the arc is below the landing height. With gravity y
            // at -9.81, after 0.5 s the arc is about 0.95 below the start.
            if (NewPosition.y <= GravityY)
            {
                NewPosition.y = GravityY;
            }
            else
            {
                Falling = false;
            }
            transform.position = NewPosition;

            //Tweak the destination y value each frame
            yield return null;
        }

        //Once grounded, return to FollowTarget
        FollowTarget followTarget = GetComponent<FollowTarget>();

        if (followTarget != null)
        {
            MyJeepBehaviour.CurrentStatus = JeepBehaviour.Status.Chasing;
            followTarget.SetLookAt(true);
            followTarget.GatherLastTarget();
            MyJeepBehaviour.SpeedUpFromRecover = true;
            SetChaseVehicle(MyJeepBehaviour.MyVehicle);

            ChaseBehavior chaseBehavior = GetComponent<ChaseBehavior>();
            // Set far above any expected gap so the runner keeps chasing from any distance.
            chaseBehavior.FollowDistance = 10000.0f;    //Empirically trying for 100m back, but force it high
        }
        else
        {
            Debug.LogError("Can't find FollowTarget component on a ChaseRunner. Please fix.");
        }

        //Die now if the onslaught was too much
        if (CurrentHealth <= 0.0f && ActiveDieRoutine == null)
        {
            ActiveDieRoutine = StartCoroutine(DieRoutine(false));
        }
    }

    //Either we missed the jump badly and were hit, then jumped back an hit the ground, or we detached
    //  from the vehicle due to a boulder taking out our vehicle
    public override void MeleeShock()
    {
        // Zero or negative MeleeHitDamage leaves health unchanged.
        if (MeleeHitDamage > 0)
        {
            CurrentHealth -= MeleeHitDamage;
        }

        MyJeepBehaviour.InHitReact = true;
        MeleeHitEvent.Invoke();

        // Unparenting keeps world position, so the fall no longer moves with the vehicle.
        transform.SetParent(null, true);

        ActiveDetachFromVehicleRoutine = StartCoroutine(DetachFromVehicleRoutine());
    }

    //This coroutine does the alivness checking and health stuff
    protected override IEnumerator DieRoutine(bool ProjectileDeath)
    {
        //End async operations
        MyJeepBehaviour.CurrentStatus = JeepBehaviour.Status.Dead;
        Animator AnimatorLocal = GetComponent<Animator>();
        if (AnimatorLocal != null)
        {
            AnimatorLocal.SetBool("alive", false);
        }
        DieEvent.Invoke();
        OnDefeated();   //Update the state, for either surviving, sliding off or being killed

        //Retreat behavior
        ChaseWaveManager WaveManagerLocal = (Singleton<WaveManager>.Instance as ChaseWaveManager);
        // The retreat target is picked at random among the wave manager's retreat points.
        ScenarioSpawnPoint RetreatPoint = WaveManagerLocal.GetRandomRetreatPoint();

        //Await a retreat
        yield return Retreat(RetreatPoint);
    }

    //Runners cant regain control so they dont need to return the yielder
    public void SetChaseVehicle(ChaseVehicle vehicle)
    {
        this.MyFollower.Target = vehicle.transform;

        // The vehicle is assigned before switching to its jump point, which the switch depends on.
        this.GetChaseBehavior().MyVehicle = vehicle;
        this.GetChaseBehavior().ChangeFollowTargetToJumpPoint();
    }

    public override void ProjectileHit(ProjectileHitInfo HitInfo)
    {
        //Ignore all calls when dead
        if (ActiveDieRoutine != null)
        {
            return;
        }

        if (IsGrounded())
        {
            HitByProjectileEvent.Invoke();
        }
        else if (IsJumping())
        {
            MeleeShock();
        }
        else
        {
            // Other states take no damage.
            return;
        }

        //This begins your recover counter again for being hit. Means you speed back up when you're not being hit for a second
        if (ActiveRecoverRoutine != null)
        {
            StopCoroutine(ActiveRecoverRoutine);
            ActiveRecoverRoutine = null;
        }

        CurrentHealth -= HitInfo.Damage;

        if (CurrentHealth <= 0.0f)
        {
            ActiveDieRoutine = StartCoroutine(DieRoutine(true));
        }
        else
        {
            GetChaseBehavior().InHitReact = true;
            ActiveRecoverRoutine = StartCoroutine(RecoverFromProjectileHit());
        }
    }

    //The chaser is active on the bike
    bool IsGrounded()
    {
        JeepBehaviour.Status status = GetChaseBehavior().CurrentStatus;
        // Dead counts as grounded so RetreatRoutine can proceed after death.
        return ((status == JeepBehaviour.Status.Chasing) || (status == JeepBehaviour.Status.BreakingOut) || (status == JeepBehaviour.Status.Retreating) || (status == JeepBehaviour.Status.Dead));
    }

    //The chaser is jumping around
    bool IsJumping()
    {
        JeepBehaviour.Status status = GetChaseBehavior().CurrentStatus;
        return ((status == JeepBehaviour.Status.JumpToVehicle) || (status == JeepBehaviour.Status.AirbornJumping));
    }

    void Update()
    {
        // Space applies a 1000-damage hit through the normal projectile path.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            ProjectileHitInfo hit = new ProjectileHitInfo(Vector3.zero, Vector3.zero, 1000);
            ProjectileHit(hit);
        }
    }

    IEnumerator RecoverFromProjectileHit()
    {
        //Recover the ability to replay the react to projectile
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.0f));

        //Speed our variable back up
        GetChaseBehavior().SpeedUpFromRecover = true;
        ActiveRecoverRoutine = null;
    }

    //Used when the jeep crashes
    public void BreakOut()
    {
        GetChaseBehavior().BreakOut();    
    }
}
