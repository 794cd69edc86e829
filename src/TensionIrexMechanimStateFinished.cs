/*
 * Tells the TensionIrex component on the animator's object that the configured state has finished.
 * In NotifyOnFinish mode it reports once, when the state's normalized time first reaches 1. In
 * NotifyOnExit mode, the default, it reports each time the state is exited. _Notified limits the
 * finish report to one per visit and is cleared on every exit, so the next entry can report again.
 */
using UnityEngine;

public class TensionIrexMechanimStateFinished : StateMachineBehaviour {
	private enum NotifyMode {
		NotifyOnFinish,
		NotifyOnExit
	}
	
	[SerializeField]
	private TensionIrexState _StateObserved;
	private bool _Notified = false;
	[SerializeField]
	private NotifyMode _Mode = NotifyMode.NotifyOnExit;
	
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// normalizedTime keeps counting past 1 on looping states, so without the _Notified guard
		// this would report every frame after the first loop.
		if (_Mode == NotifyMode.NotifyOnFinish && !_Notified && stateInfo.normalizedTime >= 1.0f) {
			GameObject GO = animator.gameObject;
			TensionIrex Irex = GO.GetComponent<TensionIrex>();
			if (Irex != null)
			{
				Irex.NotifyMechanimStateFinished(_StateObserved);
			}
			else {
				LogMissingController();
			}
			_Notified = true;
		}
	}
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (_Mode == NotifyMode.NotifyOnExit) {
			GameObject GO = animator.gameObject;
			TensionIrex Irex = GO.GetComponent<TensionIrex>();
			if (Irex != null)
			{
				Irex.NotifyMechanimStateFinished(_StateObserved);
			}
			else {
				LogMissingController();
			}
		}
		_Notified = false;
	}
	
	private void LogMissingController() {
		Debug.LogWarning("TensionIrexMechanimStateFinished used, but the animator was not attached to an object with a TensionIrex. Fix that!");
	}
}
