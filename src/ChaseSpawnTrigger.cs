/*
 * Empty abstract base that groups spawn triggers under ChaseTrigger.
 */
using UnityEngine;

public abstract class ChaseSpawnTrigger : ChaseTrigger
{
}
