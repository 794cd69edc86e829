/*
 * Raptor enemy that adds a surprise dash and a pack callout to the ground enemy. Chances are set
 * per second and converted to per-fixed-step odds for the approach state's dice rolls. A callout
 * puts this raptor into a wait state, then spreads the same wait to every other active dino after
 * a random delay each. A cooldown shared by all raptors limits how often callouts happen. At zero
 * health it switches its physics to the go-die state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class TurretTerrorRaptor : TurretTerrorGroundEnemy
{

	[Header("Surprise Dash")]
	[SerializeField]
	[Range(0, 2)]
	float SurpriseDashChancePerSecond= 0.05f;
	[SerializeField]
	float MaxSurpriseWaitTime = 7.0f;
	
	[Header("Callout")]
	[SerializeField]
	[Range(0, 2)]
	float CalloutChancePerSecond= 0.05f;
	[SerializeField]
	float CalloutWaitTime = 6.5f;
	[SerializeField]
	FloatRange CalloutPropogateTimeRange = new FloatRange(0.7f, 2f);
	[SerializeField]
	int MinDinosForCallout = 3;
	[SerializeField]
	float CalloutCooldownTime = 15f;

	Coroutine ActiveCalloutRoutine;
	/// <summary>
	/// Static, so one raptor's callout starts the cooldown for every raptor.
	/// </summary>
	static float LastCalloutTime = float.NegativeInfinity;

	public override WaveEnemyType GetAssociatedWaveEnemyType()
	{
		return WaveEnemyType.Raptor;
	}

	public float GetSurpriseDashChance()
	{
		// Turns a per-second chance into a per-step one: 0.05 × 0.02 s = 0.001.
		return SurpriseDashChancePerSecond * Time.fixedDeltaTime;
	}

	public float GetMaxSurpriseWaitTime()
	{
		return MaxSurpriseWaitTime;
	}

	public float GetCalloutChance()
	{
		return CalloutChancePerSecond * Time.fixedDeltaTime;
	}

	public bool CanCallout()
	{
		// Needs all four conditions: outside the Stalker ring, at least MinDinosForCallout active
		// dinos (this one included), no callout already running, and the shared cooldown elapsed.
		return !Singleton<TurretTerrorLaneManager>.Instance.IsInZone(transform.position, TurretTerrorZone.Stalker) && Singleton<TurretTerrorLaneManager>.Instance.GetActiveDinos().Count >= MinDinosForCallout && ActiveCalloutRoutine == null && Time.time - LastCalloutTime > CalloutCooldownTime;
	}

	public void DoCallout()
	{
		// The timestamp is set before the routine starts, so the cooldown counts from when the
		// callout begins.
		LastCalloutTime = Time.time;

		ActiveCalloutRoutine = StartCoroutine(CalloutRoutine());
	}

	IEnumerator CalloutRoutine()
	{
		animator.SetTrigger("Callout");
		GetPhysics().ChangeState(PhysicsStateType.TurretTerrorWait, new TurretTerrorEnemyWaitStateParams(CalloutWaitTime));

		// Takes a snapshot of the other dinos at callout time, each given its own delay from
		// CalloutPropogateTimeRange.
		List<TurretTerrorGroundEnemy> DinosToPropogate = Singleton<TurretTerrorLaneManager>.Instance.GetActiveDinos().Where(d=>d != this).ToList();
		Dictionary<TurretTerrorGroundEnemy, float> DinoToPropogateTimesMap = new Dictionary<TurretTerrorGroundEnemy, float>();
		for(int I = 0; I < DinosToPropogate.Count; I++)
		{
			DinoToPropogateTimesMap.Add(DinosToPropogate[I], CalloutPropogateTimeRange.Random);
		}

		float PropogateTimer = 0;
		while(DinosToPropogate.Count > 0)
		{
			PropogateTimer += Time.deltaTime;
			for(int I = 0; I < DinosToPropogate.Count; I++)
			{
				TurretTerrorGroundEnemy Dino = DinosToPropogate[I];
				// A destroyed dino compares equal to null and is dropped without being triggered.
				if(Dino == null)
				{
					DinoToPropogateTimesMap.Remove(Dino);
					DinosToPropogate.Remove(Dino);
					continue;
				}

				if(DinoToPropogateTimesMap[Dino] <= PropogateTimer)
				{
					Dino.animator.SetTrigger("Callout");
					Dino.GetPhysics().ChangeState(PhysicsStateType.TurretTerrorWait, new TurretTerrorEnemyWaitStateParams(CalloutWaitTime));
					DinoToPropogateTimesMap.Remove(Dino);
					DinosToPropogate.Remove(Dino);
					continue;
				}
			}

			yield return null;
		}

		// Clearing the handle lets CanCallout pass again once the cooldown is over.
		ActiveCalloutRoutine = null;
	}

	void PlayCalloutSound()
	{
		AudioManager.PlaySound("RaptorCallout", transform);
	}


	protected override void OnHealthReachedZero()
	{
		GetPhysics().ChangeState(PhysicsStateType.TurretTerrorGoDie);
	}
}
