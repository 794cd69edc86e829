/*
 * Coordinates a motion-controlled baton. It parents itself under the game controller's node, sends
 * button events to its Slotter, OrbShocker and Charger components, and passes slot, orb and charge
 * queries to them. Each component is fetched and initialized by its property on first use. Each
 * one is then notified through OnStunBatonInitialized whenever the baton initializes, which
 * happens on enable, on scene load and in ShowAndActivate. Every frame it records ToyBLE gyro
 * rotations to estimate how fast the baton is swinging.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StunBaton : CacheBehaviour
{
    /// <summary>
    /// Raised by OnSlotted and OnUnslotted, which check for null first so an empty delegate is
    /// skipped.
    /// </summary>
    public StunBaton.BatonSlottedDelegate BatonSlotted;
    public StunBaton.BatonUnSlottedDelegate BatonUnslotted;
    OrbShocker _OrbShocker;
    Charger _Charger;
    Slotter _Slotter;

    /// <summary>
    /// The first access fetches the component on this object and runs its Initialize. The result is
    /// then cached until Unity reports the component destroyed.
    /// </summary>
    OrbShocker OrbShocker
    {
        get
        {
            if (_OrbShocker == null)
            {
                InitOrbShocker();
            }
            return _OrbShocker;
        }
    }

    Charger Charger
    {
        get
        {
            if (_Charger == null)
            {
                InitCharger();
            }
            return _Charger;
        }
    }

    Slotter Slotter
    {
        get
        {
            if (_Slotter == null)
            {
                InitSlotter();
            }
            return _Slotter;
        }
    }

    [SerializeField]
    Transform RotateForEditorNode;
    /// <summary>
    /// Two sliding windows: the last SmoothedRotationFrames gyro rotations, and the last
    /// RecentDeltasPerSecondCount swing speeds derived from them.
    /// </summary>
    List<Quaternion> RecentRotations = new List<Quaternion>();
    List<float> RecentDeltasPerSecond = new List<float>();
    int RecentDeltasPerSecondCount = 15;
    int SmoothedRotationFrames = 7;

    void OnEnable()
    {
        Initialize();
    }

    public Transform GetOrbAttachPoint()
    {
        return OrbShocker.GetOrbAttachPoint();
    }

    /// <summary>
    /// Runs again on every enable, scene load and ShowAndActivate, so every step here must be safe
    /// to repeat.
    /// </summary>
    void Initialize()
    {
        RotateUprightForEditor();
        DisableCollider();
        SubscribeToInput();
        SetGameControllerAsParent();

        // initialize logic classes that might not have been initiailzed yet
        OrbShocker.OnStunBatonInitialized();
        Charger.OnStunBatonInitialized();
        Slotter.OnStunBatonInitialized();
    }

    void InitSlotter()
    {
        _Slotter = GetComponent<Slotter>();
        _Slotter.Initialize();
    }

    void InitCharger()
    {
        _Charger = GetComponent<Charger>();
        _Charger.Initialize();
    }

    void InitOrbShocker()
    {
        _OrbShocker = GetComponent<OrbShocker>();
        _OrbShocker.Initialize();
    }

    void SetGameControllerAsParent()
    {
        if (Singleton<GameController>.DoesExist())
        {
            // With the local transform reset, the baton sits exactly on the controller node and
            // follows its pose.
            transform.SetParent(GameController.GetControllerNode());
            WadeUtils.ResetLocals(transform);
        }
        else
        {
            Debug.LogError("game controller doesn't exist. can't set as parent.");
        }
    }
    public void DisableCollider()
    {
        this.collider.enabled = false;
    }

    public void EnableCollider()
    {
        this.collider.enabled = true;
    }

    void Update()
    {
        // Rotations are stored before the speed is computed, so the speed includes this frame's
        // gyro reading and the window holds at least one rotation.
        SaveRotationsForSmoothing();
        SaveDeltaRotationPerSecond();
    }
    void SaveDeltaRotationPerSecond()
    {
        float AngleDeltaPerSecond = GetAngleDeltaPerSecond();
        RecentDeltasPerSecond.Add(AngleDeltaPerSecond);

        // With one Add per frame, this removes at most one old entry once the window is full.
        while (RecentDeltasPerSecond.Count > RecentDeltasPerSecondCount)
        {
            RecentDeltasPerSecond.RemoveAt(0);
        }
    }
    void SaveRotationsForSmoothing()
    {
        Quaternion Rot = Singleton<ToyBLE>.Instance.GetGyro();
        RecentRotations.Add(Rot);

        while (RecentRotations.Count > SmoothedRotationFrames)
        {
            RecentRotations.RemoveAt(0);
        }
    }
    public float GetMaxRecentDeltaRotationPerSecond()
    {
        // Starting at zero makes an empty window return 0.
        float MaxDelta = 0;
        for (int Index = 0; Index < RecentDeltasPerSecond.Count; Index++)
        {
            float DeltaPerSecond = RecentDeltasPerSecond[Index];
            if (DeltaPerSecond > MaxDelta)
            {
                MaxDelta = DeltaPerSecond;
            }
        }
        return MaxDelta;
    }
    /// <summary>
    /// Sums the angles between consecutive stored rotations, divides by the number stored, then
    /// scales by frame rate. For example, seven rotations with six gaps summing 14 degrees give 2
    /// degrees, and at deltaTime 0.02 that is 100 degrees per second. A single stored rotation
    /// gives 0.
    /// </summary>
    public float GetAngleDeltaPerSecond()
    {
        float TotalAngle = 0;
        for (int Index = 0; Index < RecentRotations.Count - 1; Index++)
        {
            TotalAngle += Quaternion.Angle(RecentRotations[Index],
                           RecentRotations[Index + 1]);
        }
        TotalAngle /= RecentRotations.Count;
        float DegreesPerSecond = TotalAngle * (1 / Time.deltaTime);
        return DegreesPerSecond;
    }
    void SubscribeToInput()
    {
        // Removing first keeps repeated Initialize calls from adding the same handlers twice,
        // because removing a handler that is not attached does nothing.
        UnsubscribeFromInput();
        InputEvents.PrimaryButtonPressed += OnPrimaryPressed;
        InputEvents.PrimaryButtonReleased += OnPrimaryReleased;
        InputEvents.SecondaryButtonPressed += OnSecondaryPressed;
        InputEvents.DPadUpPressed += OnDPadUpPressed;
        // Each scene load reruns Initialize, which reparents the baton under that scene's
        // controller node.
        SceneManager.sceneLoaded += OnLevelLoaded;
    }

    void UnsubscribeFromInput()
    {
        InputEvents.PrimaryButtonPressed -= OnPrimaryPressed;
        InputEvents.PrimaryButtonReleased -= OnPrimaryReleased;
        InputEvents.SecondaryButtonPressed -= OnSecondaryPressed;
        InputEvents.DPadUpPressed -= OnDPadUpPressed;
        SceneManager.sceneLoaded -= OnLevelLoaded;
    }

    void OnLevelLoaded(Scene scene, LoadSceneMode mode)
    {
        Initialize();
    }

    /// <summary>
    /// Each press reaches Slotter, then OrbShocker, then Charger.
    /// </summary>
    void OnPrimaryPressed()
    {
        Slotter.OnPrimaryPressed();
        OrbShocker.OnPrimaryPressed();
        Charger.OnPrimaryPressed();
    }
    void OnPrimaryReleased()
    {
        Slotter.OnPrimaryReleased();
        OrbShocker.OnPrimaryReleased();
        Charger.OnPrimaryReleased();
    }
    void OnSecondaryPressed()
    {
        Slotter.OnSecondaryPressed();
        OrbShocker.OnSecondaryPressed();
        Charger.OnSecondaryPressed();
    }
    void OnDPadUpPressed()
    {
        Slotter.OnDPadUpPressed();
    }
    void OnDestroy()
    {
        // These are static events, so leaving the handlers attached would keep calling into a
        // destroyed baton.
        UnsubscribeFromInput();
    }
    void RotateUprightForEditor()
    {
        // Left unrotated in the editor, and turned 180 degrees about Y elsewhere.
        if (Application.isEditor)
        {
            RotateForEditorNode.localEulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            RotateForEditorNode.localEulerAngles = new Vector3(0, 180, 0);
        }
    }
    public delegate void BatonSlottedDelegate();
    public delegate void BatonUnSlottedDelegate();

    public void HideAndDeactivate()
    {
        // Also drops sceneLoaded, so a hidden baton is not reinitialized by scene loads until
        // ShowAndActivate.
        UnsubscribeFromInput();
        this.gameObject.SetActive(false);
    }

    public void ShowAndActivate()
    {
        // Initialize again once the state is known (it also subscribes), as a scene load runs it
        // before the new level's state has entered, and the charge depends on that state.
        this.gameObject.SetActive(true);
        Initialize();
    }

    public void OnSlotted()
    {
        if (BatonSlotted != null)
        {
            BatonSlotted();
        }
    }

    public void OnUnslotted()
    {
        if (BatonUnslotted != null)
        {
            BatonUnslotted();
        }
    }

    public bool IsSlotted()
    {
        return Slotter.IsSlotted();
    }

    public void SetSlottingBlocked(bool value)
    {
        Slotter.SetSlottingBlocked(value);
    }

    public bool IsBroken()
    {
        return OrbShocker.IsBroken();
    }

    public bool HasActiveLightOrb()
    {
        return OrbShocker.HasActiveLightOrb();
    }

    public void OnOrbWillBeDestroyed(LightOrb Orb)
    {
        OrbShocker.OnOrbWillBeDestroyed(Orb);
    }

    /// <summary>
    /// Charge queries and changes go to the Charger, which is created on first use like the other
    /// components.
    /// </summary>
    public bool HasCharge()
    {
        return Charger.HasCharge();
    }

    public void FullyCharge()
    {
        Charger.FullyCharge();
    }

    public void AddCharge()
    {
        Charger.AddCharge();
    }

    public void UseCharge()
    {
        Charger.UseCharge();
    }
    public bool IsCharging()
    {
        return Charger.IsCharging();
    }
    public float GetChargePercent()
    {
        return Charger.GetChargePercent();
    }
    public int GetChargeCount()
    {
        return Charger.GetChargeCount();
    }
}
