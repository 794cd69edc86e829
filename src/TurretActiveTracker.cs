/*
 * Becomes true on the first update in which the assigned turret reports deployed.
 */
using UnityEngine;

public class TurretActiveTracker : GameEventTracker {

	public TurretController turret;
	
	public override void UpdateEventTracker() {
		if (turret.deployed) {
			EventHappened = true;
		}
	}
}
