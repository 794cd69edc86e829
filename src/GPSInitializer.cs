/*
 * Waits until a ChaseVehicle instance exists and its GPS is not initialized. It then hands over
 * this level's GPS data and destroys its own GameObject.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.Events;

public class GPSInitializer : MonoBehaviour
{
	[SerializeField]
	private GPSData LevelGPSData;

	void Start()
	{		
		StartCoroutine(VehicleEnableWaitRoutine());
	}

	private IEnumerator VehicleEnableWaitRoutine()
	{
		CustomYieldInstruction ChaseVehicleNullCheck = new WaitUntil(() => ChaseVehicle.Instance != null);
		// The lambda reads Instance only when polled, which happens after the first wait has
		// passed.
		CustomYieldInstruction GPSNullCheck = new WaitUntil(() => !ChaseVehicle.Instance.IsGPSInitialized());

		yield return ChaseVehicleNullCheck;
		yield return GPSNullCheck;
		
		ChaseVehicle.Instance.SetGPSData(LevelGPSData);

		Destroy(gameObject);
	}
}
