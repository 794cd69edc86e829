/*
 * Flies the air enemy up a swoop spline from the given endpoint. Within 0.005 alpha of the end, it
 * returns the enemy to the loop at the container of the swoop's exit endpoint.
 */
using UnityEngine;

public class TensionAirEnemySwoopUpState : TensionAirEnemyBaseState
{
	private FlightSplineSwoop Swoop;

	private float MinAlphaDist = 0.005f;

	public TensionAirEnemySwoopUpState(EntityPhysics InEntityPhysics, ActorInput InInput)
		: base(InEntityPhysics, InInput)
	{
	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);
		TensionAirEnemySwoopUpStateParams CastParams = InParams as TensionAirEnemySwoopUpStateParams;
		SplinePointContainer swoopPointContainer = CastParams.Endpoint.GetSwoopPointContainer();
		SetSpline(swoopPointContainer.Spline, swoopPointContainer.Alpha);
		Swoop = (FlightSplineSwoop)Spline;
	}

	public override void Tick()
	{
		base.Tick();
		CheckIfReachedEnd();
	}

	private void CheckIfReachedEnd()
	{
		float AlphaDist = 1f - CurAlpha;
		if (AlphaDist < MinAlphaDist)
		{
			// The exit is cast to SwoopEndpointLoop, since its loop point container is what the
			// on-loop state attaches to.
			SwoopEndpointLoop ExitEndpoint = Swoop.GetExit() as SwoopEndpointLoop;
			SplinePointContainer loopPointContainer = ExitEndpoint.GetLoopPointContainer();
			ChangeState(PhysicsStateType.TensionAirOnLoop, new TensionAirEnemyOnLoopStateParams(loopPointContainer));
		}
	}

	public override void Exit()
	{
		base.Exit();
		RemoveSpline();
	}
}
