/*
 * Becomes true when the StunBaton found at initialization has zero charges and no active light
 * orb.
 */
using UnityEngine;

public class StunBatonDepletedTracker : GameEventTracker {

	private StunBaton baton;

	public override void InitializeEventTracker() {
		baton = FindObjectOfType<StunBaton>();
	}

	public override void UpdateEventTracker() {
		if( baton.GetChargeCount() == 0 && baton.HasActiveLightOrb() == false ) {
			EventHappened = true;
		}
	}

}
