/*
 * Death state that sends the enemy running to a randomly chosen die point. Each tick it heads for
 * the point unless a hit reaction is playing. After 1.5 seconds of running it fades out; if it
 * reaches the point first, it is destroyed at once. FixedTick moves it at RunAwaySpeed, cut by
 * TurnMoveSpeedFactor during a turn and set to zero during a hit reaction. Leaving the state
 * starts the fade if none has begun.
 */
using System;
using System.Linq;
using UnityEngine;


public class TensionGroundEnemyGoDieState : TensionGroundEnemyBaseState
{
    private DiePoint TargetDiePoint;
    private float TimeToDisappear = 1.5f;
    private float CullTimer;
    private bool CullStarted;
    private bool DestroyStarted;

    public TensionGroundEnemyGoDieState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput) {}

    public override void Enter(PhysicsStateParams InParams)
    {
        base.Enter(InParams);

        GetTensionEnemy().OnDefeated();

        // Ordering by a random key picks one die point at random.
        TargetDiePoint = LaneManager.Instance.GetDiePoints().OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
        CullStarted = true;
        CheckForWideTurn(TargetDiePoint.transform.position);
    }

    public override void Tick()
    {
        base.Tick();

        Vector3 TargetPos = TargetDiePoint.transform.position;
        if (GetTensionEnemy().IsRunningHitReactAnim())
        {
            GetAIInput().ClearMoveTarget();
        }
        else
        {
            // The distance is horizontal, because the enemy's height is replaced by the target's.
            float distToTarget = Vector3.Distance(MyPhysics.transform.position.SetY(TargetPos.y), TargetPos);
            if (distToTarget > MaxReachedTargetDistance)
            {
                GetAIInput().UpdateMoveTarget(TargetPos); 
                if (CullStarted)
                {
                    // The timer runs only while moving toward the point, not during hit reactions.
                    CullTimer += Time.deltaTime;
                    if (CullTimer >= TimeToDisappear && !DestroyStarted)
                    {
                        FadeThenDestroy();
                    }
                }
            }
            else
            {
                if (!DestroyStarted)
                {
                    GetTensionEnemy().StopGrowlAudio();
                    UnityEngine.Object.Destroy(MyPhysics.gameObject);
                }
            }
        }
    }

    private void FadeThenDestroy()
    {
        DestroyStarted = true;
        MyPhysics.gameObject.GetComponent<TensionEnemy>().FadeThenDestroy();
    }

    public override void FixedTick()
    {
        base.FixedTick();

        float RunSpeed = GetTensionEnemy().RunAwaySpeed;
        if (GetTensionEnemy().IsRunningTurnAnim())
        {
            // With the defaults, 6 × 0.3 gives 1.8 while the Turn animation plays.
            RunSpeed *= GetTensionEnemy().TurnMoveSpeedFactor;
        }

        if (GetTensionEnemy().IsRunningHitReactAnim())
        {
            HandleMovement(0f);
        }
        else
        {
            HandleMovement(RunSpeed);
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

        GetAIInput().ClearMoveTarget();

        if (!DestroyStarted)
        {
            FadeThenDestroy();
        }
    }
}
