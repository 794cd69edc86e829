/*
 * Fires the UnityEvent list set in the inspector once, when a collider with an attached rigidbody
 * and a ChaseVehicle on its own object enters. It rearms when such a vehicle leaves.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(BoxCollider))]
public class ChaseBasicTrigger : ChaseTrigger
{
    [SerializeField]
    private UnityEvent Events;

    protected override void OnTriggerEnter(Collider HitCollider)
    {
        if (HitCollider.attachedRigidbody)
        {
			ChaseVehicle ChaseVehicle = HitCollider.gameObject.GetComponent<ChaseVehicle>();
            // TriggerDone blocks repeat invocations until OnTriggerExit clears it.
            if (ChaseVehicle && !TriggerDone)
            {				
				Events.Invoke();

                TriggerDone = true;
            }
        }
    }
	
	protected void OnTriggerExit(Collider HitCollider)
    {
        if (HitCollider.attachedRigidbody)
        {
            ChaseVehicle ChaseVehicle = HitCollider.gameObject.GetComponent<ChaseVehicle>();
            if (ChaseVehicle != null)
            {
				if(TriggerDone)
				{
                	TriggerDone = false;
				}
            }
        }
    }
}
