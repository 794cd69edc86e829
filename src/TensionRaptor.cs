/*
 * Raptor ground enemy with two random behaviours, a surprise dash and a callout, which its
 * approach states poll. Chances are set per second and turned into per-roll probabilities using
 * the fixed time step. A callout plays the raptor's own animation and puts it in the wait state,
 * then does the same to every other active dino after a random delay chosen for each one.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class TensionRaptor : TensionGroundEnemy {
	/**
	 * SURPRISE DASH
	 */
	
	[Header("Surprise Dash")]
	[SerializeField][Range(0.0f, 2.0f)]
		private float SurpriseDashChancePerSecond = 0.05f;
	[SerializeField]
		private float MaxSurpriseWaitTime = 7.0f;
	
	public float GetSurpriseDashChance() {
		// Per-second chance times the fixed step: 0.05 at a 0.02 s step gives 0.001 per roll.
		return SurpriseDashChancePerSecond * Time.fixedDeltaTime;
	}
	
	public float GetMaxSurpriseWaitTime() {
		return MaxSurpriseWaitTime;
	}
	
	/**
	 * CALLOUT
	 */
	
	[Header("Callout")]
	[SerializeField][Range(0.0f, 2.0f)]
		private float CalloutChancePerSecond = 0.05f;
	[SerializeField]
		private float CalloutWaitTime = 6.5f;
	[SerializeField]
		private FloatRange CalloutPropogateTimeRange = new FloatRange(0.7f, 2);
	[SerializeField]
		private int MinDinosForCallout = 3;
	[SerializeField]
		private float CalloutCooldownTime = 15.0f;
		/// <summary>
		/// Static, so one raptor's callout starts the cooldown for every raptor. Negative infinity
		/// lets the first callout pass the cooldown check.
		/// </summary>
		private static float LastCalloutTime = float.NegativeInfinity;
	
	public float GetCalloutChance() {
		return CalloutChancePerSecond * Time.fixedDeltaTime;
	}
	
	/// <summary>
	/// Requires all four: outside the Stalker zone, enough active dinos as LaneManager counts them,
	/// no callout already running from this raptor, and the shared cooldown elapsed.
	/// </summary>
	public bool CanCallout() {
		return !LaneManager.Instance.IsInZone(transform.position, TensionZone.Stalker)
			&& LaneManager.Instance.GetActiveDinos().Count >= MinDinosForCallout
			&& ActiveCalloutRoutine == null
			&& Time.time - LastCalloutTime > CalloutCooldownTime;
	}
	
	private Coroutine ActiveCalloutRoutine;
	
	public void DoCallout() {
		LastCalloutTime = Time.time;
		ActiveCalloutRoutine = StartCoroutine(CalloutRoutine());
	}
	
	private IEnumerator CalloutRoutine() {
		animator.SetTrigger("Callout");
		
		GetPhysics().ChangeState(PhysicsStateType.TensionWait, new TensionEnemyWaitStateParams(CalloutWaitTime));
		
		// Each other dino gets its own delay from CalloutPropogateTimeRange, 0.7 to 2 s by
		// default. A timer shared by all of them advances each frame, and a dino fires once the
		// timer reaches its delay.
		List<TensionGroundEnemy> DinosToPropogate = LaneManager.Instance.GetActiveDinos()
			.Where(d => d != this).ToList();
		Dictionary<TensionGroundEnemy, float> DinoToPropogateTimesMap = new Dictionary<TensionGroundEnemy, float>();
		for (int i = 0; i < DinosToPropogate.Count; i++) {
			DinoToPropogateTimesMap.Add(DinosToPropogate[i], CalloutPropogateTimeRange.Random);
		}
		float PropogateTimer = 0.0f;
		while (DinosToPropogate.Count > 0) {
			PropogateTimer += Time.deltaTime;
			
			for (int i = 0; i < DinosToPropogate.Count; i++) {
				TensionGroundEnemy Dino = DinosToPropogate[i];
				
				// Unity's null check treats a destroyed dino as false, so it is dropped and the
				// loop can still end.
				if (!Dino) {
					DinoToPropogateTimesMap.Remove(Dino);
					DinosToPropogate.Remove(Dino);
					continue;
				}
				else if (DinoToPropogateTimesMap[Dino] <= PropogateTimer) {
					Dino.animator.SetTrigger("Callout");
					
					Dino.GetPhysics().ChangeState(PhysicsStateType.TensionWait,
					                              new TensionEnemyWaitStateParams(CalloutWaitTime));
					
					DinoToPropogateTimesMap.Remove(Dino);
					DinosToPropogate.Remove(Dino);
				}
			}
			
			yield return null;
		}
		
		// Clearing the handle lets CanCallout pass again once every dino has been handled.
		ActiveCalloutRoutine = null;
	}
	
	/**
	 * WAVE MANAGER
	 */
	
	public override WaveEnemyType GetAssociatedWaveEnemyType() {
		return WaveEnemyType.Raptor;
	}
	
	/**
	 * ENTITY
	 */
	
	private void PlayCalloutSound() {
		AudioManager.PlaySound("RaptorCallout", transform);
	}
	
	protected override void OnHealthReachedZero() {
		GetPhysics().ChangeState(PhysicsStateType.TensionGoDie, null);
	}
}
