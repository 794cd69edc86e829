/*
 * Base for enemies that have health, hit reactions and a fade-out removal. Health is copied into
 * CurrentHealth at Start, projectile damage is subtracted from it, and OnHealthReachedZero fires
 * once it is zero or below. The hurt sound name depends on the serialized enemy type.
 * FadeThenDestroy lowers the alpha of every skinned mesh material over FadeDuration and then
 * destroys the object.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public abstract class TurretTerrorEnemy : Enemy {
	[SerializeField] private WaveEnemyType EnemyType;

	/// <summary>
	/// Raised by one on each hit reaction in TurretTerrorGroundEnemy.OnAttacked, where it picks
	/// between retreating, hiding and dying.
	/// </summary>
	public int Courage;
	[SerializeField] private float FadeDuration = 0.5f;
	private SkinnedMeshRenderer[] SkinnedMeshRenderers;
	[SerializeField] protected int MaxCourage = 5;
	[SerializeField] protected int MaxHideCourage = 2;
	[SerializeField] protected int Health = 10;

	protected List<ProjectileWeaponCollider> ProjectileHitList = new List<ProjectileWeaponCollider>();
	/// <summary>
	/// Float copy of Health that takes the damage; Start and SetHealth both reset it to the full
	/// value.
	/// </summary>
	protected float CurrentHealth;

	public override Animator animator {
		get {
			// Looks the Animator up in the children on first use and caches it.
			if(!_animator) {
				_animator = GetComponentInChildren<Animator>();
			}
			return _animator;
		}
	}

	/// <summary>
	/// TRex and Ptero give an empty name, and any unlisted type falls back to the Raptor sound.
	/// </summary>
	protected string GetHurtSoundName() {
		switch (EnemyType) {
			case WaveEnemyType.Compe:
				return "SFX_Compe_Hurt";
			case WaveEnemyType.Raptor:
				return "SFX_Raptor_Hurt";
			case WaveEnemyType.TRex:
				return string.Empty;
			case WaveEnemyType.Ptero:
				return string.Empty;
			default:
				return "SFX_Raptor_Hurt";
		}
	}

	protected override void Awake() {
		base.Awake();

		SkinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
	}

	public override int GetHealth() {
		return (int) CurrentHealth;
	}

	public override void SetHealth(int Amount) {
		Health = Amount;
		CurrentHealth = Amount;
	}

	public override void ProjectileHit(ProjectileHitInfo HitInfo) {
		
		// A hit that lands after health is already gone skips the hit reaction and calls
		// OnHealthReachedZero again.
		if (CurrentHealth <= 0) {
			OnHealthReachedZero();
			return;
		}

		OnAttacked(HitInfo.HitPos);

		// Example: Health 10 and damage 4 give 6, then 2, then -2, so the third hit triggers
		// OnHealthReachedZero.
		CurrentHealth -= HitInfo.Damage;
		if (CurrentHealth <= 0) {
			OnHealthReachedZero();
		}
	}

	protected virtual void Start() {
		CurrentHealth = Health;
	}

	public void FadeThenDestroy() {
		StartCoroutine(FadeThenDestroyRoutine());
	}

	IEnumerator FadeThenDestroyRoutine() {
		float t = 0;
		while(t < FadeDuration) {
			t += Time.deltaTime;
			// With FadeDuration 0.5 and t 0.25, alpha is (0.5 - 0.25) / 0.5 = 0.5. The clamp keeps
			// the last frame at 0 rather than negative.
			float alpha = Mathf.Clamp01((FadeDuration - t) / FadeDuration);
			SetAlpha(alpha);
			yield return null;
		}

		Destroy(gameObject);
	}

	private void SetAlpha(float a) {
		Color C = Color.white;
		C.a = a;

		foreach(SkinnedMeshRenderer SMR in SkinnedMeshRenderers) {
			// Accessing .material gives each renderer its own material instance. The RGB channels
			// are set to white as well as the alpha.
			SMR.material.SetColor("_Color", C);
		}
	}
}
