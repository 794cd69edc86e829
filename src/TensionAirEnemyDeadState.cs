/*
 * Sends a defeated flying enemy away and then removes it. Enter detaches it from game state
 * callbacks and takes a random loop from the spline group. It picks that loop's core point closest
 * to the enemy's forward direction and sets a target 1000 units from the lead camera toward that
 * point. Each Tick flies toward the target at 5 units per second. Three seconds after entering, it
 * asks the TensionEnemy to fade and destroy itself.
 */
using UnityEngine;

public class TensionAirEnemyDeadState : TensionAirEnemyBaseState {

    private SplinePointContainer TargetPointContainer;
    private Vector3 TargetPoint;

    private Vector3 CurVelocity;

    private float FlyAwaySpeed = 5.0f;

    private float CullTimer;
    private bool CullStarted;
    private float TimeToDisappear = 3.0f;

    private bool DestroyStarted;

    public TensionAirEnemyDeadState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput) { }

    public override void Enter(PhysicsStateParams InParams)
    {
        //perform helpful pre initialization
        base.Enter(InParams);

        //detach from the state manager so as to not interrupt phaseless state
        UnsubscribeFromGameStateCallbacks();
        CullStarted = true;

        //query the closest spline or anything, we only care about physics here - choose spline start position to fly towards
        FlightSplineLoop SplineLoop = GetSplineGroup().GetAnyLoop();
        Vector3 TargetDir = GetTensionEnemy().transform.forward;
        TargetPointContainer = SplineLoop.GetCorePointContainerClosestToDirection(TargetDir);

        //then pick a long distance away to go towards
        InitializeTarget();
    }
    
    public override void Tick()
    {
        base.Tick();

        FlyTowardsTarget();

        if (CullStarted)
        {
            CullTimer += Time.deltaTime;

            // DestroyStarted keeps the fade from being requested again on later ticks.
            if(CullTimer >= TimeToDisappear && !DestroyStarted)
            {
                FadeThenDestroy();
            }
        }
    }

    private void FadeThenDestroy()
    {
        DestroyStarted = true;

        MyPhysics.gameObject.GetComponent<TensionEnemy>().FadeThenDestroy();
    }

    private void InitializeTarget()
    {
        Vector3 StartPoint = TargetPointContainer.GetWorldPoint();
        
        //pick the location
        Vector3 Start = GameController.GetLeadCamera().transform.position;

        //far away
        Vector3 Delta = StartPoint - GameController.GetLeadCamera().transform.position;
        Vector3 DeltaDir = Delta.normalized;
        // The target depends only on the camera and the chosen point, not on where the enemy
        // currently is.
        TargetPoint = Start + DeltaDir * 1000.0f;
    }

    private void FlyTowardsTarget()
    {
        Vector3 Delta = TargetPoint - GetTensionEnemy().transform.position;
        Vector3 DeltaDir = Delta.normalized;
        // Speed is constant regardless of distance. Position moves straight along the target
        // direction while the heading turns only a deltaTime fraction of the way each tick.
        CurVelocity = FlyAwaySpeed * DeltaDir;
        Vector3 DeltaPos = CurVelocity * Time.deltaTime;
        Quaternion DeltaRot = Quaternion.LookRotation(DeltaDir);

        Quaternion LerpedRot = Quaternion.Slerp(GetTensionEnemy().transform.rotation, DeltaRot, Time.deltaTime);
        GetTensionEnemy().transform.rotation = LerpedRot;
        GetTensionEnemy().transform.position += DeltaPos;
    }
}
