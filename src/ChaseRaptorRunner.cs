/*
 * A chase runner whose associated wave enemy type is Raptor.
 */
using UnityEngine;

public class ChaseRaptorRunner : ChaseRunner
{
    public override WaveEnemyType																GetAssociatedWaveEnemyType()
    {
        return WaveEnemyType.Raptor;
    }
}
