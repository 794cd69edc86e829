/*
 * Flies the air enemy down a swoop spline from its entrance, firing animator triggers as it nears
 * the end, then hands it to the swoop-up state. Each Tick measures the remaining alpha, 1 minus
 * the current alpha. An event fires only on the tick that crosses below its threshold: Swoop at
 * 0.4, Attack at 0.08 and the exit at 0.01.
 */
using UnityEngine;

public class TensionAirEnemySwoopDownState : TensionAirEnemyBaseState
{
	private FlightSplineSwoop Swoop;

	private float ExitAlphaDistThreshold = 0.01f;

	private float SwoopAlphaDistThreshold = 0.4f;

	private float AttackAlphaDistThreshold = 0.08f;

	public TensionAirEnemySwoopDownState(EntityPhysics InEntityPhysics, ActorInput InInput)
		: base(InEntityPhysics, InInput)
	{
	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);
		TensionAirEnemySwoopDownStateParams CastParams = InParams as TensionAirEnemySwoopDownStateParams;
		SplinePointContainer swoopPointContainer = CastParams.Endpoint.GetSwoopPointContainer();
		SetSpline(swoopPointContainer.Spline, swoopPointContainer.Alpha);
		Swoop = (FlightSplineSwoop)Spline;
	}

	public override void Tick()
	{
		base.Tick();
		CheckIfReachedSwoopZone();
		CheckIfReachedAttackZone();
		CheckIfReachedEnd();
	}

	private void CheckIfReachedSwoopZone()
	{
		float PrevAlphaDist = 1f - PrevAlpha;
		float CurAlphaDist = 1f - CurAlpha;
		// Comparing the previous tick with the current one makes the trigger fire once: going from
		// alpha 0.55 to 0.62, the remaining distance falls from 0.45 to 0.38 and crosses 0.4.
		if (PrevAlphaDist >= SwoopAlphaDistThreshold && CurAlphaDist < SwoopAlphaDistThreshold)
		{
			GetTensionEnemy().animator.SetTrigger("Swoop");
		}
	}

	private void CheckIfReachedAttackZone()
	{
		float PrevAlphaDist = 1f - PrevAlpha;
		float CurAlphaDist = 1f - CurAlpha;
		if (PrevAlphaDist >= AttackAlphaDistThreshold && CurAlphaDist < AttackAlphaDistThreshold)
		{
			GetTensionEnemy().animator.SetTrigger("Attack");
		}
	}

	private void CheckIfReachedEnd()
	{
		float PrevAlphaDist = 1f - PrevAlpha;
		float CurAlphaDist = 1f - CurAlpha;
		if (PrevAlphaDist >= ExitAlphaDistThreshold && CurAlphaDist < ExitAlphaDistThreshold)
		{
			SwoopEndpointAnchor ExitEndpoint = Swoop.GetExit() as SwoopEndpointAnchor;
			Vector3 forward = GetTensionEnemyPhysics().transform.forward;
			FlightSplineAnchor anchor = ExitEndpoint.GetAnchor();
			// The next entrance is the one on the exit anchor nearest the enemy's current forward,
			// so the climb continues roughly the way it is heading.
			SwoopEndpointAnchor NextEntrance = anchor.GetAttachedEntrancePointNearestDirection(forward);
			ChangeState(PhysicsStateType.TensionAirSwoopUp, new TensionAirEnemySwoopUpStateParams(NextEntrance));
		}
	}

	public override void Exit()
	{
		base.Exit();
		RemoveSpline();
	}
}
