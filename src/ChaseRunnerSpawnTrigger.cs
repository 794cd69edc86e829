/*
 * When a rigidbody carrying a ChaseVehicle enters, fires every usable EnemySpawner and hands that
 * vehicle to each ChaseRunner it returns. OnTriggerEnter only filters the collider and
 * SpawnEnemies does the work. No TriggerDone flag is used, so repeated entries fire again, limited
 * by each spawner's Done.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ChaseRunnerSpawnTrigger : ChaseSpawnTrigger
{
    [SerializeField]
    private EnemySpawner[] EnemySpawners;

    protected override void OnTriggerEnter(Collider HitCollider)
    {
        if (HitCollider.attachedRigidbody)
        {
            ChaseVehicle ChaseVehicle = HitCollider.attachedRigidbody.GetComponent<ChaseVehicle>();
            if (ChaseVehicle)
            {
                SpawnEnemies(ChaseVehicle);
            }
        }
    }

    private void SpawnEnemies(ChaseVehicle Vehicle)
    {
        for (int EnemySpawnerIndex = 0; EnemySpawnerIndex < EnemySpawners.Length; EnemySpawnerIndex++)
        {
            // Skips null entries, inactive spawners and spawners already reporting Done.
            if (EnemySpawners[EnemySpawnerIndex] != null && EnemySpawners[EnemySpawnerIndex].gameObject.activeInHierarchy && !EnemySpawners[EnemySpawnerIndex].Done)
            {
                Enemy[] SpawnedEnemies = EnemySpawners[EnemySpawnerIndex].SpawnEnemies();
                
                foreach(Enemy SpawnedEnemy in SpawnedEnemies)
                {
                    // Only ChaseRunner results get the vehicle; other Enemy types are left as
                    // spawned.
                    if (SpawnedEnemy is ChaseRunner)
                    {
                        ((ChaseRunner)SpawnedEnemy).SetChaseVehicle(Vehicle);
                    }
                }
            }
        }
    }
}
