/*
 * Keeps the air enemy riding a flight loop and, after a random wait, sends it into a swoop. Enter
 * attaches it at the given container's alpha and draws a wait from TimeBetweenAttackDives, 3 to 8
 * seconds. Once Tick has counted past that wait, it starts a coroutine on the enemy. The coroutine
 * holds while any ptero is attacking, plays the swoop intro sound, and rides on to the nearest
 * swoop entrance before changing to the swoop-down state. Exit stops a coroutine still waiting.
 */
using System.Collections;
using UnityEngine;

public class TensionAirEnemyOnLoopState : TensionAirEnemyBaseState
{
	private FloatRange TimeBetweenAttackDives = new FloatRange(3f, 8f);

	private float TimeUntilAttackDive;

	private float AttackDiveTimer;

	private Coroutine ActiveAttackWhenAbleRoutine;

	private FlightSplineLoop Loop;

	private float MinAlphaDistFromSwoopEntrance = 0.005f;

	private string SwoopIntroSoundName = "SFX_Pteranodon_SwoopIntro";

	public TensionAirEnemyOnLoopState(EntityPhysics InEntityPhysics, ActorInput InInput)
		: base(InEntityPhysics, InInput)
	{
	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);
		TensionAirEnemyOnLoopStateParams CastParams = InParams as TensionAirEnemyOnLoopStateParams;
		// The container's spline is cast to FlightSplineLoop, so the container passed in must lie
		// on a loop.
		Loop = (FlightSplineLoop)CastParams.PointContainer.Spline;
		SetSpline(Loop, CastParams.PointContainer.Alpha);
		TimeUntilAttackDive = TimeBetweenAttackDives.Random;
		AttackDiveTimer = 0f;
	}

	public override void Tick()
	{
		base.Tick();
		// While the routine is live the timer is frozen, so each pass past the wait starts only
		// one routine.
		if (ActiveAttackWhenAbleRoutine == null)
		{
			UpdateAttackDiveTimer();
		}
	}

	private void UpdateAttackDiveTimer()
	{
		AttackDiveTimer += Time.deltaTime;
		if (AttackDiveTimer >= TimeUntilAttackDive)
		{
			ActiveAttackWhenAbleRoutine = GetTensionEnemy().StartCoroutine(AttackWhenAbleRoutine());
		}
	}

	private IEnumerator AttackWhenAbleRoutine()
	{
		while (PteroManager.AnyPteroIsAttacking())
		{
			yield return null;
		}
		SwoopEndpointLoop Entrance = Loop.GetNearestSwoopEndpoint(CurAlpha, SwoopEndpointType.Entrance);
		AudioManager.PlaySound(SwoopIntroSoundName, GetTensionEnemy().transform);
		// Starting at 1 guarantees at least one pass of the distance loop. Another ptero may have
		// begun its swoop meanwhile; then this one flies on round the loop until its turn.
		float alphaDist = 1f;
		while (alphaDist > MinAlphaDistFromSwoopEntrance || PteroManager.AnyPteroIsAttacking())
		{
			float entranceAlpha = Entrance.GetLoopPointContainer().Alpha;
			// Alpha wraps at 1, so an entrance behind the enemy is measured forward around the
			// loop: at CurAlpha 0.9 and an entrance at 0.1, the distance is 1.1 - 0.9 = 0.2.
			float adjustedEntranceAlpha = ((entranceAlpha >= CurAlpha) ? entranceAlpha : (entranceAlpha + 1f));
			alphaDist = adjustedEntranceAlpha - CurAlpha;
			yield return null;
		}
		ChangeState(PhysicsStateType.TensionAirSwoopDown, new TensionAirEnemySwoopDownStateParams(Entrance));
		ActiveAttackWhenAbleRoutine = null;
	}

	public override void Exit()
	{
		base.Exit();
		RemoveSpline();
		// A routine still waiting for its turn is stopped, so it cannot swoop from a later state.
		if (ActiveAttackWhenAbleRoutine != null)
		{
			GetTensionEnemy().StopCoroutine(ActiveAttackWhenAbleRoutine);
			ActiveAttackWhenAbleRoutine = null;
		}
	}
}
