/*
 * Spawns NumToSpawn copies of an enemy prefab once, each at a random point inside a sphere of
 * radius scale.x around the spawner, snapped to the ground below and given a random yaw.
 */
using UnityEngine;

public class EnemySpawner : ElementSpawner
{
    [SerializeField] Enemy EnemyPrefab;
    [SerializeField] int NumToSpawn = 1;

    public Enemy[] SpawnEnemies()
    {
        // Later calls return null rather than an empty array, so callers must check for it.
        if (!Done)
        {
            Done = true;

            Enemy[] SpawnedEnemies = new Enemy[NumToSpawn];
            for (int SpawnIndex = 0; SpawnIndex < NumToSpawn; ++SpawnIndex)
            {
                SpawnedEnemies[SpawnIndex] = Instantiate(EnemyPrefab);

                Vector3 Pos = transform.position + Random.insideUnitSphere * transform.localScale.x;
                // If the downward raycast hits nothing on the ground layer, Pos keeps its random
                // height and only a warning is logged.
                Physics.Raycast(Pos, Vector3.down, out GroundHit, Mathf.Infinity, GroundLayer);
                if (GroundHit.transform)
                {
                    Pos.y = GroundHit.point.y;
                }
                else
                {
                    Debug.LogWarning("no ground for spawn: " + SpawnedEnemies[SpawnIndex].gameObject.name);
                }
                SpawnedEnemies[SpawnIndex].transform.position = Pos;
                SpawnedEnemies[SpawnIndex].transform.rotation = Quaternion.Euler(0, Random.Range(-180.0f, 180.0f), 0);
            }

            return SpawnedEnemies;
        }
        else
        {
            return null;
        }
    }
}
