/*
 * Base for health displays that ease a shown value toward the latest health instead of jumping.
 * Start reads the current health, draws once, subscribes to the health-change callback and
 * disables itself. Each callback sets a new target and re-enables Update, which steps ShownHealth
 * toward the target and redraws until the two meet.
 */
using UnityEngine;

public abstract class HealthObserver : CacheBehaviour {
	protected float							ShownHealth = 100f;
	protected float							TargetShownHealth = 100f;

	[SerializeField]
	protected float							ShownHealthChangeRate = 1f;

	protected abstract void UpdateMeter();


	protected virtual void Start () {
		ShownHealth = JWGameController.GetHealth().GetCurrentHealth();
		TargetShownHealth = ShownHealth;
		UpdateMeter();

		JWGameController.GetHealth().HealthChangedCallback += OnUpdateHealth;

		enabled = false;
	}

	protected virtual void Update () {
		float ShownHealthDif = TargetShownHealth - ShownHealth;
		float ChangeAmount = Mathf.Sign(ShownHealthDif) * ShownHealthChangeRate * Time.deltaTime;
		// The step is clamped so it lands exactly on the target rather than overshooting: with 0.3
		// left and a step of 0.5, it moves exactly 0.3.
		if (Mathf.Abs(ShownHealthDif) < Mathf.Abs(ChangeAmount)) {
			ChangeAmount = ShownHealthDif;
		}

		ShownHealth += ChangeAmount;

		UpdateMeter();

		if (Mathf.Abs(TargetShownHealth - ShownHealth) < Mathf.Epsilon) {
			enabled = false;
		}
	}

	protected virtual void OnUpdateHealth (int CurrentHealth) {
		TargetShownHealth = CurrentHealth;

		if (Mathf.Abs(TargetShownHealth - ShownHealth) > Mathf.Epsilon) {
			enabled = true;
		}
	}

	protected virtual void OnDestroy () {
		if (Singleton<GameController>.DoesExist()) {
			JWGameController.GetHealth().HealthChangedCallback -= OnUpdateHealth;
		}
	}
}
