using System;
using UnityEngine;

[System.Serializable]
// Just an override to add a little extra to the base wave enemy data
public class ChaseWaveEnemyData : WaveEnemyData
{
    public int StartHealth = -1;    // override start health. Use a value <= 0 to use default.
}

[Serializable]
public class ChaseWaveData : WaveData
{
    /// <summary>
    /// Returned by GetWaveEnemyData, so base wave code sees these entries including StartHealth.
    /// </summary>
    [SerializeField] ChaseWaveEnemyData[] WaveEnemies; // Since this uses a different start health system, we need to override 'WaveEnemyData'
    [Tooltip("Should the last wave be dismissed before this one begins?")]
    [SerializeField] public bool ClearPreviousWave = true;

    public override WaveEnemyData[] GetWaveEnemyData()
    {
        return WaveEnemies;
    }
}
