/*
 * Whenever a rigidbody carrying a ChaseVehicle enters, asks each listed PickupSpawner to spawn a
 * pickup. TriggerDone is never set here, so every entry spawns again.
 */
using UnityEngine;

public class ChasePickupSpawnTrigger : ChaseTrigger 
{

    [SerializeField]
    private PickupSpawner[] PickupSpawners;

    protected override void OnTriggerEnter(Collider HitCollider)
    {
        if (HitCollider.attachedRigidbody)
        {
            ChaseVehicle ChaseVehicle = HitCollider.attachedRigidbody.GetComponent<ChaseVehicle>();
            if (ChaseVehicle)
            {
                for (int PickupSpawnerIndex = 0; PickupSpawnerIndex < PickupSpawners.Length; PickupSpawnerIndex++)
                {
                    // Null slots and spawners whose object is inactive in the hierarchy are
                    // skipped.
                    if (PickupSpawners[PickupSpawnerIndex] != null && PickupSpawners[PickupSpawnerIndex].gameObject.activeInHierarchy)
                    {
                        PickupSpawners[PickupSpawnerIndex].SpawnPickup();
                    }
                }
            }
        }
    }
}
