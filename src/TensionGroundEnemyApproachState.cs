/*
 * Base for approach states. On entry it resets the animator to movement, turns agent rotation on
 * and records the starting zone. On exit it clears the move target and stops its coroutines. When
 * run, EnterDangerZoneRoutine turns the enemy toward the lead camera over half a second, plays a
 * roar and then sets the attack animation parameters. While a routine is stored in
 * ActiveAnimationRoutine, the stuck timer does not advance.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Had to take update out of Approach, because otherwise Physic scripts would override transform.position at the end of the frame.
/// </summary>
public class TensionGroundEnemyApproachState : TensionGroundEnemyBaseState
{
    protected TensionZone PrevZone;
    protected Coroutine ActiveAnimationRoutine = null;
    private Coroutine ActivePointTowardsPlayerRoutine = null;
    protected int AddedPressure = 0;
    protected GameStateTension TensionState;

    public TensionGroundEnemyApproachState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
    {
        // Looked up once, when the state is constructed.
        TensionState = GameObject.FindObjectOfType<GameStateTension>();
    }

    public override void Enter(PhysicsStateParams InParams)
    {
        base.Enter(InParams);

        GetTensionEnemyPhysics().animator.SetTrigger("Movement");
        GetTensionEnemyPhysics().GetNavMeshAgent().updateRotation = true;

        PrevZone = LaneManager.Instance.GetZoneAtPosition(MyPhysics.transform.position);
    }

    public override void Exit()
    {
        base.Exit();

        GetAIInput().ClearMoveTarget();

        // The attack parameters are cleared only when an animation routine was stored, so an
        // interrupted roar does not leave the attack pose set for the next state.
        if (ActiveAnimationRoutine != null)
        {
            GetTensionEnemy().animator.ResetTrigger("StartAttack");
            GetTensionEnemy().animator.SetBool("Attacking", false);
            GetTensionEnemy().animator.SetBool("LookUp", false);
            GetTensionEnemy().StopCoroutine(ActiveAnimationRoutine);
            ActiveAnimationRoutine = null;
        }
        if (ActivePointTowardsPlayerRoutine != null)
        {
            GetTensionEnemy().StopCoroutine(ActivePointTowardsPlayerRoutine);
            ActivePointTowardsPlayerRoutine = null;
        }
    }

    protected override bool ShouldUpdateBelowMinSpeedTimer()
    {
        // Standing still during a roar does not count toward being stuck.
        return ActiveAnimationRoutine == null;
    }

    protected IEnumerator EnterDangerZoneRoutine()
    {
        ActivePointTowardsPlayerRoutine = GetTensionEnemy().StartCoroutine(PointTowardsPlayerRoutine());

        GetTensionEnemy().animator.SetTrigger("DangerRoar");

        // Waits until the animator is heading into the Movement state after the roar before
        // setting the attack parameters.
        yield return new WaitUntil(() => GetTensionEnemy().animator.GetNextAnimatorStateInfo(0).IsName("Movement"));

        GetTensionEnemy().animator.SetTrigger("StartAttack");
        GetTensionEnemy().animator.SetBool("Attacking", true);
        GetTensionEnemy().animator.SetBool("LookUp", true);
    }

    /// <summary>
    /// Smoothly point towards player after danger roar
    /// </summary>
    private IEnumerator PointTowardsPlayerRoutine()
    {
        var diff = GameController.GetLeadCamera().transform.position - GetTensionEnemy().transform.position;
        var dir = diff.normalized;
        // The direction is flattened after normalizing, so the turn is only around the vertical
        // axis.
        dir.y = 0f;

        var initialRot = GetTensionEnemy().transform.rotation;
        var targetRot = Quaternion.LookRotation(dir);

        float t = 0f;
        float dur = 0.5f;
        while (t < dur)
        {
            float tPerc = Mathf.Clamp01(t / dur);
            var smoothedRot = Quaternion.Slerp(initialRot, targetRot, tPerc);
            GetTensionEnemy().transform.rotation = smoothedRot;
            t += Time.deltaTime;
            yield return null;
        }
        // The loop's last frame stops short of t = dur, so the rotation is snapped to the target
        // at the end.
        GetTensionEnemy().transform.rotation = targetRot;
    }
}
