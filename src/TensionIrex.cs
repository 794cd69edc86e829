/*
 * Runs a hand-written state machine for an enemy that hides, turns to one of several attack
 * angles, then runs a timed minigame. ChangeState exits the old state, swaps animator bools named
 * "State" plus the state name, and enters the new one. Animation-end callbacks send Awake,
 * AttackPostGame and HitReact to Hidden, and AttackPreGame to AttackGame. Clearing the minigame
 * costs one health and leads to HitReact, which blocks further attacks until NotifyWaveSignal. A
 * timeout leads to AttackPostGame, which damages the player once after a delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TensionIrex : Enemy
{
	[Header("Attack Game")]
	[SerializeField]
	[Tooltip("Root of the attack minigame")]
	private HierarchyMarker AttackGameMarker;

	private LODGroup _LODGroupCached;
	private LODGroup LODGroupCached
	{
		get
		{
			if (_LODGroupCached == null)
			{
				_LODGroupCached = GetComponent<LODGroup>();
			}
			return _LODGroupCached;
		}
	}

	private Animator _AnimatorCached;
	private Animator AnimatorCached
	{
		get
		{
			if (_AnimatorCached == null)
			{
				_AnimatorCached = GetComponent<Animator>();
			}
			return _AnimatorCached;
		}
	}


	/// <summary>
	/// Read by every dispatch switch; only ChangeState writes it.
	/// </summary>
	private TensionIrexState State;
	private int _Health;
	private float PreserveAnimationSpeed;
	/// <summary>
	/// Indices into AttackAngles, not degrees.
	/// </summary>
	private int LastAttackAngle;
	private int CurrentAttackAngle;
	private float HiddenStartTime;
	private bool AttackRegistered;

	[Header("Health Values")]
	[SerializeField]
	[Tooltip("Number of times Irex will Hit React before retreat")]
	private int StartingHealth = 3;

	[SerializeField]
	[Tooltip("How long the attack minigame should last")]
	private float AttackGameDuration = 3f;
	[SerializeField]
	[Tooltip("How much to slow down the animation during the attack game")]
	private float AttackGameAnimationSpeed = 1f;
	private GameObject _AttackGameObject;
	private float AttackStartTime;
	private bool AttackRebuffed;
	[SerializeField]
	[Tooltip("List of angles to randomly attack from")]
	private float[] AttackAngles = new float[]
	{
	0,
	90,
	180,
	270
	};

	[SerializeField]
	[Tooltip("How long to wait between attacks when not rebuffed")]
	private float HiddenAttackCooldown = 4f;
	[SerializeField]
	private List<GameObject> _AttackGameConfigurations = new List<GameObject>();
	[SerializeField]
	[Tooltip("Time in attack state before damage done to player and hit react is unavailable")]
	private float AttackDamageDelay = 0.5f;
	[SerializeField]
	[Tooltip("Damage done to player on successful attack")]
	private FloatRange AttackPlayerHealth = new FloatRange(25f, 35f);
	[Range(0, 2)]
	[Tooltip("Mild, Severe, Dead")]
	[SerializeField]
	private int AttackUserFeedback = 1;

	[Header("Debug")]
	[SerializeField]
	[Tooltip("Log each state change")]
	private bool DebugLogState;

	InnovationCenterDoorExplosion DoorExplosionCached;

	public override WaveEnemyType GetAssociatedWaveEnemyType()
	{
		return WaveEnemyType.IRex;
	}

	public int Health
	{
		get
		{
			return _Health;
		}
	}

	private void OnValidate()
	{
		// Editor callback that points the marker's root at this object's transform.
		AttackGameMarker.SetRoot(GetComponent<Transform>());
	}

	private void Start()
	{
		DoorExplosionCached = FindObjectOfType<InnovationCenterDoorExplosion>();
		// Enters the initial state directly, without ChangeState, so no Exit runs and no animator
		// bool is set.
		EnterState();
	}

	private void Update()
	{
		UpdateState();
	}

	public override int GetHealth()
	{
		return Health;
	}

	public override void SetHealth(int Amount)
	{
		// Also overwrites the starting value, so a later EnterAwake restores this amount.
		StartingHealth = Amount;
		_Health = Amount;
	}

	void RegisterDamage()
	{
		// Health stops at zero.
		if (_Health > 0)
		{
			_Health--;
		}
	}

	void EnterAwake()
	{
		_Health = StartingHealth;
	}

	void UpdateAwake()
	{

	}

	void ExitAwake()
	{

	}

	public void NotifyDoorExplode()
	{
		if (DoorExplosionCached != null)
		{
			DoorExplosionCached.StartDoorExplosion();
		}
	}

	void EnterHidden()
	{
		LastAttackAngle = CurrentAttackAngle;

		// Draws from one fewer index than exist and steps past the last one, e.g. with four angles
		// and LastAttackAngle 1, a draw of 0, 1 or 2 becomes 0, 2 or 3. The same angle therefore
		// never comes twice in a row.
		int AttackAngleRange = AttackAngles.Length - 1;
		CurrentAttackAngle = UnityEngine.Random.Range(0, AttackAngleRange);
		if (CurrentAttackAngle >= LastAttackAngle)
		{
			++CurrentAttackAngle;
		}

		HiddenStartTime = Time.time;
	}

	void UpdateHidden()
	{
		Vector3 NewEulerAngles = transform.eulerAngles;

		float LastAngle = AttackAngles[LastAttackAngle];
		float NextAngle = AttackAngles[CurrentAttackAngle];

		float Duration = Time.time - HiddenStartTime;
		float Alpha = Duration / HiddenAttackCooldown;
		Alpha = Mathf.Clamp01(Alpha);
		// Interpolates the raw degree values. For example, turning from 0 to 270 with a 4 s
		// cooldown gives 135 after 2 s, sweeping through 180 instead of taking the short way.
		NewEulerAngles.y = Mathf.Lerp(LastAngle, NextAngle, Alpha);

		transform.eulerAngles = NewEulerAngles;

		// After a rebuff the enemy stays turned here until NotifyWaveSignal clears the flag.
		if (Alpha >= 1.0f && !AttackRebuffed)
		{
			ChangeState(TensionIrexState.AttackPreGame);
		}
	}

	void ExitHidden()
	{
		HiddenStartTime = 0.0f;
	}

	public void NotifyWaveSignal()
	{
		AttackRebuffed = false;
	}

	void EnterAttackPreGame()
	{

	}

	void UpdateAttackPreGame()
	{

	}

	void ExitAttackPreGame()
	{

	}

	public void NotifyBeginAttackGame()
	{
		ChangeState(TensionIrexState.AttackGame);
	}

	void EnterAttackGame()
	{
		AttackStartTime = Time.time;

		GameObject AttackGameConfiguration = GetRandomAttackGameConfiguration();
		// Parents the minigame under the marker's target, resets its local pose, rotates it -15°
		// about X and scales it by 1.5.
		_AttackGameObject = Instantiate(AttackGameConfiguration, AttackGameMarker.Target);
		_AttackGameObject.transform.localPosition = Vector3.zero;
		_AttackGameObject.transform.localRotation = Quaternion.identity;
		_AttackGameObject.transform.Rotate(Vector3.right, -15.0f);
		_AttackGameObject.transform.localScale = Vector3.one * 1.5f;

		Animator AnimatorRef = AnimatorCached;
		// Saves the animator speed so ExitAttackGame can restore it.
		PreserveAnimationSpeed = AnimatorRef.speed;
		AnimatorRef.speed = AttackGameAnimationSpeed;
	}

	GameObject GetRandomAttackGameConfiguration()
	{
		int Count = _AttackGameConfigurations.Count;
		int Index = UnityEngine.Random.Range(0, Count);
		return _AttackGameConfigurations[Index];
	}

	bool IsAttackGameSuccess()
	{
		// Success is detected only as the spawned minigame object going inactive in the hierarchy.
		return InState(TensionIrexState.AttackGame) && !_AttackGameObject.activeInHierarchy;
	}

	bool IsAttackGameFailure()
	{
		float Duration = Time.time - AttackStartTime;
		return InState(TensionIrexState.AttackGame) && Duration >= AttackGameDuration;
	}

	void UpdateAttackGame()
	{
		// Success is checked before the timeout, so a clear on the last frame still counts.
		if (IsAttackGameSuccess())
		{
			RegisterDamage();
			ChangeState(TensionIrexState.HitReact);
			return;
		}

		if (IsAttackGameFailure())
		{
			ChangeState(TensionIrexState.AttackPostGame);
			return;
		}
	}

	void ExitAttackGame()
	{
		AttackRegistered = false;
		AttackStartTime = 0;

		// Destroying the minigame here covers both the success and the timeout exits.
		if (_AttackGameObject != null)
		{
			Destroy(_AttackGameObject);
			_AttackGameObject = null;
		}

		Animator AnimatorRef = AnimatorCached;
		AnimatorRef.speed = PreserveAnimationSpeed;
	}

	void EnterAttackPostGame()
	{
		AttackRegistered = false;
		// Reused as the post-game clock for AttackDamageDelay.
		AttackStartTime = Time.time;
	}

	void UpdateAttackPostGame()
	{
		GameStateGameModeBase InGameState = GameStateManager.GetCurrentState() as GameStateGameModeBase;
		// Damage waits for AttackDamageDelay, then keeps waiting for as long as the player is
		// invincible. Once the delay has passed, the current game state must be a
		// GameStateGameModeBase, or this line throws.
		if (!AttackRegistered && Time.time - AttackStartTime > AttackDamageDelay && !InGameState.GetPlayerInvincible())
		{
			PlayerHealth QueryHealth = JWGameController.GetHealth();
			// Marked before the alive check, so the attack never applies twice, even against a
			// dead player.
			AttackRegistered = true;
			if (QueryHealth.IsAlive())
			{
				// A float draw floored to an int, e.g. a draw of 31.7 from 25–35 deals 31.
				float Damage = UnityEngine.Random.Range(AttackPlayerHealth.min, AttackPlayerHealth.max);
				QueryHealth.Change(-Mathf.FloorToInt(Damage));

				if (QueryHealth.IsAlive())
				{
					JWGameController.GetInstance().ShowHurt(AttackUserFeedback);
				}
				else
				{
					GameStateManager.GetCurrentState().OnFailState();
				}
			}
		}
	}

	void ExitAttackPostGame()
	{
		AttackRegistered = false;
		AttackStartTime = 0.0f;
	}

	void EnterHitReact()
	{
		AttackRebuffed = true;
		// The null check skips the call when OnHitReact holds nothing.
		if (OnHitReact != null)
		{
			OnHitReact(this);
		}
	}

	void UpdateHitReact()
	{

	}

	void ExitHitReact()
	{

	}

	/// <summary>
	/// Only these four states move on when their animation ends; any other is ignored. The wake-up
	/// ends hidden, as the bite and the hit react do.
	/// </summary>
	public void NotifyMechanimStateFinished(TensionIrexState InState)
	{
		switch (InState)
		{
			// AttackGame can be entered from here or through NotifyBeginAttackGame.
			case TensionIrexState.AttackPreGame:
				ChangeState(TensionIrexState.AttackGame);
				break;
			case TensionIrexState.Awake:
			case TensionIrexState.AttackPostGame:
				ChangeState(TensionIrexState.Hidden);
				break;
			case TensionIrexState.HitReact:
				ChangeState(TensionIrexState.Hidden);
				break;
			default:
				break;
		}
	}

	bool InState(TensionIrexState Query)
	{
		return State == Query;
	}

	void ChangeState(TensionIrexState InState)
	{
		// Runs while State still holds the old value, so the right Exit method is chosen.
		ExitState();

		if (AnimatorCached != null)
		{
			// Example: going from Hidden to AttackPreGame sets StateHidden false and
			// StateAttackPreGame true. The old name must be built before State is overwritten
			// below.
			string PreviousMechanimName = string.Format("State{0}", State.ToString());

			string NewStateMechanimName = string.Format("State{0}", InState.ToString());

			AnimatorCached.SetBool(PreviousMechanimName, false);
			AnimatorCached.SetBool(NewStateMechanimName, true);
		}

		State = InState;
		EnterState();
	}

	void EnterState()
	{
		DebugLogEnterState();
		switch (State)
		{
			case TensionIrexState.Awake:
				EnterAwake();
				break;
			case TensionIrexState.Hidden:
				EnterHidden();
				break;
			case TensionIrexState.AttackPreGame:
				EnterAttackPreGame();
				break;
			case TensionIrexState.AttackGame:
				EnterAttackGame();
				break;
			case TensionIrexState.AttackPostGame:
				EnterAttackPostGame();
				break;
			case TensionIrexState.HitReact:
				EnterHitReact();
				break;
			default:
				break;
		}
	}

	void UpdateState()
	{
		switch (State)
		{
			case TensionIrexState.Awake:
				UpdateAwake();
				break;
			case TensionIrexState.Hidden:
				UpdateHidden();
				break;
			case TensionIrexState.AttackPreGame:
				UpdateAttackPreGame();
				break;
			case TensionIrexState.AttackGame:
				UpdateAttackGame();
				break;
			case TensionIrexState.AttackPostGame:
				UpdateAttackPostGame();
				break;
			case TensionIrexState.HitReact:
				UpdateHitReact();
				break;
			default:
				break;
		}
	}

	void ExitState()
	{
		DebugLogExitState();
		switch (State)
		{
			case TensionIrexState.Awake:
				ExitAwake();
				break;
			case TensionIrexState.Hidden:
				ExitHidden();
				break;
			case TensionIrexState.AttackPreGame:
				ExitAttackPreGame();
				break;
			case TensionIrexState.AttackGame:
				ExitAttackGame();
				break;
			case TensionIrexState.AttackPostGame:
				ExitAttackPostGame();
				break;
			case TensionIrexState.HitReact:
				ExitHitReact();
				break;
			default:
				break;
		}
	}

	void DebugLogEnterState()
	{

	}

	void DebugLogExitState()
	{

	}
}
