/*
 * Runs the baton's orb attack. A primary press spawns an orb if the baton is unslotted, has charge
 * and holds no orb; in the Stillness state it plays a fizzle effect instead. A release throws a
 * usable orb when the game state allows it and the baton swings faster than OrbThrowThreshold;
 * otherwise the charge is refunded and the orb withdrawn. While an orb is held the baton collider
 * is on, and touching an enemy melee-shocks it and withdraws the orb. ActiveLightOrb is cleared on
 * throw, or through OnOrbWillBeDestroyed when the orb finishes withdrawing.
 */
using UnityEngine;

public class OrbShocker : StunBatonComponent
{
    [SerializeField]
    private LightOrb LightOrbPrefab;
    [SerializeField]
    private Transform FizzleOrigin;
    [SerializeField]
    private Transform OrbAttachPoint;

    [SerializeField]
    private float CamToThrowDirectionAngle = -15.0f;
    [SerializeField]
    private FloatRange OrbThrowSpeedRange = new FloatRange(1.0f, 15.0f);
    /// <summary>
    /// Band of baton rotation rates that GetThrowSpeed maps into the speed curve.
    /// </summary>
    [SerializeField]
    private FloatRange OrbThrowAngleDeltaRange = new FloatRange(0.0f, 360.0f);
    [Range(15.0f, 300.0f)]
    [SerializeField]
    private float OrbThrowThreshold = 100.0f;
    [SerializeField]
    private ParticleSystem ShockHitVFXPrefab;
    [SerializeField]
    private ParticleSystem FizzleVFXPrefab;
    [SerializeField]
    private AnimationCurve OrbSpeedCurve;

    //Primary Fire
    private LightOrb ActiveLightOrb;
    /// <summary>
    /// Fixed at 0.5, so the throw direction lies halfway between camera forward and the flattened
    /// controller direction.
    /// </summary>
    private float ThrowDirectionBias = 0.5f;

    [SerializeField]
    private int VOUnchargedThrowFailLimit = 3;
    /// <summary>
    /// Counts uncharged presses. With the limit at 3, presses one to three raise it to 3, and the
    /// fourth plays the voice line and resets it, so the line plays on every fourth uncharged
    /// press.
    /// </summary>
    private int UnchargedThrowCount = 0;


    public bool IsBroken()
    {
        GameStateType gameType = GameStateManager.GetCurrentStateType();
        return gameType == GameStateType.Stillness;
    }

    public bool HasActiveLightOrb()
    {
        return ActiveLightOrb != null;
    }

    public Transform GetOrbAttachPoint()
    {
        return OrbAttachPoint;
    }

    public void OnPrimaryPressed()
    {
        // While slotted, primary input belongs to the slot, and Slotter forwards it there.
        if (StunBaton.IsSlotted())
        {
            return;
        }

        if (IsBroken())
        {
            Fizzle();
        }
        else
        {
            CreateAndShowOrbIfAble();
        }
    }

    private void CreateAndShowOrbIfAble()
    {
        // One orb at a time; a press while one is held does nothing and spends no charge.
        if (HasActiveLightOrb())
        {
            return;
        }

        if(StunBaton.HasCharge())
        {
            CreateAndShowOrb();
        }
        else
        {
            if(UnchargedThrowCount >= VOUnchargedThrowFailLimit)
            {
                PlayerStateVO.Instance.PlayUnchargedOrbFailVO();
                UnchargedThrowCount = 0;
            }
            else
            {
                UnchargedThrowCount++;
            }
        }
    }

    public void OnPrimaryReleased()
    {
        if (StunBaton.IsSlotted())
        {
            return;
        }

        // A withdrawing orb has IsUsable false, so releasing during its hide neither throws it nor
        // refunds a second charge.
        if (UsableOrbExists())
        {
            if (GameModeAllowsThrowing())
            {
                if (IsMovingAtThrowingVelocity())
                {
                    ThrowActiveOrb();
                }
                else
                {
                    // Refunds the charge spent when the orb was created, since the orb was not
                    // thrown.
                    StunBaton.AddCharge();
                    HideOrb();
                }
            }
            else
            {
                StunBaton.AddCharge();
                HideOrb();
            }
        }
    }

    private void OnTriggerEnter(Collider InCollider)
    {
        // Enemy contact through a trigger melee-shocks that enemy; CreateAndShowOrb enables the
        // baton collider, and throws and withdrawals disable it.
        MeleeIfEnemy(InCollider);
    }

    private void MeleeIfEnemy(Collider InCollider)
    {
        if (InCollider.attachedRigidbody)
        {
            Enemy HitEnemy = InCollider.attachedRigidbody.GetComponent<Enemy>();
            if (HitEnemy)
            {
                MeleeEnemy(HitEnemy, InCollider.transform.position);
            }
        }
    }

    private void MeleeEnemy(Enemy HitEnemy, Vector3 HitPosition)
    {       
        SpawnShockHitVFX(HitPosition);
        Haptics.PlayHaptic(HapticFeedbackID.JW_Hit);
        // A melee uses the orb up: it is withdrawn with no charge refund.
        HideOrb();
        HitEnemy.MeleeShock();
        PlayMeleeSound();
    }

    private void PlayMeleeSound()
    {
        AudioManager.PlaySound("OrbMelee", transform);
    }

    private void SpawnShockHitVFX(Vector3 HitPosition)
    {
        // Midpoint between the baton and the struck collider; for example, baton at (0,1,0) and
        // collider at (0,1,2) gives (0,1,1).
        Vector3 HitSpawnPosition = (transform.position + HitPosition) * 0.5f;
        Quaternion RandomRotation = Quaternion.Euler(Random.insideUnitSphere * 360.0f);
        Instantiate(ShockHitVFXPrefab, HitSpawnPosition, RandomRotation);
    }

    private bool IsMovingAtThrowingVelocity()
    {
        return StunBaton.GetMaxRecentDeltaRotationPerSecond() > OrbThrowThreshold;
    }

    private bool GameModeAllowsThrowing()
    {
        // Throwing is allowed in these three states; in any other state the release refunds the
        // charge and withdraws the orb.
        return GameStateManager.GetCurrentStateType() == GameStateType.Tension
            || GameStateManager.GetCurrentStateType() == GameStateType.TurretTerror
            || GameStateManager.GetCurrentStateType() == GameStateType.Chase;
    }

    public void OnSecondaryPressed()
    {
    }

    private void CreateAndShowOrb()
    {
        ActiveLightOrb = CreateOrb();
        ActiveLightOrb.Show();
        // Order: orb first, then the collider goes on for melee, then the charge is spent.
        StunBaton.EnableCollider();
        StunBaton.UseCharge();
    }

    private void ThrowActiveOrb()
    {
        StunBaton.DisableCollider();
        ActiveLightOrb.Throw(GetThrowSpeed(), GetThrowVector());
        // Dropping the reference hands the orb over to physics; it destroys itself on impact
        // without calling back, and a new orb can be made at once.
        ActiveLightOrb = null;
    }

    private float GetThrowSpeed()
    {
        float DeltaRotationPerSecond = StunBaton.GetMaxRecentDeltaRotationPerSecond();
        // With the default 0 to 360 band, a rate of 180 sits halfway; if the curve maps that to
        // 0.5, the speed lands halfway between 1 and 15, at 8.
        float SpeedPercentage = OrbSpeedCurve.Evaluate(OrbThrowAngleDeltaRange.InverseLerp(DeltaRotationPerSecond));
        float Speed = OrbThrowSpeedRange.Lerp(SpeedPercentage);
        return Speed;
    }

    private Vector3 GetThrowVector()
    {
        Transform CamTransform = GameController.GetLeadCamera().transform;

        Vector3 CamToSaber = ControlSaber.Instance.transform.up;
        // Flattened onto the horizontal plane; if the controller points straight up, the result is
        // zero and normalizes to zero, leaving half of camera forward.
        CamToSaber.y = 0.0f;

        // The blend is not renormalized. The more the two directions disagree, the shorter the
        // vector, and the slower the throw, since Throw multiplies it by the speed.
        Vector3 ThrowVec = Vector3.Lerp(CamTransform.forward, CamToSaber.normalized, ThrowDirectionBias);

        // Pitched about the horizontal axis across the throw, so a negative angle lifts it whichever
        // way the player faces.
        ThrowVec = Quaternion.AngleAxis(CamToThrowDirectionAngle, Vector3.Cross(Vector3.up, ThrowVec)) * ThrowVec;

        return ThrowVec;
    }

    public void OnOrbWillBeDestroyed(LightOrb Orb)
    {
        // Ignores orbs that are no longer held, such as one already thrown.
        if (ActiveLightOrb == Orb)
        {
            ActiveLightOrb = null;
            StunBaton.DisableCollider();
        }
    }

    private LightOrb CreateOrb()
    {
        LightOrb OrbObj = Instantiate(LightOrbPrefab);
        OrbObj.Initialize(StunBaton);
        return OrbObj;
    }

    public override void OnStunBatonInitialized()
    {
        base.OnStunBatonInitialized();
        // Withdraws any held orb when the baton is initialized; no charge is refunded.
        RemoveActiveOrbIfExists();
    }

    private void RemoveActiveOrbIfExists()
    {
        if (HasActiveLightOrb())
        {
            RemoveActiveOrb();
        }
    }

    private void RemoveActiveOrb()
    {
        HideOrb();
    }

    private void HideOrb()
    {
        if (ActiveLightOrb != null)
        {
            ActiveLightOrb.Hide();
        }
        // Runs even with no orb, so a melee or reset leaves the collider off either way.
        StunBaton.DisableCollider();
    }

    private bool UsableOrbExists()
    {
        return ActiveLightOrb != null && ActiveLightOrb.IsUsable;
    }

    private void Fizzle()
    {
        ParticleSystem FizzleObj = Instantiate(FizzleVFXPrefab);
        // Parenting and then setting local values copies FizzleOrigin's pose; unparenting
        // afterwards keeps that world pose, so the effect stays put while the baton moves.
        FizzleObj.transform.SetParent(FizzleOrigin);
        FizzleObj.transform.localPosition = Vector3.zero;
        FizzleObj.transform.localRotation = Quaternion.identity;
        FizzleObj.transform.localScale = Vector3.one;
        FizzleObj.transform.parent = null;
    }
}
