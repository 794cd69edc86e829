using UnityEngine;

/// <summary>
/// Follows a swoop spline downwards, firing animation triggers as the remaining alpha crosses fixed
/// thresholds, then starts the climb back up.
/// </summary>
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
		TensionAirEnemySwoopDownStateParams tensionAirEnemySwoopDownStateParams = InParams as TensionAirEnemySwoopDownStateParams;
		SplinePointContainer swoopPointContainer = tensionAirEnemySwoopDownStateParams.Endpoint.GetSwoopPointContainer();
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
		// Each check fires only on the tick where the remaining alpha crosses its threshold, so it
		// fires once per swoop. The thresholds are 0.4 remaining for Swoop, 0.08 for Attack and
		// 0.01 for the exit. If one tick crosses several, they all fire in Tick order.
		float num = 1f - PrevAlpha;
		float num2 = 1f - CurAlpha;
		if (num >= SwoopAlphaDistThreshold && num2 < SwoopAlphaDistThreshold)
		{
			GetTensionEnemy().animator.SetTrigger("Swoop");
		}
	}

	private void CheckIfReachedAttackZone()
	{
		float num = 1f - PrevAlpha;
		float num2 = 1f - CurAlpha;
		if (num >= AttackAlphaDistThreshold && num2 < AttackAlphaDistThreshold)
		{
			GetTensionEnemy().animator.SetTrigger("Attack");
		}
	}

	private void CheckIfReachedEnd()
	{
		float num = 1f - PrevAlpha;
		float num2 = 1f - CurAlpha;
		if (num >= ExitAlphaDistThreshold && num2 < ExitAlphaDistThreshold)
		{
			// The exit must be an anchor endpoint. The climb starts at that anchor's entrance
			// nearest the current forward, which keeps the turn small.
			SwoopEndpointAnchor swoopEndpointAnchor = Swoop.GetExit() as SwoopEndpointAnchor;
			Vector3 forward = GetTensionEnemyPhysics().transform.forward;
			FlightSplineAnchor anchor = swoopEndpointAnchor.GetAnchor();
			SwoopEndpointAnchor attachedEntrancePointNearestDirection = anchor.GetAttachedEntrancePointNearestDirection(forward);
			TensionAirEnemySwoopUpStateParams inParams = new TensionAirEnemySwoopUpStateParams(attachedEntrancePointNearestDirection);
			ChangeState(PhysicsStateType.TensionAirSwoopUp, inParams);
		}
	}

	public override void Exit()
	{
		base.Exit();
		RemoveSpline();
	}
}
