using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A dino of the chase: its health, its jeep behaviour, the routines that take it off the vehicle
/// and kill it, and the events designers hang effects on. OnVehicle tells everyone when a chase
/// enemy gets onto or off the vehicle.
/// </summary>
public abstract class ChaseEnemy : Enemy
{
    public delegate void OnVehicleDelegate(ChaseEnemy InEnemy, bool InOnVehicle);
    public static event OnVehicleDelegate OnVehicle;

    [SerializeField] private int StartHealth = 1;

    public UnityEvent DieEvent = new UnityEvent();
    public UnityEvent HitByProjectileEvent = new UnityEvent();

    protected int CurrentHealth;
    protected JeepBehaviour MyJeepBehaviour;

    protected Coroutine ActiveDieRoutine;
    protected Coroutine ActiveDetachFromVehicleRoutine;
    protected Coroutine ActiveRecoverRoutine;

    protected override void Awake()
    {
        base.Awake();
        CurrentHealth = StartHealth;
        MyJeepBehaviour = GetComponent<JeepBehaviour>();
    }

    public override int GetHealth()
    {
        return CurrentHealth;
    }

    public override void SetHealth(int Amount)
    {
        CurrentHealth = Amount;
    }

    public void CallOnVehicle(bool InOnVehicle)
    {
        if (OnVehicle != null)
        {
            OnVehicle(this, InOnVehicle);
        }
    }

    /// <summary>
    /// Runs from the moment the enemy is knocked off the vehicle until it is on the ground again.
    /// </summary>
    protected abstract IEnumerator DetachFromVehicleRoutine();

    /// <summary>
    /// Runs once health is gone; ProjectileDeath tells a shot from a fall.
    /// </summary>
    protected abstract IEnumerator DieRoutine(bool ProjectileDeath);
}
