/*
 * Flies the air enemy from where it is to an entry point on a flight loop, then hands it to the
 * on-loop state. Enter picks the loop's core point container closest to the enemy's facing. Each
 * Tick moves straight at that point, speeding up from zero to the point's Speed. The facing blends
 * from the starting heading to the direct heading, then to the loop's direction. Within one unit
 * of the point, it changes to TensionAirOnLoop and passes on the same container.
 */
using UnityEngine;

public class TensionAirEnemyGoToLoopState : TensionAirEnemyBaseState
{
	private SplinePointContainer TargetPointContainer;

	private Vector3 CurVelocity;

	private float CurSpeed;

	private float TraveledDist;

	private Vector3 InitialPos;

	private float AccelRate = 5f;

	/// <summary>
	/// Each Tick's move overwrites this before the reach check reads it.
	/// </summary>
	private float DistToTarget = 100f;

	private float IntroLerpRotationDistThreshold = 10f;

	private float OutroLerpRotationDistThreshold = 20f;

	public TensionAirEnemyGoToLoopState(EntityPhysics InEntityPhysics, ActorInput InInput)
		: base(InEntityPhysics, InInput)
	{
	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);
		CurSpeed = 0f;
		InitialPos = GetTensionEnemy().transform.position;
		FlightSplineLoop SplineLoop = GetSplineGroup().GetAnyLoop();
		Vector3 TargetDir = GetTensionEnemy().transform.forward;
		TargetPointContainer = SplineLoop.GetCorePointContainerClosestToDirection(TargetDir);
	}

	public override void Tick()
	{
		base.Tick();
		MoveTowardsSplineEntrance();
		CheckIfReachedSpline();
	}

	private void CheckIfReachedSpline()
	{
		if (DistToTarget < 1f)
		{
			GoToOnSplineState();
		}
	}

	private void GoToOnSplineState()
	{
		ChangeState(PhysicsStateType.TensionAirOnLoop, new TensionAirEnemyOnLoopStateParams(TargetPointContainer));
	}

	private void MoveTowardsSplineEntrance()
	{
		Vector3 Delta = TargetPointContainer.GetWorldPoint() - GetTensionEnemy().transform.position;
		DistToTarget = Delta.magnitude;
		Vector3 DeltaDir = Delta.normalized;
		// Speed rises by AccelRate per second and is capped at the target point's Speed: at 60 fps
		// it gains about 0.083 a frame, so a cap of 10 is reached after 2 seconds.
		CurSpeed = Mathf.Min(TargetPointContainer.Speed, CurSpeed + AccelRate * Time.deltaTime);
		CurVelocity = DeltaDir * CurSpeed;
		Vector3 DeltaPos = CurVelocity * Time.deltaTime;
		// Clamping the step to the remaining distance keeps the enemy from overshooting the entry
		// point.
		DeltaPos = Vector3.ClampMagnitude(DeltaPos, DistToTarget);
		TraveledDist = (GetTensionEnemy().transform.position - InitialPos).magnitude;
		Quaternion NewRot;
		// The outro blend takes priority over the intro blend. Facing turns from the direct
		// heading towards the loop's direction: 5 units out, OutroAlpha is 1 - 5/20 = 0.75.
		if (DistToTarget < OutroLerpRotationDistThreshold)
		{
			float OutroAlpha = 1f - DistToTarget / OutroLerpRotationDistThreshold;
			Vector3 OutroDir = Vector3.Lerp(DeltaDir, TargetPointContainer.Direction, OutroAlpha);
			NewRot = Quaternion.LookRotation(OutroDir);
		}
		else if (TraveledDist < IntroLerpRotationDistThreshold)
		{
			float IntroAlpha = TraveledDist / IntroLerpRotationDistThreshold;
			// The blend starts from the current forward, which this method rewrote last frame, so
			// the turn eases in over the first 10 units travelled; at 5 units IntroAlpha is 0.5.
			Vector3 IntroDir = Vector3.Lerp(GetTensionEnemy().transform.forward.normalized, DeltaDir, IntroAlpha);
			NewRot = Quaternion.LookRotation(IntroDir);
		}
		else
		{
			NewRot = Quaternion.LookRotation(DeltaDir);
		}
		GetTensionEnemy().transform.rotation = NewRot;
		GetTensionEnemy().transform.position += DeltaPos;
	}
}
