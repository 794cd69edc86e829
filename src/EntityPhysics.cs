using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hosts an entity's physics states. Subclasses register one state per PhysicsStateType and pick
/// the first with ChangeState; the current state is ticked from Update and FixedUpdate and hears
/// the collision and trigger messages.
/// </summary>
public abstract class EntityPhysics : ActorPhysics
{
    [SerializeField]
    private EntitySettings EntityPhysicsSettings = new EntitySettings();

    private Dictionary<PhysicsStateType, PhysicsStateBase> States = new Dictionary<PhysicsStateType, PhysicsStateBase>();
    private ActorInput MyInput;

    protected PhysicsStateType CurrentStateType { get; private set; }
    protected PhysicsStateBase CurrentState { get; private set; }

    public virtual EntitySettings GetEntitySettings()
    {
        return EntityPhysicsSettings;
    }

    public ActorInput GetInput()
    {
        if (!MyInput)
        {
            MyInput = GetComponent<ActorInput>();
        }
        return MyInput;
    }

    /// <summary>
    /// Moves the entity by its input. The base does nothing; each kind of entity moves its own way.
    /// </summary>
    public virtual void HandleMovement(Vector2 input, float? speed = null, float overrideTurnSpeed = -1)
    {
    }

    public void RegisterState(PhysicsStateType InType, PhysicsStateBase InState)
    {
        States[InType] = InState;
    }

    /// <summary>
    /// Exits the current state, then enters the one registered under InType with InParams.
    /// </summary>
    public void ChangeState(PhysicsStateType InType, PhysicsStateParams InParams = null)
    {
        if (CurrentState != null)
        {
            CurrentState.Exit();
        }

        CurrentStateType = InType;
        CurrentState = States[InType];
        CurrentState.Enter(InParams);
    }

    public PhysicsStateType GetCurrentStateType()
    {
        return CurrentStateType;
    }

    public bool IsInState(PhysicsStateType InType)
    {
        return CurrentStateType == InType;
    }

    public T GetState<T>(PhysicsStateType InType) where T : PhysicsStateBase
    {
        PhysicsStateBase State;
        States.TryGetValue(InType, out State);
        return State as T;
    }

    protected virtual void Update()
    {
        if (CurrentState != null)
        {
            CurrentState.Tick();
        }
    }

    protected virtual void FixedUpdate()
    {
        if (CurrentState != null)
        {
            CurrentState.FixedTick();
        }
    }

    /// <summary>
    /// The state is dropped without Exit: its game state subscriptions go, nothing else runs.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (CurrentState != null)
        {
            CurrentState.OnEnemyWillBeDestroyed();
        }
    }

    protected virtual void OnDrawGizmos()
    {
    }
}
