/*
 * An abstract base for an entity's physics states. It holds the entity's physics and input objects
 * and offers empty virtual hooks for frame, fixed-step, collision and trigger events. Enter
 * subscribes OnFail and OnSucceed to the game state that is current at that moment, and Exit
 * unsubscribes from the one that is current then. A matching pair therefore assumes the game state
 * has not changed in between. An implicit bool conversion allows null tests in conditions.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class PhysicsStateBase
{
    protected EntityPhysics MyPhysics;
    protected ActorInput MyInput;

    public PhysicsStateBase(EntityPhysics InEntityPhysics, ActorInput InInput)
    {
        MyPhysics = InEntityPhysics;
        MyInput = InInput;
    }

    public virtual void Enter(PhysicsStateParams InParams)
    {
        SubscribeToGameStateCallbacks();
    }

    public virtual void Tick() { }
    public virtual void FixedTick() { }

    public virtual void CollisionEnter(Collision InCollision) { }

    public virtual void CollisionStay(Collision InCollision) { }

    public virtual void CollisionExit(Collision InCollision) { }

    public virtual void TriggerEnter(Collider InCollider) { }

    public virtual void TriggerStay(Collider InCollider) { }

    public virtual void TriggerExit(Collider InCollider) { }


    public virtual void Exit()
    {
        UnsubscribeFromGameStateCallbacks();
    }

    private void SubscribeToGameStateCallbacks()
    {
        GameStateBase CurrentState = GameStateManager.GetCurrentState();
        CurrentState.SignalFailState += OnFail;
        CurrentState.SignalSucceedState += OnSucceed;
    }

    /// <summary>
    /// Lets the owner detach the callbacks before the entity is destroyed, without calling Exit.
    /// </summary>
    public void OnEnemyWillBeDestroyed()
    {
        UnsubscribeFromGameStateCallbacks();
    }

    protected void UnsubscribeFromGameStateCallbacks()
    {
        GameStateBase CurrentState = GameStateManager.GetCurrentState();
        // With no current game state, nothing is unsubscribed.
        if (CurrentState != null)
        {
            CurrentState.SignalFailState -= OnFail;
            CurrentState.SignalSucceedState -= OnSucceed;
        }
    }

    protected virtual void OnFail() { }
    protected virtual void OnSucceed() { }

    public static implicit operator bool(PhysicsStateBase InState)
    {
        // No equality operator is defined on this type, so this is a plain reference test.
        return InState != null;
    }
}
