/*
 * Becomes true once WaitTime seconds of frame time have passed since InitializeEventTracker. A
 * WaitTime of zero or less never fires, because the countdown only runs while Timer is positive.
 */
using UnityEngine;

public class TimerTracker : GameEventTracker {

	public float WaitTime;
	
	private float Timer;
	
	public override void InitializeEventTracker() {
		Timer = WaitTime;
	}

	public override void UpdateEventTracker() {

		if( Timer > 0 ) {

			Timer -= Time.deltaTime;
			if( Timer <= 0 ) {
				EventHappened = true;
			}
		}
	}
}
