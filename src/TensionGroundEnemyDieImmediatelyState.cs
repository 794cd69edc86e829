/*
 * Death state for an enemy killed on the spot. Entering it reports the defeat, disables the nav
 * agent and plays the death animation. Five seconds later, or on leaving the state sooner, it
 * starts the enemy's fade-out and destroy.
 */
using UnityEngine;

public class TensionGroundEnemyDieImmediatelyState : TensionGroundEnemyBaseState
{
    private float timeToDisappear = 5f;
    private float cullTimer;
    private bool cullStarted;
    private bool destroyStarted;

    public TensionGroundEnemyDieImmediatelyState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput) { }

    public override void Enter(PhysicsStateParams InParams)
    {
        base.Enter(InParams);

        GetTensionEnemy().OnDefeated();

        GetTensionEnemyPhysics().GetNavMeshAgent().enabled = false;
        GetAIInput().ClearMoveTarget();

        cullStarted = true;

        MyPhysics.animator.SetBool("isAlive", false);
        MyPhysics.animator.SetTrigger("Die");
    }

    public override void Tick()
    {
        base.Tick();

        if (!cullStarted)
            return;

        cullTimer += Time.deltaTime;
        // destroyStarted keeps later ticks from requesting the fade again.
        if (cullTimer >= timeToDisappear && !destroyStarted)
        {
            FadeThenDestroy();
        }
    }

    /// <summary>
    /// A dying enemy is not sent off to another lane.
    /// </summary>
    protected override bool ShouldChangeLaneIfInSameLaneForTooLong()
    {
        return false;
    }

    public override void Exit()
    {
        base.Exit();

        if (!destroyStarted)
        {
            FadeThenDestroy();
        }
    }

    private void FadeThenDestroy()
    {
        destroyStarted = true;
        MyPhysics.gameObject.GetComponent<TensionEnemy>().FadeThenDestroy();
    }
}
