/*
 * Runs tension-mode waves. SpawnNextWave takes the next entry in Waves and, in endless mode, wraps
 * back to the last EndlessWaveCycle waves once the list is used up. Each wave runs as one
 * coroutine: it plays its start event, spawns its enemies in order with a random cooldown between
 * them, waits until every spawned enemy is gone, plays its end event and may chain the next wave.
 * Aggression rises from 0 toward 1 as the share of the wave's enemies still alive falls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TensionWaveManager : WaveManager
{
	public bool Debug_StartOnLastWave;
	private Coroutine ActiveSpawnWaveRoutine;

	/// <summary>
	/// Enemies spawned and still counted as alive. Entries leave when destroyed or, for IRex, on
	/// its first hit reaction.
	/// </summary>
	private List<Enemy> SpawnedEnemies = new List<Enemy>();

	[Tooltip("Number of waves to repeat at the end of the waves list")]
	[SerializeField]
	private int EndlessWaveCycle = 3;
	[SerializeField]
	private TensionWaveData[] Waves = new TensionWaveData[0];

	private float PercentWaveEnemiesLeft = 1f;

	private void Awake()
	{}

	public override WaveData[] GetWaveData()
	{ return Waves; }

	protected override void ClearWaveData()
	{ Waves = new TensionWaveData[0]; }

	public override void SpawnNextWave()
	{
		GameStateBase State = GameStateManager.GetCurrentState();

		// Endless mode jumps back near the end. Example: 10 waves and a cycle of 3 restart at
		// index 7, replaying indices 7 to 9; Max keeps short lists at 0.
		if (CurrentWave >= Waves.Length && State.IsEndless())
		{ CurrentWave = Mathf.Max(0, Waves.Length - EndlessWaveCycle); }

		// Outside endless mode, calls do nothing once every wave has been used.
		if (CurrentWave < Waves.Length)
		{ SpawnWave(Waves[CurrentWave++]); }
	}

	public void SpawnWave(WaveData InWave)
	{
		// Only one wave routine runs at a time. Starting a new wave cancels the one in progress,
		// including its pending spawns and end event.
		if (ActiveSpawnWaveRoutine != null)
		{ StopCoroutine(ActiveSpawnWaveRoutine); }

		ActiveSpawnWaveRoutine = StartCoroutine(SpawnWaveRoutine(InWave as TensionWaveData));
	}

	private bool IsEnemySingleton(WaveEnemyType InType)
	{ return InType == WaveEnemyType.IRex; }

	private Enemy SpawnEnemy(TensionWaveEnemyData InData)
	{
		WaveEnemyType Type = InData.EnemyType;
		Enemy EnemyPrefab = GetWaveEnemyPrefab(Type);
		Enemy Result = null;
		// Looks for an existing object of the prefab's exact runtime type and falls through to
		// instantiation if none is found.
		if (IsEnemySingleton(Type))
		{
			System.Type SingletonType = EnemyPrefab.GetType();
			Result = FindObjectOfType(SingletonType) as Enemy;
		}

		if (Result == null)
		{
			Result = GameObject.Instantiate(EnemyPrefab);
			if (Result == null)
			{ return null; }
		}
		// Added before positioning, so the wave counts this enemy as alive.
		SpawnedEnemies.Add(Result);

		SpawnPoint SpawnPoint = InData.OverrideSpawnPoint;
		// The entry's override wins; otherwise a random registered spawn point is used.
		if (SpawnPoint == null)
		{ SpawnPoint = WadeUtils.Random(SpawnPoints); }

		Result.transform.position = SpawnPoint.transform.position;
		Result.transform.rotation = SpawnPoint.transform.rotation;

		if (IsEnemySingleton(Type))
		{
			// The first hit reaction removes it from the alive list, so the wave can end without
			// the IRex being destroyed.
			Result.OnHitReact += new Enemy.EnemyStateEvent(HitReactCallback);

			if (Type == WaveEnemyType.IRex)
			{
				TensionIrex Irex = Result as TensionIrex;
				Irex.NotifyWaveSignal();
			}
		}
		else
		{
			Vector3 SpawnLocation = SpawnPoint.transform.position;

			if (Result is TensionGroundEnemy)
			{
				TensionGroundEnemy Ground = (TensionGroundEnemy)Result;
				Ground.Courage = InData.StartCourage;

				// Find Ground 
				Physics.Raycast(SpawnLocation, -Vector3.up, out GroundStickRayHitInfo, Mathf.Infinity, GroundStickLayer, QueryTriggerInteraction.Ignore);
				if (GroundStickRayHitInfo.transform)
				{ SpawnLocation = GroundStickRayHitInfo.point; }
			}

			Result.transform.position = SpawnLocation;

			Vector3 PlayerPos = GameController.GetLeadCamera().transform.position;
			// Y is zeroed so the enemy turns to face the camera horizontally without tilting.
			Vector3 Dir = WadeUtils.SetY(PlayerPos - Result.transform.position, 0f).normalized;
			Result.transform.rotation = Quaternion.LookRotation(Dir);
		}

		return Result;
	}

	private void HitReactCallback(Enemy InEnemy)
	{
		InEnemy.OnHitReact -= new Enemy.EnemyStateEvent(HitReactCallback);
		SpawnedEnemies.Remove(InEnemy);
	}

	/// <summary>
	/// Example: 2 of 8 enemies left gives 0.25 remaining and an aggression of 0.75.
	/// </summary>
	public override float GetAggressionLevel()
	{ return 1f-PercentWaveEnemiesLeft; }

	private IEnumerator SpawnWaveRoutine(TensionWaveData Wave)
	{
		yield return Wave.DoStartEvent(this);

		TensionWaveEnemyData[] ActiveWaveEnemyData = (TensionWaveEnemyData[])Wave.GetWaveEnemyData();
		// Reset after the start event, so aggression reads 0 while a wave begins.
		PercentWaveEnemiesLeft = 1f;

		for (int i = 0; i < ActiveWaveEnemyData.Length; ++i)
		{
			TensionWaveEnemyData NextEnemyData = ActiveWaveEnemyData[i];
			SpawnEnemy(NextEnemyData);

			FloatRange SpawnCooldown = Wave.GetSpawnCooldownTimeRange();
			yield return new WaitForSeconds(SpawnCooldown.Random);
		}

		while (SpawnedEnemies.Count > 0)
		{
			yield return null;

			for (int i = 0; i < SpawnedEnemies.Count; ++i)
			{
				// Unity's overloaded ! is true for destroyed objects. The i-- keeps the index on
				// the element that shifted into the removed slot.
				if (!SpawnedEnemies[i])
				{ SpawnedEnemies.RemoveAt(i--); }
			}

			PercentWaveEnemiesLeft = (float)SpawnedEnemies.Count / ActiveWaveEnemyData.Length;
		}

		yield return Wave.DoEndEvent(this);
		// Cleared before chaining, so SpawnWave does not try to stop this routine while it is
		// still running.
		ActiveSpawnWaveRoutine = null;

		if (Wave.AutoStartNextWave)
		{ SpawnNextWave(); }
	}
}
