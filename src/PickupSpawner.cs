/*
 * Spawns a single pickup once, at the spawner's exact position rather than a scattered point,
 * snapped to the ground beneath it and given a random yaw.
 */
using System;
using UnityEngine;

public class PickupSpawner : ElementSpawner
{
    [SerializeField] Pickup PickupPrefab;

    public Pickup SpawnPickup()
    {
        // Done is the flag inherited from ElementSpawner, so later calls return null.
        if (!Done)
        {
            Done = true;

            Pickup SpawnedEnt = Instantiate(PickupPrefab);

            Vector3 Pos = transform.position;
            // If the raycast misses, the pickup keeps the spawner's own height and a warning is
            // logged.
            Physics.Raycast(Pos, Vector3.down, out GroundHit, Mathf.Infinity, GroundLayer);
            if (GroundHit.transform)
            {
                Pos.y = GroundHit.point.y;
            }
            else
            {
                Debug.LogWarning("no ground for spawn: " + SpawnedEnt.gameObject.name);
            }
            SpawnedEnt.transform.position = Pos;
            SpawnedEnt.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(-180.0f, 180.0f), 0);

            return SpawnedEnt;
        }
        else
        {
            return null;
        }
    }
}
