/*
 * Tracks a stun baton's whole-number charge count, refills it while the secondary button is tapped
 * repeatedly, and mirrors the count onto the baton material and a flashing button highlight. Each
 * secondary press zeroes a press timer that Update keeps advancing. The press then starts
 * ChargeRoutine if CanCharge allows it. The routine adds one charge per interval only while
 * presses keep arriving within MaxTimeBetweenChargePresses. Every change to the count goes through
 * ChangeChargeAmount, which clamps it and calls OnChargeChange to update the material and start or
 * stop the flashing. Initialize sets the pip colour, the starting count and the hidden highlight.
 */
using System;
using System.Collections;
using UnityEngine;

public class Charger : StunBatonComponent
{
    //Material Colors
    [SerializeField]
    private Material BatonMaterial;

    //AButtonHighlight
    [SerializeField]
    private GameObject AButtonHighlight;

    //Charge Variables
    private int ChargeCount;
    /// <summary>
    /// Grows each frame inside ChargeRoutine and returns to 0 whenever a charge is added.
    /// </summary>
    private float TimeSinceLastAddedCharge;    
    /// <summary>
    /// Seconds since the last secondary press. Update grows it and OnChargePress zeroes it.
    /// </summary>
    private float TimeSinceLastChargePress;

    //Charging Co-Routines
    private Coroutine ActiveChargeRoutine;
    /// <summary>
    /// Non-null exactly while FlashAButtonRoutine runs, which is how IsAButtonFlashing tests for
    /// flashing.
    /// </summary>
    private Coroutine ActiveFlashAButtonRoutine;

    //Charge VO
    private int ChargesAddedInRoutine;

    //Charge amount settings
    [SerializeField]
    private int MaxChargeCount = 4;
    [SerializeField]
    private float TimeBetweenAddingCharges = 1.0f;
    [SerializeField]
    private Color ChargedPipColor = Color.green;

    [SerializeField]
    private float AButtonFlashOnDuration = 0.3f;
    [SerializeField]
    private float AButtonFlashOffDuration = 0.2f;

    [SerializeField]
    [Tooltip("If the player waits longer than this between presses of the charge button, charging stops")]
    [Range(0.2f, 2.0f)]
    private float MaxTimeBetweenChargePresses = 1.0f;

    [Tooltip("How long player needs to repeatedly mash charge button until charging starts")]
    [SerializeField]
    private float InitialWait = 0.5f;

    [Tooltip("How many consecutive added charges it takes to trigger tired recharge VO")]
    [SerializeField]
    private int ChargesAddedVOLimit = 2;

    //Button flashing
    private void ShowAButtonHighlight()
    {
        AButtonHighlight.gameObject.SetActive(true);
    }
    private void HideAButtonHighlight()
    {
        AButtonHighlight.gameObject.SetActive(false);
    }

    //Charging Co-Routine Hookups
    public bool IsCharging()
    {
        // ChargeRoutine clears this field itself when it ends, and StopCharging clears it when
        // cutting the routine short, so a non-null value means a run is in progress.
        return ActiveChargeRoutine != null;
    }

    bool IsAButtonFlashing()
    {
        return ActiveFlashAButtonRoutine != null;
    }

    void StartAButtonFlash()
    {
        ActiveFlashAButtonRoutine = StartCoroutine(FlashAButtonRoutine());
    }

    void StopAButtonFlash()
    {
        // The highlight is hidden after stopping because the routine may be stopped during its on
        // phase, which would leave the highlight showing.
        StopCoroutine(ActiveFlashAButtonRoutine);
        ActiveFlashAButtonRoutine = null;
        HideAButtonHighlight();
    }

    /// <summary>
    /// Loops until StopAButtonFlash stops it. With the defaults, one on/off cycle lasts 0.3 + 0.2 =
    /// 0.5 seconds.
    /// </summary>
    IEnumerator FlashAButtonRoutine()
    {
        while (true)
        {
            ShowAButtonHighlight();
            yield return new WaitForSeconds(AButtonFlashOnDuration);
            HideAButtonHighlight();
            yield return new WaitForSeconds(AButtonFlashOffDuration);
        }
    }

    //Charging Co-Routine
    IEnumerator ChargeRoutine()
    {
        // Presses must keep coming through this wait. If the last press is older than
        // MaxTimeBetweenChargePresses when the wait ends, the loop below never runs.
        yield return new WaitForSeconds(InitialWait);
        // Seeding the timer with the full interval adds the first charge on the first loop frame,
        // right after the wait.
        TimeSinceLastAddedCharge = TimeBetweenAddingCharges;
        ChargesAddedInRoutine = 0;
        // With the defaults, tapping from empty adds charges at about 0.5, 1.5, 2.5 and 3.5
        // seconds, and the fourth charge reaches MaxChargeCount and ends the loop.
        while (IsChargePressing() && !IsFullyCharged())
        {
            TimeSinceLastAddedCharge += Time.deltaTime;

            if (TimeSinceLastAddedCharge >= TimeBetweenAddingCharges)
            {
                PlayChargeSound();
                AddCharge();
                ChargesAddedInRoutine++;
                TimeSinceLastAddedCharge = 0;
            }

            yield return null;
        }

        // Plays the recharge line only if this run added at least ChargesAddedVOLimit charges,
        // which is 2 by default. A run stopped by StopCharging never reaches this point.
        if (ChargesAddedInRoutine >= ChargesAddedVOLimit)
        {
            Singleton<PlayerStateVO>.Instance.PlayRapidRechargeVO();
        }

        // Clearing the field here lets IsCharging report false, so CanCharge permits a new run.
        ActiveChargeRoutine = null;
    }

    void StartChargingIfAble()
    {
        // CanCharge includes !IsCharging, so at most one ChargeRoutine runs at a time.
        if (!CanCharge())
        {
            return;
        }

        if (IsChargePressing())
        {
            StartCharging();
        }
    }

    void StopCharging()
    {
        if (ActiveChargeRoutine != null)
        {
            // StopCoroutine skips the routine's own clean-up, so the field is cleared here.
            StopCoroutine(ActiveChargeRoutine);
            ActiveChargeRoutine = null;
        }
    }

    void StartCharging()
    {
        ActiveChargeRoutine = StartCoroutine(ChargeRoutine());
    }

    //Public Override Functions
    public override void Initialize()
    {
        base.Initialize();
        InitChargeColor();
        InitChargeCount();
        HideAButtonHighlight();
    }

    void InitChargeCount()
    {
        ChargeCount = GetInitialChargeCount();
        OnChargeChange();
    }

    int GetInitialChargeCount()
    {
        // The Stillness game state starts the baton empty. Every other state starts it full.
        if (GameStateManager.GetCurrentStateType() == GameStateType.Stillness)
        {
            return 0;
        }

        return MaxChargeCount;
    }

    void InitChargeColor()
    {
        BatonMaterial.SetColor("_ButtonColor", ChargedPipColor);
    }

    //Charging
    public bool IsFullyCharged()
    {
        return ChargeCount >= MaxChargeCount;
    }

    public bool HasCharge()
    {
        return ChargeCount > 0;
    }

    public int GetChargeCount()
    {
        return ChargeCount;
    }

    public void FullyCharge()
    {
        // For example, with a maximum of 4 and 1 charge left, 3 charges are added.
        int amountToAdd = MaxChargeCount - ChargeCount;
        if (amountToAdd > 0)
        {
            ChangeChargeAmount(amountToAdd);
        }
    }

    void Update()
    {
        TimeSinceLastChargePress += Time.deltaTime;
    }

    public void AddCharge()
    {
        ChangeChargeAmount(1);
    }

    public void UseCharge()
    {
        ChangeChargeAmount(-1);
    }

    bool IsChargePressing()
    {
        // With the default 1.0, a press 0.8 seconds ago still counts as pressing.
        return TimeSinceLastChargePress < MaxTimeBetweenChargePresses;
    }

    bool CanCharge()
    {
        // Charging is blocked if any of these holds: the baton is broken, slotted or has an active
        // light orb, a run is already going, or the count is full.
        return !StunBaton.IsBroken() &&
            !StunBaton.IsSlotted() &&
            !StunBaton.HasActiveLightOrb() &&
            !IsCharging() &&
            !IsFullyCharged();
    }

    void ChangeChargeAmount(int ChangeAmount)
    {
        int PreviousCharge = ChargeCount;
        ChargeCount += ChangeAmount;
        // Keeps the count in 0..MaxChargeCount. For example, UseCharge at 0 leaves the count at 0.
        ChargeCount = Mathf.Clamp(ChargeCount, 0, MaxChargeCount);

        // Refreshes only on a real change, so clamped no-op calls leave the visuals and flashing
        // as they are.
        bool DidChargeCountChange = PreviousCharge != ChargeCount;
        if (DidChargeCountChange)
        {
            OnChargeChange();
        }
    }

    public float GetChargePercent()
    {
        // The float cast avoids integer division. For example, 3 of 4 charges gives 0.75 rather
        // than 0.
        return (float)ChargeCount / MaxChargeCount;
    }

    void OnChargeChange()
    {
        RefreshChargePips();
        RefreshAButtonFlashing();
    }

    void RefreshAButtonFlashing()
    {
        // The highlight flashes only while the baton is empty, prompting a recharge.
        if (HasCharge())
        {
            if (IsAButtonFlashing())
                StopAButtonFlash();
        }
        else
        {
            if (!IsAButtonFlashing())
                StartAButtonFlash();
        }
    }

    void RefreshChargePips()
    {
        // The material's "_Button" value receives the charge fraction, from 0 at empty to 1 at
        // full.
        BatonMaterial.SetFloat("_Button", GetChargePercent());
    }

    void PlayChargeSound()
    {
        AudioManager.PlaySound("OrbCharge",this.transform);
    }

    public void OnPrimaryPressed()
    {
        // A primary press cancels any charging run in progress, so the VO check at the routine's
        // end does not run.
        StopCharging();
    }

    public void OnPrimaryReleased()
    {

    }

    public void OnSecondaryPressed()
    {
        OnChargePress();
    }

    void OnChargePress()
    {
        // The timer is zeroed before the check so that IsChargePressing is true for this press.
        TimeSinceLastChargePress = 0.0f;
        StartChargingIfAble();
    }
}
