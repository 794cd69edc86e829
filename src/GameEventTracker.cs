/*
 * Base for tutorial trigger conditions: subclasses set EventHappened, and callers poll
 * DidEventHappen after InitializeEventTracker and each UpdateEventTracker.
 */
using UnityEngine;

[System.Serializable]
public class GameEventTracker : ScriptableObject {

	protected bool EventHappened = false;

	public virtual void InitializeEventTracker() {
	
	}

	public virtual void UpdateEventTracker() {

	}

	public bool DidEventHappen() {
		return EventHappened;
	}

}
