/*
 * Plays the climb voice line once, when any ChaseEnemy first reports being on a vehicle, then
 * destroys itself and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class ClimbVOTrigger : MonoBehaviour
{
	[SerializeField]
	private PlayVO ClimbVO;

	void Start()
	{
		ChaseEnemy.OnVehicle += EnemyOnVehicleListener;
	}

	void OnDestroy()
	{
		ChaseEnemy.OnVehicle -= EnemyOnVehicleListener;
	}

	private void EnemyOnVehicleListener(ChaseEnemy enemy, bool on)
	{
		if (on)
		{
			ClimbVO.TriggerPlayMediumPriority();
			Destroy(gameObject);
		}
	}
}
