/*
 * Becomes true the first time any ChaseEnemy reports jumping onto the vehicle, then unsubscribes
 * so later reports are ignored.
 */
using UnityEngine;

public class EnemyOnVehicleTracker : GameEventTracker {

	public override void InitializeEventTracker() {
		ChaseEnemy.OnVehicle += EnemyOnVehicle;
	}

	private void EnemyOnVehicle(ChaseEnemy Enemy, bool JumpedOn ) {

		if (JumpedOn == true) {
			ChaseEnemy.OnVehicle -= EnemyOnVehicle;
			EventHappened = true;
		}
	}
}
