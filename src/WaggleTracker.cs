/*
 * Becomes true on the first waggle in TrackedDirection, or on any waggle when TrackedDirection is
 * EWD_Any, then unsubscribes so later waggles are ignored.
 */
using UnityEngine;

public class WaggleTracker : GameEventTracker {

	public InputEvents.EWaggleDirection TrackedDirection;
	
	public override void InitializeEventTracker() {
		InputEvents.WaggleDetected += WaggleDetected;
	}

	private void WaggleDetected(InputEvents.EWaggleDirection InDirection) {

		if (TrackedDirection == InputEvents.EWaggleDirection.EWD_Any || InDirection == TrackedDirection ) {
			InputEvents.WaggleDetected -= WaggleDetected;
			EventHappened = true;
		}
	}
}
