/*
 * Moves the stun baton into and out of slottable fixtures. Each frame, unless the baton is
 * charging, it updates hover on the current slot or on every registered slottable. DPad up, or
 * secondary in the editor, toggles the state. Slotting takes the first registered slot that is not
 * blocked and is either aimed at or free-slotting; it is refused while an orb is held, and it
 * tweens the baton there along an arc. Unslotting asks the slot's CanUnslot and tweens back to the
 * controller node, and while slotted, primary input is forwarded to the slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Slotter : StunBatonComponent
{
    [SerializeField]
    private float SlotMinViewDot = 0.9f;
    [SerializeField]
    private float AnimateToSlotTime = 0.4f;
    [SerializeField]
    private float AnimateToHandTime = 0.3f;
    [SerializeField]
    private float SlotAnimationArcHeight = 0.3f;

    private Slottable CurrentSlot;
    private Coroutine ActiveSlotTweenRoutine;

    /// <summary>
    /// Set from outside through SetSlottingBlocked; while true, no slot hovers and none can be
    /// slotted.
    /// </summary>
    private bool BlockSlotting = false;

    public bool IsSlotted()
    {
        return CurrentSlot != null;
    }

    void Update()
    {
        if (!StunBaton.IsCharging())
        {
            UpdateSlotHovering();
        }
    }

    private void UpdateSlotHovering()
    {
        if (IsSlotted())
        {
            // While slotted only the current slot is updated, and because it is slotted its
            // outline fades out.
            UpdateHoverForSlot(CurrentSlot);
        }
        else
        {
            UpdateHoverForAllSlots();
        }        
    }

    private void UpdateHoverForAllSlots()
    {
        List<Slottable> Slots = JWGameController.GetBatonSlottables();
        for (int i = 0; i < Slots.Count; i++)
        {
            UpdateHoverForSlot(Slots[i]);
        }
    }

    private void UpdateHoverForSlot(Slottable slot)
    {
        slot.UpdateHover(CanBeSlotted(slot));
    }

    private bool CanBeSlotted(Slottable slot)
    {
        // Blocking overrides everything; AllowFreeSlotting skips the aim test.
        return !GetSlottingBlocked() && (IsAimingAtSlot(slot) || slot.AllowFreeSlotting);
    }

    private bool IsAimingAtSlot(Slottable slot)
    {
        Transform AimTransform = GameController.GetLeadCamera().transform;
        Vector3 SlotToAim = slot.GetHoverLookAt().position - AimTransform.position;
        // The dot of two unit vectors is the cosine of the angle between them; a focus point
        // exactly at the camera normalizes to zero, giving 0, which does not count as aimed.
        float ViewDot = Vector3.Dot(AimTransform.forward, SlotToAim.normalized);
        return ViewDot > SlotMinViewDot;
    }

    public bool GetSlottingBlocked()
    {
        return BlockSlotting;
    }

    public void SetSlottingBlocked(bool value)
    {
        BlockSlotting = value;
    }

    private void StopSlotTweenRoutineIfExists()
    {
        if (ActiveSlotTweenRoutine != null)
        {
            StopCoroutine(ActiveSlotTweenRoutine);
            ActiveSlotTweenRoutine = null;
        }
    }

    private void SlotInto(Slottable slot)
    {
        // CurrentSlot is set before the callbacks run, and the baton collider is switched off
        // while slotted.
        CurrentSlot = slot;
        CurrentSlot.OnSlotted(StunBaton);
        StunBaton.DisableCollider();
        StunBaton.OnSlotted();
        FlyToSlot(CurrentSlot);
    }

    private void Unslot()
    {
        CurrentSlot.OnUnslotted();
        CurrentSlot = null;
        FlyToHand();
        StunBaton.OnUnslotted();
    }

    private Slottable GetFirstSlottableSlot()
    {
        // The first match in registration order wins, even if a later slot is aimed at more
        // directly.
        List<Slottable> Slots = JWGameController.GetBatonSlottables();
        for (int i = 0; i < Slots.Count; i++)
        {
            Slottable Slot = Slots[i];
            if (CanBeSlotted(Slot))
            {
                return Slot;
            }

        }

        return null;
    }

    private void ToggleSlottedIfAble()
    {
        if (IsSlotted())
        {
            UnslotIfAble();
        }
        else
        {
            SlotIfAble();
        }
    }

    private void SlotIfAble()
    {
        // Slotting waits until no orb is held.
        if (StunBaton.HasActiveLightOrb())
        {
            return;
        }

        Slottable Slot = GetFirstSlottableSlot();
        if (Slot != null)
        {
            SlotInto(Slot);
        }
    }

    private void UnslotIfAble()
    {
        if (CurrentSlot.CanUnslot())
        {
            Unslot();
        }
    }

    private void FlyToSlot(Slottable Slot)
    {
        // Cancels any tween in flight; the new tween starts from the baton's current pose, so
        // toggling mid-flight turns around smoothly.
        StopSlotTweenRoutineIfExists();
        ActiveSlotTweenRoutine = StartCoroutine(FlyToSlotRoutine(Slot));
    }

    private void FlyToHand()
    {
        StopSlotTweenRoutineIfExists();
        ActiveSlotTweenRoutine = StartCoroutine(FlyToHandRoutine());
    }

    private IEnumerator FlyToSlotRoutine(Slottable Slot)
    {
        Transform SlotTransform = Slot.GetSlottedBatonHome();

        yield return FlyToTransformRoutine(SlotTransform, AnimateToSlotTime);

        // CurrentSlot is still this slot here, because Unslot clears it and stops this routine in
        // the same call.
        CurrentSlot.OnFinishedSlotTween();
        ActiveSlotTweenRoutine = null;
        PlaySlotSound();
    }

    private IEnumerator FlyToHandRoutine()
    {
        Transform ControllerNode = GameController.GetControllerNode();
        yield return FlyToTransformRoutine(ControllerNode, AnimateToHandTime);
        ActiveSlotTweenRoutine = null;
        PlayUnslotSound();
    }

    private IEnumerator FlyToTransformRoutine(Transform TargetTransform, float AnimateTime)
    {
        // Unparented so it moves freely in world space from where it was.
        transform.SetParent(null);
        Vector3 StartPosition = transform.position;
        Quaternion StartRotation = transform.rotation;
        float ToSlotTimer = 0.0f;
        while (ToSlotTimer < AnimateTime)
        {
            ToSlotTimer += Time.fixedDeltaTime;

            // The target pose is re-read each step, so a moving target is followed. The arc offset
            // is sin(Alpha·π): 0 at both ends and 1 at the midpoint, so with height 0.3 the baton
            // passes 0.3 units above the straight path halfway through.
            float Alpha = Mathf.Clamp01(ToSlotTimer / AnimateTime);
            float ArcOffset = Mathf.Sin(Alpha * Mathf.PI);
            transform.position = Vector3.Lerp(StartPosition, TargetTransform.position, Alpha);
            transform.position += ArcOffset * Vector3.up * SlotAnimationArcHeight;
            transform.rotation = Quaternion.Lerp(StartRotation, TargetTransform.rotation, Alpha);

            yield return new WaitForFixedUpdate();
        }
        // Parented to the target with world pose kept, so it follows the target once the tween
        // ends.
        transform.SetParent(TargetTransform, true);
        transform.ResetLocals(WadeUtils.ResetType.All);
    }

    private void PlaySlotSound()
    {
        AudioManager.PlaySound("PanelSlot", transform);
    }

    private void PlayUnslotSound()
    {
        AudioManager.PlaySound("BatonUnslot", transform);
    }

    public void OnPrimaryPressed()
    {
        if(IsSlotted())
        {
            CurrentSlot.OnPrimaryPressed();
        }
    }

    public void OnPrimaryReleased()
    {
        if (IsSlotted())
        {
            CurrentSlot.OnPrimaryReleased();
        }
    }

    public void OnSecondaryPressed()
    {
        // Secondary toggles slotting only in the editor; DPad up does so everywhere.
        if (Application.isEditor)
        {
            ToggleSlottedIfAble();
        }
    }

    public void OnDPadUpPressed()
    {
        ToggleSlottedIfAble();
    }
}
