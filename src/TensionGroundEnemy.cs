/*
 * Drives a ground enemy's reactions and random decisions while its physics states move it along
 * lanes. States roll the dice methods once per physics step to decide on lane switches, idle
 * animations, hiding and pouncing, and compare the wave's aggression level against the thresholds
 * here. Orb, projectile and stun-baton hits go through OnAttacked, which uses Courage to send the
 * enemy to the stalker zone, to a hiding spot or to the GoDie state. The enemy registers with
 * LaneManager in Start, deregisters on destroy, and applies root motion itself during turns.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A Ground enemy in "Tension" mode, as opposed to "Leadership" mode.
/// In "Tension" mode dinosaurs follow semi-randomized schedule with the player having more control
///     when towards the middle/tail region of the Raptor lane.
/// </summary>
public abstract class TensionGroundEnemy : TensionEnemy
{
    /// <summary>
    /// Set by OnEnteredGoToLaneState. WasRecentlyInGoToLaneState measures the time elapsed since
    /// this value.
    /// </summary>
    private float LastTimeInGoToLaneState;

    /* Cover */
    [Header("Cover")]
    public UnityEvent EnterCoverZoneEvent = new UnityEvent();
    public UnityEvent EnterDangerZoneEvent = new UnityEvent();
    public float StalkApproachSpeed = 3f;
    public float ApproachSpeed = 4f;
    public float RunAwaySpeed = 6f;
    public float SurpriseDashSpeed = 6f;
    public float TurnMoveSpeedFactor = 0.3f; // 30% walk speed
    public float AnimSpeedScale = 0.7f;
    public int NumSpookyIdleAnims = 2;

    [SerializeField]
    private string GrowlSoundGroupName = string.Empty;
    [SerializeField]
    [Range(0f, 2f)]
    private float StalkLaneSwitchChancePerSecond = 0.1f;
    [Range(0f, 2f)]
    [SerializeField]
    private float CoverLaneSwitchChancePerSecond = 0.1f;
    [Range(0f, 2f)]
    [SerializeField]
    private float IdleAnimationChancePerSecond = 0.1f;
    [SerializeField]
    [Range(0f, 1f)]
    [Tooltip("Will not go to jump point if wave aggression level is above this threshold")]
    private float JumpPointWaveAggressionThreshold = 0.85f;
    [Range(0f, 1f)]
    [Tooltip("Will not go to hide point if wave aggression level is above this threshold")]
    [SerializeField]
    private float HidePointWaveAggressionThreshold = 0.5f;
    [Range(0f, 1f)]
    [Tooltip("Will not do idle animation if wave aggression level is above this threshold")]
    [SerializeField]
    private float IdleAnimWaveAggressionThreshold = 0.7f;

    /* Hide */
    [Header("Hide")]
    public float HideWaitTime = 3f;
    public float MaxOffNavMeshFixDistance = 3f;

    [SerializeField]
    private float CloseToEdgeThreshold = 0.35f;
    [SerializeField]
    [Range(0f, 2f)]
    private float HideChancePerSecond = 0.05f;

    /* Pounce */
    [Header("Pounce")]
    public FloatRange PounceDistanceRange = new FloatRange(3f, 7f);
    public LayerMask PounceRayCheckLayer;
    public float AttackMinDotToPlayer = 0.9f;
    [SerializeField]
    [Range(0f, 2f)]
    private float PounceChancePerSecond = 0.1f;

    /* Lane Change */
    [Header("Lane Change")]
    public float MaxTimeInLane = 8f;

    /// <summary>
    /// Only DieImmediately clears this. The hit handlers return early once it is false.
    /// </summary>
    private bool IsAlive = true;

    /// <summary>
    /// For this many seconds after entering a go-to-lane state, lane-switch rolls and forced lane
    /// changes are skipped.
    /// </summary>
    private float MinTimeBetweenGoToLaneStates = 2f;

    public TensionGroundEnemyPhysics GetPhysics()
    {
        return Physics as TensionGroundEnemyPhysics;
    }

    public int GetLaneNum()
    {
        return LaneManager.Instance.GetLaneAtPosition(transform.position);
    }

    public void OnEnteredGoToLaneState()
    {
        LastTimeInGoToLaneState = Time.time;
    }

    public bool WasRecentlyInGoToLaneState()
    {
        float TimeElapsedSinceGoToLaneState = Time.time - LastTimeInGoToLaneState;
        // For example, after entering at 10 s, a check at 11.5 s returns true and a check at 12.5
        // s returns false.
        if (TimeElapsedSinceGoToLaneState <= MinTimeBetweenGoToLaneStates)
        {
            return true;
        }

        return false;
    }

    public bool DoSwitchLaneDiceRoll(TensionZone InZone)
    {
        if (WasRecentlyInGoToLaneState())
        {
            return false;
        }

        // Chances are per second, so multiplying by fixedDeltaTime gives a per-roll chance when
        // the roll is made once per physics step. For example, 0.1 per second at a 0.02 s step is
        // 0.002 per roll.
        switch (InZone)
        {
            case TensionZone.Stalker:
                return (Random.value < StalkLaneSwitchChancePerSecond * Time.fixedDeltaTime);
            case TensionZone.InnerMiddle:
                return (Random.value < CoverLaneSwitchChancePerSecond * Time.fixedDeltaTime);
            default:
                return false;
        }
    }

    public bool DoPlayIdleAnimDiceRoll(TensionZone InZone)
    {
        switch (InZone)
        {
            case TensionZone.InnerMiddle:
                // Only the inner middle zone rolls. The roll must succeed and the wave aggression
                // must also be below the idle threshold.
                return (Random.value < IdleAnimationChancePerSecond * Time.fixedDeltaTime &&
                        WaveManager.Instance.GetAggressionLevel() < GetIdleAnimWaveAggressionThreshold());
            default:
                return false;
        }
    }

    public float GetJumpPointWaveAggressionThreshold()
    {
        return JumpPointWaveAggressionThreshold;
    }

    public float GetHidePointWaveAggressionThreshold()
    {
        return HidePointWaveAggressionThreshold;
    }

    public float GetIdleAnimWaveAggressionThreshold()
    {
        return IdleAnimWaveAggressionThreshold;
    }

    public bool DoHideDiceRoll()
    {
        // This is a per-step chance, as in DoSwitchLaneDiceRoll. For example, 0.05 per second at a
        // 0.02 s step is 0.001 per roll.
        return (Random.value < HideChancePerSecond * Time.fixedDeltaTime);
    }

    public bool DoPounceDiceRoll()
    {
        return (Random.value < PounceChancePerSecond * Time.fixedDeltaTime);
    }

    protected override void Awake()
    {
        base.Awake();

        // Physics is replaced with this object's TensionGroundEnemyPhysics after base.Awake.
        // GetPhysics casts it back and returns null if the type does not match.
        Physics = GetComponent<TensionGroundEnemyPhysics>();
    }

    protected override void Start()
    {
        base.Start();

        // base.Start has already set CurrentHealth. The agent is enabled before the enemy is
        // registered with the lane manager.
        GetPhysics().GetNavMeshAgent().enabled = true;

        LaneManager.Instance.RegisterDino(this);

        // sound
        AudioManager.PlayFollowSound(GrowlSoundGroupName, transform);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            OnAttacked(GameController.GetLeadCamera().transform.position);
        }
    }

    public bool IsOnScreen()
    {
        Vector3 ViewportPos = GameController.GetLeadCamera().WorldToViewportPoint(transform.position);

        // Shifts viewport coordinates from 0..1 to -1..1 around the screen centre. z is shifted
        // and scaled as well, so the z > 0 test passes only for points more than 0.5 units in
        // front of the camera.
        ViewportPos -= Vector3.one * 0.5f;
        ViewportPos *= 2f;

        return ViewportPos.z > 0f && Mathf.Abs(ViewportPos.x) < 1f && Mathf.Abs(ViewportPos.y) < 1f;
    }

    public bool IsCloseToScreenEdge()
    {
        Vector3 ViewportPos = GameController.GetLeadCamera().WorldToViewportPoint(transform.position);

        ViewportPos -= Vector3.one * 0.5f;
        ViewportPos *= 2f;

        // "Close to the edge" means outside the central band. With a threshold of 0.35, a viewport
        // x of 0.8 maps to 0.6 and counts as close to the edge.
        return IsOnScreen() && (Mathf.Abs(ViewportPos.x) > CloseToEdgeThreshold || Mathf.Abs(ViewportPos.y) > CloseToEdgeThreshold);
    }

    public override void OrbHit(LightOrb InOrb)
    {
        if (!IsAlive)
        {
            return;
        }

        // OnAttacked runs first and may change the state and Courage. GoDie then replaces whatever
        // state OnAttacked chose.
        OnAttacked(InOrb.transform.position);

        GoDie();

        AudioManager.PlaySound(GetHurtSoundName(), transform);
    }

    protected virtual void GoDie()
    {
        GetPhysics().ChangeState(PhysicsStateType.TensionGoDie);
    }

    public override void NearOrbHit(LightOrb InOrb)
    {
        if (!IsAlive)
        {
            return;
        }

        OnAttacked(InOrb.transform.position);

        AudioManager.PlaySound(GetHurtSoundName(), transform);
    }

    public override void MeleeShock()
    {
        if (!IsAlive)
        {
            return;
        }

        OnAttacked(JWGameController.GetActiveStunBaton().transform.position);

        AudioManager.PlaySound(GetHurtSoundName(), transform);
    }

    protected void DieImmediately()
    {
        if (!IsAlive)
        {
            return;
        }
        // Cleared before the state change, so any hit that arrives later returns early.
        IsAlive = false;

        // randomly pick the left or right hit animation blend tree
        animator.SetFloat("HitRightness", Random.value < 0.5f ? 1 : 0);

        GetPhysics().ChangeState(PhysicsStateType.TensionDieImmediately);

        StopGrowlAudio();
    }

    protected override void OnAttacked(Vector3 AttackPos)
    {
        if (!IsAlive)
        {
            return;
        }

        if (GetPhysics().GetNavMeshAgent().updateRotation) // to avoid triggering hit reacts while in a turning sub-state
        {
            // randomly pick the left or right hit animation blend tree
            animator.SetFloat("HitRightness", Random.value < 0.5f ? 1 : 0);
            animator.SetTrigger("HitReact");

            // With MaxHideCourage 2 and MaxCourage 5, Courage 0 or 1 sends the enemy back to the
            // stalker zone, 2 to 4 sends it to a hiding spot, and 5 or more sends it to die. Each
            // reacted hit then adds one.
            if (Courage < MaxHideCourage)
            {
                GetPhysics().ChangeState(PhysicsStateType.TensionGoToZone, new TensionEnemyGoToZoneStateParams(TensionZone.Stalker));
            }
            else if (Courage < MaxCourage)
            {
                GoToHidingSpot();
            }
            else
            {
                GoDie();
            }

            Courage++;
        }
    }

    public void GoToHidingSpot()
    {
        Vector3 CamPos = GameController.GetLeadCamera().transform.position;

        Vector3 LaneStartPos = LaneManager.Instance.GetLaneZoneStart(GetLaneNum(), TensionZone.Stalker);
        // The flattened lane-start-to-camera offset is scaled by Courage / MaxCourage, using float
        // division after the Vector3 multiply, and laid from the lane start. For example, Courage 2
        // of 5 searches 40% of the way from the lane start to the camera.
        Vector3 HideSearchPos = LaneStartPos + ((CamPos - LaneStartPos).SetY(0f) * Courage / MaxCourage);

        // Spots are ranked by distance plus up to 2 units of random jitter. A spot 1 unit away can
        // therefore lose to one 2.5 units away.
        TensionHidingSpot TargetHidingSpot = LaneManager.Instance.GetHidingSpots()
                                                                 .OrderBy(h => Vector3.Distance(HideSearchPos, h.transform.position) + (Random.value * 2f))
                                                                 .FirstOrDefault();

        // HideWaitTime is passed on as the wait time for the go-to-point state.
        GetPhysics().ChangeState(PhysicsStateType.TensionGoToPoint, new TensionEnemyGoToPointStateParams(TargetHidingSpot.transform.position, HideWaitTime));
    }

    public bool IsRunningTurnAnim()
    {
        return animator.GetCurrentAnimatorStateInfo(0).IsName("Turn");
    }

    public bool IsRunningHitReactAnim()
    {
        AnimatorStateInfo CurrentAnimState = animator.GetCurrentAnimatorStateInfo(0);
        // Both hit-react state names count as a hit reaction.
        return CurrentAnimState.IsName("HitReact") || CurrentAnimState.IsName("HitReact1");
    }

    /// <summary>
    /// Because this handler exists, the Animator does not apply root motion on its own. The
    /// branches below decide when root motion is applied.
    /// </summary>
    private void OnAnimatorMove()
    {
        if (IsRunningHitReactAnim())
        {
            // let navmesh agent handle it
        }
        // manually apply root motion
        else if (IsRunningTurnAnim() || animator.applyRootMotion)
        {
            transform.rotation = animator.rootRotation;
            transform.position = animator.rootPosition;
        }
    }

    public int GetNeighborLane(int MinLaneDist = 1)
    {
        // When lanes don't loop, a move off either end reverses the direction. The final offset is
        // then passed through RepeatLaneNum.
        int Sign = WadeUtils.RandomSign();
        bool IsGoingUp = (Sign == 1);
        int NewLane = 0;
        if (!LaneManager.Instance.GetCanLoop())
        {
            NewLane = GetLaneNum() + (IsGoingUp ? MinLaneDist : -MinLaneDist);
            if (NewLane < 0 || NewLane >= LaneManager.Instance.GetNumLanes())
            {
                IsGoingUp = !IsGoingUp;
            }
        }

        // Example without looping: with 4 lanes, lane 3 and a step of 1 upward, lane 4 is out of
        // range. The direction flips, so the result is lane 2.
        NewLane = GetLaneNum() + (IsGoingUp ? MinLaneDist : -MinLaneDist);
        NewLane = LaneManager.Instance.RepeatLaneNum(NewLane);

        return NewLane;
    }

    private void OnFinishedTurn()
    {
        // Restores the agent rotation that CheckForWideTurn switches off for a turn animation.
        // Until then, OnAttacked ignores hits.
        GetPhysics().GetNavMeshAgent().updateRotation = true;
    }

    public void OnAnimationStateFinished()
    {
        // set lane AI back to pure default mode
        GetPhysics().ChangeState(PhysicsStateType.TensionTrickyApproach);
    }

    public void StopGrowlAudio()
    {
        AudioManager.StopSoundGroupOfTransform(GrowlSoundGroupName, transform);
    }

    private void OnDestroy()
    {
        // Deregisters only while a LaneManager instance exists.
        if (LaneManager.DoesExist())
        {
            LaneManager.Instance.DeregisterDino(this);
        }
    }
}
