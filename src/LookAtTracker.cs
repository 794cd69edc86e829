/*
 * Becomes true once the ALPS head faces within MaxViewingAngle degrees of ObjectToTrack. It is
 * checked on each update and stays true afterwards.
 */
using UnityEngine;

public class LookAtTracker : GameEventTracker {

	public GameObject ObjectToTrack;
	public float MaxViewingAngle = 60.0f;

	public override void UpdateEventTracker() {

		Vector3 VectorToObject = ObjectToTrack.transform.position - GameController.GetAlpsHead().position;
		Vector3 HeadForward = GameController.GetAlpsHead().rotation * Vector3.forward;
		
		// Debug lines for the Scene view: green from head to object, red two units along the
		// head's forward direction.
		Debug.DrawLine(ObjectToTrack.transform.position, GameController.GetAlpsHead().position, Color.green);
		Debug.DrawLine(GameController.GetAlpsHead().position + (HeadForward * 2), GameController.GetAlpsHead().position, Color.red);
		
		// The test is strict: with the default of 60, an object 59 degrees off forward passes and
		// one at 60 does not.
		if( Vector3.Angle(HeadForward, VectorToObject) < MaxViewingAngle ) {
			EventHappened = true;
		}
	}
}
