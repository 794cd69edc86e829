/*
 * Shared tuning and behaviour for ground enemies, used by the approach states. It supplies
 * per-step dice rolls for zone switching, idle animations, hiding and pouncing, and tests of where
 * the enemy sits on screen. It reacts to hits by escalating with Courage from retreating, to
 * hiding, to dying, and it turns death requests into physics state changes. It registers with the
 * lane manager at Start and deregisters on destroy. It also applies animator root motion while a
 * turn plays or root motion is enabled.
 */
using System;
using UnityEngine;
using System.Linq;
using UnityEngine.Events;

public abstract class TurretTerrorGroundEnemy : TurretTerrorEnemy {
	/// <summary>
	/// These chances are per second; the rolls multiply them by fixedDeltaTime to get a chance per
	/// physics step, so 0.1 with a 0.02 s step is 0.002 per step.
	/// </summary>
	[SerializeField][Range(0, 2)] private float StalkZoneSwitchChancePerSecond = 0.1f;
	[SerializeField][Range(0, 2)] private float CoverZoneSwitchChancePerSecond = 0.1f;
	[SerializeField][Range(0, 2)] private float IdleAnimationChancePerSecond = 0.1f;
	[Tooltip("Will not go to jump point if wave aggression level is above this threshold")][Range(0, 1)][SerializeField] private float JumpPointWaveAggressionThreshold = 0.85f;
	[Tooltip("Will not go to hide point if wave aggression level is above this threshold")][Range(0, 1)][SerializeField] private float HidePointWaveAggressionThreshold = 0.5f;
	[Tooltip("Will not do idle animation if wave aggression level is above this threshold")][Range(0, 1)][SerializeField] private float IdleAnimWaveAggressionThreshold = 0.7f;

	[Header("Cover")]
	public UnityEvent EnterCoverZoneEvent = new UnityEvent();
	public UnityEvent EnterDangerZoneEvent = new UnityEvent();

	[Header("Hide")]
	public float HideWaitTime = 3;
	public float MaxOffNavMeshFixDistance = 3f;
	[SerializeField] private float CloseToEdgeThreshold = 0.35f;
	[SerializeField][Range(0, 2)] private float HideChancePerSecond = 0.05f;

	[Header("Pounce")]
	public FloatRange PounceDistanceRange = new FloatRange(3, 7);
	public LayerMask PounceRayCheckLayer = 0;
	public float AttackMinDotToPlayer = 0.9f;
	[SerializeField][Range(0, 2)] private float PounceChancePerSecond = 0.1f;

	[SerializeField] private AudioSource LoopGrowlPrefab;

	public float StalkApproachSpeed = 3;
	public float ApproachSpeed = 4;
	public float RunAwaySpeed = 6;
	public float SurpriseDashSpeed = 6;

	public float TurnMoveSpeedFactor = 0.3f;
	public float AnimSpeedScale = 0.7f;

	public int NumSpookyIdleAnims = 2;

	public TurretTerrorGroundEnemyPhysics GetPhysics() {
		return (TurretTerrorGroundEnemyPhysics) Physics;
	}

	/// <summary>
	/// Only DieImmediately clears this; once cleared, hits and attacks are ignored.
	/// </summary>
	bool isAlive = true;

	/// <summary>
	/// Zones other than Stalker and InnerMiddle never pass this roll.
	/// </summary>
	public bool DoSwitchZoneDiceRoll(TurretTerrorZone InZone) {
		switch (InZone) {
			case TurretTerrorZone.Stalker:
				return UnityEngine.Random.value < StalkZoneSwitchChancePerSecond * Time.fixedDeltaTime;
			case TurretTerrorZone.InnerMiddle:
				return UnityEngine.Random.value < CoverZoneSwitchChancePerSecond * Time.fixedDeltaTime;
			default:
				return false;
		}
	}

	/// <summary>
	/// Only InnerMiddle can pass, and only while the wave aggression level is below the idle
	/// threshold.
	/// </summary>
	public bool DoPlayIdleAnimDiceRoll(TurretTerrorZone InZone) {
		switch (InZone) {
			case TurretTerrorZone.Stalker:
				return false;
			case TurretTerrorZone.InnerMiddle:
				float DiceRoll = UnityEngine.Random.value;
				float DiceRollChance = IdleAnimationChancePerSecond * Time.fixedDeltaTime;
				float WaveAggressionLevel = Singleton<WaveManager>.Instance.GetAggressionLevel();
				return DiceRoll < DiceRollChance && WaveAggressionLevel < GetIdleAnimWaveAggressionThreshold();
			case TurretTerrorZone.Danger:
				return false;
			default:
				return false;
		}
	}

	public float GetJumpPointWaveAggressionThreshold() {
		return JumpPointWaveAggressionThreshold;
	}

	public float GetHidePointWaveAggressionThreshold() {
		return HidePointWaveAggressionThreshold;
	}

	public float GetIdleAnimWaveAggressionThreshold() {
		return IdleAnimWaveAggressionThreshold;
	}

	public bool DoHideDiceRoll() {
		return UnityEngine.Random.value < HideChancePerSecond * Time.fixedDeltaTime;
	}

	public bool DoPounceDiceRoll() {
		return UnityEngine.Random.value < PounceChancePerSecond * Time.fixedDeltaTime;
	}

	protected override void Awake() {
		base.Awake();

		Physics = GetComponent<TurretTerrorGroundEnemyPhysics>();
	}

	protected override void Start() {
		base.Start();

		// The navmesh agent is switched on here, after the physics component has been fetched in
		// Awake.
		GetPhysics().GetNavMeshAgent().enabled = true;

		Singleton<TurretTerrorLaneManager>.Instance.RegisterDino(this);

		// The growl source is parented to the enemy 0.7 units above its origin, so it moves with
		// the enemy.
		Instantiate(LoopGrowlPrefab, transform.position + Vector3.up * 0.7f, Quaternion.identity, transform);
	}

	void Update() {
		// Pressing Space sends a hit reaction as if attacked from the lead camera's position.
		if (Input.GetKeyDown(KeyCode.Space)) {
			OnAttacked(GameController.GetLeadCamera().transform.position);
		}
	}

	public bool IsOnScreen() {
		Vector3 ViewportPos = GameController.GetLeadCamera().WorldToViewportPoint(transform.position);
		// Maps viewport 0..1 to -1..1 around the screen centre, so the centre becomes (0, 0).
		// Positive z means the enemy is in front of the camera.
		ViewportPos -= Vector3.one * 0.5f;
		ViewportPos *= 2;
		return ViewportPos.z > 0 && Mathf.Abs(ViewportPos.x) < 1 && Mathf.Abs(ViewportPos.y) < 1;
	}

	public bool IsCloseToScreenEdge() {
		Vector3 ViewportPos = GameController.GetLeadCamera().WorldToViewportPoint(transform.position);
		ViewportPos -= Vector3.one * 0.5f;
		ViewportPos *= 2;
		// Uses the same -1..1 space. A viewport x of 0.7 becomes 0.4, which exceeds the default
		// 0.35, so anything beyond 0.35 from the centre on either axis counts as close to the
		// edge.
		return IsOnScreen() && (Mathf.Abs(ViewportPos.x) > CloseToEdgeThreshold || Mathf.Abs(ViewportPos.y) > CloseToEdgeThreshold);
	}

	public override void OrbHit(LightOrb InOrb) {
		if (!isAlive) {
			return;
		}

		// OnAttacked may change state first; GoDie then replaces whatever state it chose.
		OnAttacked(InOrb.transform.position);
		GoDie();

		AudioManager.PlaySound(GetHurtSoundName(), transform);
	}

	protected virtual void GoDie() {
		GetPhysics().ChangeState(PhysicsStateType.TurretTerrorGoDie);
	}

	public override void NearOrbHit(LightOrb InOrb) {
		if (!isAlive) {
			return;
		}

		OnAttacked(InOrb.transform.position);

		AudioManager.PlaySound(GetHurtSoundName(), transform);
	}

	public override void MeleeShock() {
		if (!isAlive) {
			return;
		}

		OnAttacked(JWGameController.GetActiveStunBaton().transform.position);

		AudioManager.PlaySound(GetHurtSoundName(), transform);
	}

	protected void DieImmediately() {
		if (!isAlive) {
			return;
		}
		isAlive = false;
		animator.SetFloat("HitRightness", UnityEngine.Random.value < 0.5f ? 1 : 0);
		GetPhysics().ChangeState(PhysicsStateType.TurretTerrorDieImmediately);
	}

	protected override void OnAttacked(Vector3 AttackPos) {
		if (!isAlive) {
			return;
		}

		// Hit reactions are skipped while updateRotation is off, which CheckForWideTurn does
		// during turn animations.
		if (GetPhysics().GetNavMeshAgent().updateRotation) {
			animator.SetFloat("HitRightness", UnityEngine.Random.value < 0.5f ? 1 : 0);
			animator.SetTrigger("HitReact");

			// With the defaults (MaxHideCourage 2, MaxCourage 5), Courage 0 and 1 send the enemy
			// to the OuterMiddle zone, 2 to 4 send it to a hiding spot, and 5 or more make it die.
			// The check uses the value from before the increment below.
			if (Courage < MaxHideCourage) {
				GetPhysics().ChangeState(PhysicsStateType.TurretTerrorGoToZone, new TurretTerrorEnemyGoToZoneStateParams(TurretTerrorZone.OuterMiddle));
			} else if (Courage < MaxCourage) {
				GoToHidingSpot();
			} else {
				GoDie();
			}

			Courage++;
		}
	}

	public void GoToHidingSpot() {
		Vector3 PlayerPos = GameController.GetLeadCamera().transform.position;
		Vector3 BasePos = Vector3.zero;
		// Scales the player's ground position from the world origin by Courage / MaxCourage;
		// Courage 2 gives 40% of the way to the player. The float cast keeps 2 / 5 from becoming 0
		// under integer division.
		Vector3 HideSearchPos = WadeUtils.SetY(PlayerPos - BasePos, 0) * ((float) Courage / MaxCourage);
		// Each spot's distance gets up to 2 units of random noise, so similar spots are picked in
		// varying order. At least one hiding spot must exist.
		TurretTerrorHidingSpot NearestHidingSpot = Singleton<TurretTerrorLaneManager>.Instance.GetHidingSpots().
			OrderBy((TurretTerrorHidingSpot h) => Vector3.Distance(HideSearchPos, h.transform.position) + UnityEngine.Random.value * 2).FirstOrDefault();
		GetPhysics().ChangeState(PhysicsStateType.TurretTerrorGoToPoint, new TurretTerrorEnemyGoToPointStateParams(NearestHidingSpot.transform.position, HideWaitTime));
	}

	public bool IsRunningTurnAnim() {
		return animator.GetCurrentAnimatorStateInfo(0).IsName("Turn");
	}

	public bool IsRunningHitReactAnim() {
		AnimatorStateInfo CurrState = animator.GetCurrentAnimatorStateInfo(0);
		return CurrState.IsName("HitReact") || CurrState.IsName("HitReact1");
	}

	/// <summary>
	/// Defining this method stops the Animator from applying root motion itself. Root motion is
	/// dropped during hit reactions and copied to the transform only during a turn or when
	/// applyRootMotion is on.
	/// </summary>
	void OnAnimatorMove() {
		if (IsRunningHitReactAnim()) {
			return;
		}

		if (IsRunningTurnAnim() || animator.applyRootMotion) {
			transform.rotation = animator.rootRotation;
			transform.position = animator.rootPosition;
		}
	}

	private void OnFinishedTurn() {
		// Gives rotation back to the navmesh agent after CheckForWideTurn handed it to the turn
		// animation.
		GetPhysics().GetNavMeshAgent().updateRotation = true;
	}

	public void OnAnimationStateFinished() {
		GetPhysics().ChangeState(PhysicsStateType.TurretTerrorTrickyApproach);
	}

	void OnDestroy() {
		// Deregisters only while the lane manager singleton still exists.
		if (Singleton<TurretTerrorLaneManager>.DoesExist()) {
			Singleton<TurretTerrorLaneManager>.Instance.DeregisterDino(this);
		}
	}

	public override void ProjectileHit(ProjectileHitInfo HitInfo) {
		base.ProjectileHit(HitInfo);

		// Plays the hurt sound on every projectile hit, even after health has reached zero.
		AudioManager.PlaySound(GetHurtSoundName(), transform);
	}
}
