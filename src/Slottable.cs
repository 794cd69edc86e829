/*
 * Base for fixtures the baton can be slotted into. Instances add themselves in Start to the game
 * controller's slottable list that Slotter scans, and remove themselves in OnDestroy. Slotter
 * calls UpdateHover each frame, which fades an outline in or out. OnSlotted and OnUnslotted set
 * and clear SlottedBaton, which decides whether the per-frame slotted hook runs and whether
 * hovering is possible. Subclasses override the virtual hooks for charge, tween completion and
 * forwarded primary input.
 */
using System.Collections;
using UnityEngine;

public abstract class Slottable : CacheBehaviour
{
    protected StunBaton SlottedBaton;
    [SerializeField]
    private Transform SlottedBatonHome;
    [SerializeField]
    private Transform HoverFocusPoint;
    public bool AllowFreeSlotting = false;
    [SerializeField]
    protected Material HUDMaterial;

    //Visuals
    private bool IsHovered;
    [SerializeField]
    private Renderer HoverOutlineRend;
    private Material HoverOutlineMat;
    [SerializeField]
    private float SetHoverTime = 0.5f;
    private Coroutine ActiveSetHoverRoutine;

    /// <summary>
    /// Falls back to this object's transform and keeps it, so later calls skip the check.
    /// </summary>
    public Transform GetSlottedBatonHome()
    {
        if (!SlottedBatonHome)
        {
            SlottedBatonHome = transform;
        }
        return SlottedBatonHome;
    }

    /// <summary>
    /// Point the aim test looks at; defaults to the baton home.
    /// </summary>
    public Transform GetHoverLookAt()
    {
        if(HoverFocusPoint == null)
        {
            return GetSlottedBatonHome();
        }

        return HoverFocusPoint;
    }

    protected virtual void Start()
    {
        if (HoverOutlineRend != null)
        {
            // Renderer.material gives this renderer its own material instance, so alpha changes do
            // not touch other users of the shared material; alpha starts at 0.
            HoverOutlineMat = HoverOutlineRend.material;
            HoverOutlineMat.color = HoverOutlineMat.color.SetA(0.0f);
        }

        StartCoroutine(SetHoverRoutine(false));

        if (Singleton<GameController>.DoesExist())
        {
            JWGameController.GetBatonSlottables().Add(this);
        }
    }

    public virtual bool CanUnslot()
    {
        return true;
    }

    public void UpdateHover(bool BatonCanBeSlotted, bool OverrideExistingRoutine = false)
    {
        // Hovered is false whenever a baton is slotted here, whatever Slotter reports.
        bool Hovered = BatonCanBeSlotted && CanHover();

        // Restarts the fade only when the state flips, so per-frame calls do not keep restarting
        // it; OverrideExistingRoutine forces a restart.
        if(IsHovered != Hovered || OverrideExistingRoutine)
        {
            IsHovered = Hovered;
            OnHoverChange();
        }
    }

    private bool CanHover()
    {
        return !BatonIsSlotted();
    }

    private void OnHoverChange()
    {
        if(ActiveSetHoverRoutine != null)
        {
            StopCoroutine(ActiveSetHoverRoutine);
        }

        ActiveSetHoverRoutine = StartCoroutine(SetHoverRoutine(IsHovered));
    }

    IEnumerator SetHoverRoutine(bool IsHovered)
    {
        if (!HoverOutlineMat)
        {
            yield break;
        }

        float SetHoverTimer = 0.0f;
        while (SetHoverTimer < SetHoverTime)
        {
            SetHoverTimer += Time.deltaTime;

            // Fraction of the fade elapsed; with SetHoverTime 0.5, alpha is 0.5 after 0.25 s in
            // either direction. The fade starts from 0 or 1, not from the current alpha.
            float CurrentAlpha = (SetHoverTimer / SetHoverTime );
            if (!IsHovered)
            {
                CurrentAlpha = 1.0f - CurrentAlpha;
            }

            HoverOutlineMat.color = HoverOutlineMat.color.SetA(CurrentAlpha);
            yield return null;
        }

        ActiveSetHoverRoutine = null;
    }

    public virtual void OnChargeChanged()
    {

    }

    public virtual void OnSlotted(StunBaton InStunBaton)
    {
        SlottedBaton = InStunBaton;
    }

    void Update()
    {
        // Subclass per-frame work runs only while a baton is slotted.
        if (BatonIsSlotted())
        {
            OnBatonIsSlottedUpdate();
        }
    }

    public bool BatonIsSlotted()
    {
        return SlottedBaton != null;
    }

    protected virtual void OnBatonIsSlottedUpdate()
    {

    }

    public virtual void OnFinishedSlotTween()
    {

    }

    public virtual void OnUnslotted()
    {
        SlottedBaton = null;
    }

    public virtual void OnPrimaryPressed()
    {

    }

    public virtual void OnPrimaryReleased()
    {

    }

    protected virtual void OnDestroy()
    {
        if (Singleton<GameController>.DoesExist())
        {
            JWGameController.GetBatonSlottables().Remove(this);
        }
    }
}
