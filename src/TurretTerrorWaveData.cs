/*
 * Serializable wave data for turret-terror mode. Each enemy entry can override its spawn point and
 * set a starting courage, and a wave lists its entries in spawn order.
 */
using UnityEngine;

[System.Serializable]
public class TurretTerrorWaveEnemyData : WaveEnemyData
{
	public SpawnPoint OverrideSpawnPoint;
	public int StartCourage;
}

[System.Serializable]
public class TurretTerrorWaveData : WaveData
{
	[Tooltip("These will spawn in the order defined here!")]
	[SerializeField] private TurretTerrorWaveEnemyData[] WaveEnemies;
	
	public override WaveEnemyData[] GetWaveEnemyData()
	{ return WaveEnemies; }
}
