/*
 * A single tutorial step on a GameObject. It waits idle until started, then each frame updates its
 * GameEventTracker list and finishes once every tracker has reported its event. Starting plays the
 * TutorialStartWhimsy list and finishing plays the TutorialEndWhimsy list. A prompt with a
 * non-empty GlobalTutorialName registers with TutorialManager in Start and reports its starts and
 * ends there, so prompts sharing a name can be capped, stopped or started together; an empty name
 * leaves the prompt on its own.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Either reference may be left null; null references are skipped.
/// </summary>
[System.Serializable]
public struct TutorialAction {
	public GameObject ObjectToEnable;
	public GameObject ObjectToDisable;

	public void TriggerAction() {
		if( ObjectToEnable != null ) {
			ObjectToEnable.SetActive( true );
		}
		if( ObjectToDisable != null ) {
			ObjectToDisable.SetActive( false );
		}
	}
}

public class TutorialPrompt : MonoBehaviour {

	public string GlobalTutorialName;
	public bool AutoStartTutorial;

	private eTutorialState TutorialState;
	private bool IsRegistered;

	[HideInInspector]
	public List<GameEventTracker> TutorialTriggerEvents = new List<GameEventTracker>();

	public List<WhimsyParameters> TutorialStartWhimsy = new List<WhimsyParameters>();
	public List<WhimsyParameters> TutorialEndWhimsy = new List<WhimsyParameters>();

	#region Unity Overrides
	/// <summary>
	/// The state is set to Idle before registering, because registering into an active tutorial
	/// calls StartTutorial immediately.
	/// </summary>
	void Start () {
		TutorialState = eTutorialState.Idle;
		RegisterTutorial();
	}

	/// <summary>
	/// Finished and Stopped prompts do nothing here. An idle auto-start prompt retries
	/// StartTutorial every frame, so it stays idle while its tutorial's finish limit is used up.
	/// </summary>
	void Update () {
		switch( TutorialState ) {
			case eTutorialState.MatchingTutorialAction:
				CheckTutorialTriggers();
				break;

			case eTutorialState.Idle:
				if( AutoStartTutorial ) {
					StartTutorial();
				}
				break;
		}
	}
	#endregion

	#region Tutorial Triggers
	private void InitializeTutorialTriggers() {
		for( int Index = 0; Index < TutorialTriggerEvents.Count; Index++) {
			if( TutorialTriggerEvents[Index] != null ) {
				TutorialTriggerEvents[Index].InitializeEventTracker();
			}
		}
	}	
	#endregion

	#region Trigger Actions
	/// <summary>
	/// All trackers must report their events in the same pass, and the loop returns at the first
	/// one that has not. Trackers after that one are not updated that frame. An empty list finishes
	/// on the first matching frame.
	/// </summary>
	private void CheckTutorialTriggers() {
		
		if( TutorialTriggerEvents.Count > 0 ) {
			for( int Index = 0; Index < TutorialTriggerEvents.Count; Index++) {
				TutorialTriggerEvents[Index].UpdateEventTracker();
				if( TutorialTriggerEvents[Index].DidEventHappen() == false ) {
					return;
				}
			}
		}
		
		TutorialCriteriaSatisfied();
	}

	private void TriggerWhimsy( List<WhimsyParameters> InWhimsyParams ) {
		for( int Index = 0; Index < InWhimsyParams.Count; Index++) {
			if( InWhimsyParams[Index] != null ) {
				InWhimsyParams[Index].HandleWhimsyEvent( gameObject, this );
			}
		}
	}

	protected void OnTutorialStarted() {
		TriggerWhimsy( TutorialStartWhimsy );
	}

	/// <summary>
	/// A finished or stopped prompt can start again, with its trackers reinitialized. Because
	/// finishing unregisters it, the manager is not told about such a restart.
	/// </summary>
	public void StartTutorial() {

		if( TutorialManager.Instance.CanFinishGlobalTutorial( this ) == false ) {
			return;
		}

		// A prompt that is already matching is left alone, so repeated calls neither reset its
		// trackers nor replay the start whimsy.
		if( TutorialState != eTutorialState.MatchingTutorialAction ) {
			InitializeTutorialTriggers();
			TutorialState = eTutorialState.MatchingTutorialAction;
			
			if( IsRegistered && IsGlobalTutorial() ) {
				TutorialManager.Instance.OnGlobalTutorialStarted(this);
			}
			OnTutorialStarted();
		}
	}

	protected void OnTutorialCriteriaSatisfied() {

		TriggerWhimsy( TutorialEndWhimsy );
	}
	
	/// <summary>
	/// Setting Finished first keeps the manager's stop pass from stopping this prompt.
	/// Unregistering last means the manager still finds the prompt while handling the end.
	/// </summary>
	private void TutorialCriteriaSatisfied() {

		TutorialLog.Log("TutorialPrompt", "TutorialCriteriaSatisfied", GlobalTutorialName + " " + gameObject.name);
		TutorialState = eTutorialState.Finished;

		if( IsRegistered && IsGlobalTutorial() ) {
			TutorialManager.Instance.OnGlobalTutorialEnded(this);
		}
		OnTutorialCriteriaSatisfied();
		UnRegisterTutorial();
	}
	#endregion

	public bool IsActive() {
		return TutorialState == eTutorialState.MatchingTutorialAction;
	}

	/// <summary>
	/// The manager calls this from its backward loop; unregistering removes the prompt from that
	/// loop's list.
	/// </summary>
	public void StopTutorial() {
		TutorialState = eTutorialState.Stopped;
		UnRegisterTutorial();
	}
	
	private void OnDestroy(){
		// The manager may already be gone when the scene unloads.
		if( TutorialManager.Instance != null ) {
			UnRegisterTutorial();
		}
	}
	
	private bool IsGlobalTutorial() {
		return string.IsNullOrEmpty( GlobalTutorialName ) == false;
	}

	/// <summary>
	/// IsRegistered keeps a prompt from being added twice. Standalone prompts never register.
	/// </summary>
	private void RegisterTutorial() {
		if( IsRegistered == false && IsGlobalTutorial() ) {
			IsRegistered = true;
			TutorialManager.Instance.RegisterGlobalTutorial( this );	
		}
	}

	private void UnRegisterTutorial() {
		if( IsRegistered && IsGlobalTutorial() ) {
			IsRegistered = false;
			TutorialManager.Instance.UnRegisterGlobalTutorial( this );	
		}
	}
}
