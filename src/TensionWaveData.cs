using System;
using UnityEngine;

[System.Serializable]
// Just an override to add a little extra to the base wave enemy data
public class TensionWaveEnemyData : WaveEnemyData
{
    /// <summary>
    /// Null means no override spawn point.
    /// </summary>
    public SpawnPoint OverrideSpawnPoint = null;
    public int StartCourage = 0;    // Get's to start with zero courage
}

[Serializable]
public class TensionWaveData : WaveData
{
    [Tooltip("These will spawn in the order defined here!")]
    [SerializeField] TensionWaveEnemyData[] WaveEnemies;

    /// <summary>
    /// Entries are returned unchanged, keeping the listed spawn order.
    /// </summary>
    public override WaveEnemyData[] GetWaveEnemyData()
    {
        return WaveEnemies;
    }
}
