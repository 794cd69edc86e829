/*
 * Runs turret-terror waves. SpawnNextWave starts Waves in order and stops after the last one, with
 * no endless wrap. Each wave coroutine plays the start event, spawns entries in order with a
 * random cooldown between them, waits until none of its spawned enemies remain, plays the end
 * event and may start the next wave itself. Aggression is the fraction of the current wave's
 * enemies already gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TurretTerrorWaveManager : WaveManager
{
	public bool Debug_StartWave;
	public int Debug_StartWaveNumber;

	private Coroutine ActiveSpawnWaveRoutine;

	/// <summary>
	/// Enemies still counted as alive. Destroyed entries are pruned each frame, and an IRex leaves
	/// on its first hit reaction.
	/// </summary>
	private List<Enemy> SpawnedEnemies = new List<Enemy>();

	[SerializeField]
	private TurretTerrorWaveData[] Waves = new TurretTerrorWaveData[0];
	private float PercentWaveEnemiesLeft = 1f;

	private void Awake()
	{}

	public override WaveData[] GetWaveData()
	{ return Waves; }

	protected override void ClearWaveData()
	{ Waves = new TurretTerrorWaveData[0]; }

	public override void SpawnNextWave()
	{
		// The post-increment means wave 0 runs first; once CurrentWave reaches Waves.Length,
		// further calls do nothing.
		if (CurrentWave < Waves.Length)
		{ SpawnWave(Waves[CurrentWave++]); }
	}

	public void SpawnWave(WaveData InWave)
	{
		// Starting a wave stops any running one, dropping its remaining spawns and its end event.
		if (ActiveSpawnWaveRoutine != null)
		{ StopCoroutine(ActiveSpawnWaveRoutine); }

		ActiveSpawnWaveRoutine = StartCoroutine(SpawnWaveRoutine(InWave as TurretTerrorWaveData));
	}

	private bool IsEnemySingleton(WaveEnemyType InType)
	{ return InType == WaveEnemyType.IRex; }

	private Enemy SpawnEnemy(TurretTerrorWaveEnemyData InData)
	{
		WaveEnemyType Type = InData.EnemyType;
		Enemy EnemyPrefab = GetWaveEnemyPrefab(Type);
		Enemy Result = null;
		// An IRex already in the scene is reused; a new one is instantiated only if none is found.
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
		SpawnedEnemies.Add(Result);

		SpawnPoint SpawnPoint = InData.OverrideSpawnPoint;
		// A random registered spawn point is used only when the entry has no override.
		if (SpawnPoint == null)
		{ SpawnPoint = WadeUtils.Random(SpawnPoints); }

		Result.transform.position = SpawnPoint.transform.position;
		Result.transform.rotation = SpawnPoint.transform.rotation;

		if (IsEnemySingleton(Type))
		{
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

			if (Result is TurretTerrorGroundEnemy)
			{
				TurretTerrorGroundEnemy Ground = (TurretTerrorGroundEnemy)Result;
				Ground.Courage = InData.StartCourage;

				// Find Ground 
				Physics.Raycast(SpawnLocation, -Vector3.up, out GroundStickRayHitInfo, Mathf.Infinity, GroundStickLayer, QueryTriggerInteraction.Ignore);
				if (GroundStickRayHitInfo.transform)
				{ SpawnLocation = GroundStickRayHitInfo.point; }
			}

			Result.transform.position = SpawnLocation;

			Vector3 PlayerPos = GameController.GetLeadCamera().transform.position;
			// The flattened direction makes the enemy yaw toward the camera without pitching.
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
	
	private IEnumerator SpawnWaveRoutine(TurretTerrorWaveData Wave)
	{
		yield return Wave.DoStartEvent(this);

		TurretTerrorWaveEnemyData[] ActiveWaveEnemyData = (TurretTerrorWaveEnemyData[])Wave.GetWaveEnemyData();
		// Reset after the start event, so aggression stays 0 until enemies begin to go.
		PercentWaveEnemiesLeft = 1f;

		for (int i = 0; i < ActiveWaveEnemyData.Length; ++i)
		{
			SpawnEnemy(ActiveWaveEnemyData[i]);

			FloatRange SpawnCooldown = Wave.GetSpawnCooldownTimeRange();
			yield return new WaitForSeconds(SpawnCooldown.Random);
		}

		while (SpawnedEnemies.Count > 0)
		{
			yield return null;

			for (int i = 0; i < SpawnedEnemies.Count; ++i)
			{
				// Destroyed Unity objects test false; stepping i back rechecks the element shifted
				// into this slot.
				if (!SpawnedEnemies[i])
				{ SpawnedEnemies.RemoveAt(i--); }
			}

			PercentWaveEnemiesLeft = (float)SpawnedEnemies.Count / ActiveWaveEnemyData.Length;
		}

		yield return Wave.DoEndEvent(this);
		// Cleared first, so a chained SpawnWave does not stop this running routine.
		ActiveSpawnWaveRoutine = null;

		if (Wave.AutoStartNextWave)
		{ SpawnNextWave(); }
	}

	/// <summary>
	/// Example: 3 of 12 left gives 1 − 0.25 = 0.75.
	/// </summary>
	public override float GetAggressionLevel()
	{ return 1f-PercentWaveEnemiesLeft; }
}
