/*
 * Becomes true when the StunBaton found by InitializeEventTracker holds at least RechargedTo
 * charges (default 1). It logs "Recharged" on every update that meets this.
 */
using UnityEngine;

public class StunBatonRechargedTracker : GameEventTracker {

	private StunBaton baton;
	public int RechargedTo = 1;

	public override void InitializeEventTracker() {
		Debug.Log("Initializing StunBatonRechargedTracker");
		baton = FindObjectOfType<StunBaton>();
	}
	
	public override void UpdateEventTracker() {
		if( baton.GetChargeCount() >= RechargedTo ) {
			Debug.Log("Recharged");
			EventHappened = true;
		}
	}
}
