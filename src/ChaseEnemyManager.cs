using UnityEngine;

/// <summary>
/// The chase level's settings for what it spawns: the layers spawners drop their dinos and pickups
/// onto.
/// </summary>
public class ChaseEnemyManager : Singleton<ChaseEnemyManager>
{
    public LayerMask GroundCollisionMask;
}
