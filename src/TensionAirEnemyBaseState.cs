/*
 * Base physics state for a flying enemy that follows a Bezier spline. Each Tick advances an alpha
 * along the current spline and eases the enemy's position and rotation toward that point. It then
 * feeds pitch, turning and wing-flap values to the animator. Derived states choose the spline with
 * SetSpline and can read CurAlpha and PrevAlpha. With no spline set, only the animation values
 * update.
 */
using System.Collections.Generic;
using UnityEngine;

public class TensionAirEnemyBaseState : PhysicsStateBase 
{
    protected float CurAlpha;
    protected float PrevAlpha;

    protected BezierSpline Spline;

    private Vector3 SmoothPositionVelocity;
    
    private float FlightSpeed = 8.0f;
    private float SmoothTime = 0.1f;
    private float AlphaSpeed;

    private float FlapTimer;
    private float FlapInterval = 1.5f;
    private float FlapDuration = 1f;

    #region lifecycle

    public TensionAirEnemyBaseState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput) { }

    //get exposed entity physics
    protected TensionAirEnemyPhysics GetTensionEnemyPhysics()
    {
        return (TensionAirEnemyPhysics)MyPhysics;
    }

    //get exposed ai input
    protected AirActorAIInput GetAIInput()
    {
        return (AirActorAIInput)MyInput;
    }

    //get the owning enemy's spline group
    protected FlightSplineGroup GetSplineGroup()
    {
        return GetTensionEnemyPhysics().GetSplineGroup();
    }

    //get the entity that owns this state
    protected TensionAirEnemy GetTensionEnemy()
    {
        return GetTensionEnemyPhysics().GetTensionEnemy();
    }

    //get the next state
    protected void ChangeState(PhysicsStateType StateType, PhysicsStateParams InParams = null)
    {
        GetTensionEnemyPhysics().ChangeState(StateType, InParams);
    }

    #endregion

    #region occupied spline

    protected void SetSpline(BezierSpline InSpline, float StartAlpha = 0)
    {
        Spline = InSpline;
        CurAlpha = StartAlpha;
        // AlphaSpeed is fixed when the spline is set, as the spline's alpha rate times a
        // FlightSpeed of 8.
        AlphaSpeed = Spline.GetAlphaSpeed() * FlightSpeed;
    }

    protected void RemoveSpline()
    {
        Spline = null;
    }

    protected override void OnFail()
    {
        base.OnFail();

        // In endless mode a failure sends the enemy to the dead state, unless it is already there.
        if(GameStateManager.GetCurrentState().IsEndless() && GetTensionEnemyPhysics().GetCurrentStateType() != PhysicsStateType.TensionAirDead)
        {
            GetTensionEnemyPhysics().ChangeState(PhysicsStateType.TensionAirDead, null);
        }
    }

    protected bool IsOnSpline()
    {
        return Spline != null;
    }

    #endregion

    #region tick

    public override void Tick()
    {
        base.Tick();

        if (IsOnSpline())
        {
            MoveAlongSpline();
        }

        UpdateAnimationValues();
    }

    public void MoveAlongSpline()
    {
        //steady the flight speed
        UpdateSplineAlpha();

        //move along the position
        UpdatePositionOnSpline();

        //look along the position
        UpdateDirectionOnSpline();
    }

    private void UpdateSplineAlpha()
    {
        float Delta = Time.deltaTime * AlphaSpeed;

        // Saved before advancing, so the previous tick's alpha stays available.
        PrevAlpha = CurAlpha;

        if (Spline.Loop)
        {
            //Loop Controls - repeat with 0-1
            CurAlpha = Mathf.Repeat(CurAlpha + Delta, 1.0f);
        }
        else
        {
            // An open spline stops at 1 and stays there.
            CurAlpha = Mathf.Clamp01(CurAlpha + Delta);
        }
    }

    private void UpdatePositionOnSpline()
    {
        //get the position on the spline surface
        Vector3 SplinePosition = Spline.GetWorldPointFromAlpha(CurAlpha);
        
        //get the smoothed position
        Vector3 NewPosition = Vector3.SmoothDamp(GetTensionEnemy().transform.position, SplinePosition, ref SmoothPositionVelocity, SmoothTime);

        GetTensionEnemy().transform.position = NewPosition;
    }

    private void UpdateDirectionOnSpline()
    {
        Quaternion DirRot = Quaternion.LookRotation(Spline.GetDirection(CurAlpha));
        // Slerp by a fixed 0.1 turns a tenth of the remaining angle each tick.
        Quaternion NewRot = Quaternion.Slerp(GetTensionEnemy().transform.rotation, DirRot, SmoothTime);

        GetTensionEnemy().transform.rotation = NewRot;
    }

    #endregion

    #region animation

    private void UpdateAnimationValues()
    {
        UpdateAnimationHorizontalDirection();
        UpdateAnimationFlapping();
        UpdateAnimationVerticalDirection();
    }

    private void UpdateAnimationVerticalDirection()
    {
        float VerticalDirection = GetVerticalDirection();
        // A damp time of 1 with a step of deltaTime * 10 eases the animator value instead of
        // setting it at once.
        GetTensionEnemy().animator.SetFloat("VerticalDirection", VerticalDirection, 1f, Time.deltaTime * 10);
    }

    private void UpdateAnimationFlapping()
    {
        bool IsFlapping = false;
        
        FlapTimer += Time.deltaTime;

        // The timer runs 1.5 s without flapping, then flaps for 1 s, then resets, giving a cycle
        // of about 2.5 s.
        if (FlapTimer > FlapInterval)
        {
            float Delta = FlapTimer - FlapInterval;

            if (Delta > FlapDuration)
            {
                FlapTimer = 0.0f;
            }
            else
            {
                IsFlapping = true;
            }
        }
        
        // Maps pitch from -90..90 to 0..1, so a value above 0.7 means climbing more than 36
        // degrees, which forces full flapping.
        float ClimbAmount = GetVerticalDirection() / 90.0f / 2.0f + 0.5f;

        float NormalFlapWeight = 0.0f;

        if (IsFlapping || ClimbAmount > 0.7f)
        {
            NormalFlapWeight = 1.0f;
        }

        GetTensionEnemy().animator.SetFloat("FlapAmount", NormalFlapWeight, 1f, Time.deltaTime * 10);
    }

    private float GetVerticalDirection()
    {
        float Angle = GetTensionEnemy().transform.eulerAngles.x;
        // eulerAngles.x lies in 0..360, so values above 180 are made negative: 350 becomes -10.
        // Negating then reports a nose-up pitch as positive, here 10.
        if (Angle > 180.0f)
        {
            Angle -= 360.0f;
        }

        float VerticalDirection = -Mathf.Clamp(Angle, -90.0f, 90.0f);
        return VerticalDirection;
    }

    private List<float> RecentHorizontalDirections = new List<float>();

    private float GetHorizontalDirectionChange()
    {
        // Dot of the physics' previous direction with the enemy's left side; it is positive when
        // that direction points to the left of the current facing.
        float CurDot = Vector3.Dot(GetTensionEnemyPhysics().GetPrevDir(), -GetTensionEnemy().transform.right);

        RecentHorizontalDirections.Add(CurDot);
        if (RecentHorizontalDirections.Count > 30)
        {
            RecentHorizontalDirections.RemoveAt(0);
        }

        float TotalDots = 0.0f;
        for (int i = 0; i < RecentHorizontalDirections.Count; i++)
        {
            TotalDots += RecentHorizontalDirections[i];
        }
        // The last 30 samples are averaged and scaled by 30, so a steady dot of 0.1 gives 3.
        CurDot = TotalDots / RecentHorizontalDirections.Count * 30.0f;

        return CurDot;
    }

    private void UpdateAnimationHorizontalDirection()
    {
        float HorizontalDirectionChange = GetHorizontalDirectionChange();
        GetTensionEnemy().animator.SetFloat("HorizontalDirection", HorizontalDirectionChange);
    }

    #endregion

    protected virtual void HandleMovement(float MoveSpeed) { }

}
