/*
 * Base for one enemy entry in a wave, holding only its enemy type.
 */
using UnityEngine;

public abstract class WaveEnemyData
{
	public WaveEnemyType EnemyType;
}
