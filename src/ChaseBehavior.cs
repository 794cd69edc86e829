using UnityEngine;
using System.Collections;

/// <summary>
/// A runner's part of the chase: it follows its jump point on the vehicle, leaps onto it once close
/// if it is free (or turns to a free one), attacks from the bed, is knocked down by a hit, flinches
/// once back on its feet, and breaks out when the vehicle crashes.
/// </summary>
[RequireComponent(typeof(FollowTarget))]
public class ChaseBehavior : JeepBehaviour
{
	[Tooltip("Beyond this distance from the vehicle the runner stops chasing it")]
	public float FollowDistance = 100.0f;

	[SerializeField]
	private float ChaseSpeed = 10.0f;
	[Tooltip("Distance from its jump point at which the runner leaps; at 0 it never leaps")]
	[SerializeField]
	private float JumpDistance = 3.0f;
	[SerializeField]
	private float JumpTime = 0.5f;
	[SerializeField]
	private float JumpHeight = 1.0f;
	[SerializeField]
	private float HitReactRecoverTime = 0.5f;

	private FollowTarget _Follower;
	private Coroutine ActiveHitReactRoutine;

	private FollowTarget Follower
	{
		get
		{
			if (_Follower == null)
			{
				_Follower = GetComponent<FollowTarget>();
			}
			return _Follower;
		}
	}

	/// <summary>
	/// Picks the nearest jump point, as the base does, and runs for it.
	/// </summary>
	public override void ChangeFollowTargetToJumpPoint()
	{
		LeaveJumpPointChasers();
		base.ChangeFollowTargetToJumpPoint();
		FollowJumpPoint();
	}

	public override void ForceToLandPoint()
	{
		transform.SetParent(MyVehicleJumpPoint.transform, true);
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;

		CurrentStatus = Status.OnVehicle;
		AttackTimer = 0.0f;
		FirstAttackComplete = false;

		LandOnVehicleEvent.Invoke();
		MyEnemy.CallOnVehicle(true);
	}

	/// <summary>
	/// The vehicle crashed: a runner on it hops off where it is.
	/// </summary>
	public void BreakOut()
	{
		bool WasOnVehicle = CurrentStatus == Status.OnVehicle;
		CurrentStatus = Status.BreakingOut;
		LeaveJumpPointChasers();
		ClearVehicleJumpPoint();
		Follower.Target = null;
		transform.SetParent(null, true);
		StartCoroutine(SendUpAndDown());

		if (WasOnVehicle)
		{
			MyEnemy.CallOnVehicle(false);
		}
	}

	void Update()
	{
		if (MyVehicle == null)
		{
			return;
		}

		switch (CurrentStatus)
		{
			case Status.Chasing: UpdateChasing(); break;
			case Status.OnVehicle: UpdateOnVehicle(); break;
		}
	}

	private void UpdateChasing()
	{
		// While retreating, the runner's own routine steers the follower elsewhere.
		if (MyVehicleJumpPoint == null || Follower.Target != MyVehicleJumpPoint.transform || ActiveHitReactRoutine != null)
		{
			return;
		}

		if (InHitReact)
		{
			ActiveHitReactRoutine = StartCoroutine(HitReactRoutine());
			return;
		}

		Vector3 ToVehicle = MyVehicle.transform.position - transform.position;
		ToVehicle.y = 0.0f;
		if (ToVehicle.magnitude > FollowDistance)
		{
			Follower.MoveSpeed = 0.0f;
			return;
		}
		Follower.MoveSpeed = SpeedUpFromRecover ? Follower.GetMaxRunSpeed() : ChaseSpeed;

		Vector3 ToJumpPoint = MyVehicleJumpPoint.transform.position - transform.position;
		ToJumpPoint.y = 0.0f;
		if (ToJumpPoint.magnitude >= JumpDistance)
		{
			return;
		}

		if (MyVehicleJumpPoint.AtLocation == null)
		{
			StartCoroutine(JumpRoutine());
		}
		else
		{
			// Someone got there first: run for the nearest free one, if any.
			LeaveJumpPointChasers();
			GetClosestAvailableJumpPoint();
			FollowJumpPoint();
		}
	}

	private void UpdateOnVehicle()
	{
		if (InHitReact)
		{
			CurrentStatus = Status.KnockedDown;
			return;
		}

		AttackTimer += Time.deltaTime;
		float AttackTime = FirstAttackComplete ? FollowUpAttackTime : FirstAttackTime;
		if (AttackTimer >= AttackTime)
		{
			AttackTimer = 0.0f;
			FirstAttackComplete = true;
			if (animator != null)
			{
				animator.SetTrigger("attack");
			}
			AttackEvent.Invoke();
		}
	}

	/// <summary>
	/// Takes the jump point at once, so nobody else leaps for it, then arcs onto it as it moves
	/// with the vehicle. A hit in the air knocks the runner down and ends the leap.
	/// </summary>
	private IEnumerator JumpRoutine()
	{
		CurrentStatus = Status.JumpToVehicle;
		MyVehicleJumpPoint.AtLocation = MyEnemy;
		LeaveJumpPointChasers();
		SpeedUpFromRecover = false;
		Follower.SetLookAt(false);
		Follower.Target = null;
		transform.SetParent(MyVehicleJumpPoint.transform, true);

		Vector3 StartLocal = transform.localPosition;
		float Elapsed = 0.0f;
		while (!InHitReact && Elapsed < JumpTime)
		{
			Elapsed += Time.deltaTime;
			float Alpha = Mathf.Clamp01(Elapsed / JumpTime);
			CurrentStatus = Alpha < 0.5f ? Status.JumpToVehicle : Status.AirbornJumping;
			transform.localPosition = Vector3.Lerp(StartLocal, Vector3.zero, Alpha) + Vector3.up * (4.0f * JumpHeight * Alpha * (1.0f - Alpha));
			yield return null;
		}

		if (InHitReact)
		{
			CurrentStatus = Status.KnockedDown;
			yield break;
		}
		ForceToLandPoint();
	}

	/// <summary>
	/// Back on its feet after a hit: it stops, flinches up and down, then runs on.
	/// </summary>
	private IEnumerator HitReactRoutine()
	{
		Follower.MoveSpeed = 0.0f;
		if (animator != null)
		{
			animator.SetTrigger("hit_react");
		}
		yield return StartCoroutine(SendUpAndDown());
		yield return new WaitForSeconds(HitReactRecoverTime);

		InHitReact = false;
		ActiveHitReactRoutine = null;
	}

	private void FollowJumpPoint()
	{
		if (!MyVehicleJumpPoint.Chasers.Contains(this))
		{
			MyVehicleJumpPoint.Chasers.Add(this);
		}
		Follower.Target = MyVehicleJumpPoint.transform;
	}

	private void LeaveJumpPointChasers()
	{
		if (MyVehicleJumpPoint != null)
		{
			MyVehicleJumpPoint.Chasers.Remove(this);
		}
	}
}
