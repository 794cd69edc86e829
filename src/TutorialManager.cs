/*
 * Tracks global tutorials, each shared by every TutorialPrompt that uses the same name. A
 * GlobalTutorialState is created for each name on first lookup, with the finish limit from
 * TutorialLimits; prompts register with it on start and unregister when done. Each prompt end
 * counts one finish. Once the limit is reached, every still-active prompt of that name is stopped,
 * and the prompts of the tutorial that TutorialTriggers links to it are started. Instance holds
 * the most recently awakened manager.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GlobalTutorialLimit {
	/// <summary>
	/// Matched against prompt names by exact string comparison.
	/// </summary>
	public string TutorialName;
	/// <summary>
	/// A negative value, as the default -1, sets no limit.
	/// </summary>
	public int MaxFinishes = -1;
}

[System.Serializable]
public class GlobalTutorialTrigger {
	/// <summary>
	/// When this tutorial reaches its finish limit, the prompts registered under
	/// StartingTutorialName are started. Only the first matching entry is used.
	/// </summary>
	public string EndingTutorialName;
	public string StartingTutorialName;
}

[System.Serializable]
public class GlobalTutorialState {

	public string TutorialName;
	public bool IsActive;
	
	private int FinishCount;
	/// <summary>
	/// Init overwrites this default. A tutorial with no limit entry also gets 1, so it finishes
	/// once.
	/// </summary>
	private int MaxFinishes = 1;
	
	/// <summary>
	/// Prompts currently registered under this name, in registration order.
	/// </summary>
	private List<TutorialPrompt> TutorialPrompts = new List<TutorialPrompt>();

	/// <summary>
	/// Marks the state active without touching other prompts.
	/// </summary>
	public void TutorialStarted() {
		IsActive = true;
	}
	
	public void AddPrompt( TutorialPrompt InTutorialPrompt ) {
		TutorialLog.Log("GlobalTutorialState", "AddPrompt", InTutorialPrompt.GlobalTutorialName );
		TutorialPrompts.Add( InTutorialPrompt );
	}

	/// <summary>
	/// Deactivates the tutorial when its last prompt leaves, even if the removed prompt was not in
	/// the list.
	/// </summary>
	public void RemovePrompt( TutorialPrompt InTutorialPrompt ) {
		TutorialLog.Log("GlobalTutorialState", "RemovePrompt", InTutorialPrompt.GlobalTutorialName );
		TutorialPrompts.Remove( InTutorialPrompt );
		
		if( IsActive && TutorialPrompts.Count == 0 ) {
			IsActive = false;
		}
	}
	
	public void  Init( string InTutorialName, GlobalTutorialLimit InLimit ) {
		TutorialLog.Log("GlobalTutorialState", "Init", InTutorialName );
		
		TutorialName = InTutorialName;
		SetMaxFinishes(InLimit);
	}

	private void SetMaxFinishes( GlobalTutorialLimit InLimit ) {
		if( InLimit == null ) {

			MaxFinishes = 1;
		}
		else {
			MaxFinishes = InLimit.MaxFinishes;
		}
	}
	
	/// <summary>
	/// Negative means no limit. With MaxFinishes 2, counts 0 and 1 pass and 2 fails; a MaxFinishes
	/// of 0 never passes.
	/// </summary>
	public bool CanFinishTutorial() {
		return MaxFinishes < 0 || FinishCount < MaxFinishes;
	}
	
	public bool CanStartTutorial() {
		return CanFinishTutorial();
	}
	
	/// <summary>
	/// Counts the finish first, then reports whether the limit is now reached. With the default of
	/// 1, the first finish returns true; with a negative limit it never does.
	/// </summary>
	public bool TutorialEnded() {
		FinishCount++;
		TutorialLog.Log("GlobalTutorialState", "TutorialEnded", TutorialName + " " + FinishCount );
		return !CanFinishTutorial();
	}
	
	/// <summary>
	/// Each prompt checks the finish limit itself, so the prompts of an exhausted tutorial stay
	/// idle; the state is marked active either way.
	/// </summary>
	public void StartGlobalTutorial() {
		TutorialLog.Log("GlobalTutorialState", "StartGlobalTutorial", TutorialName + " Count: " + TutorialPrompts.Count );

		for( int Index = 0; Index < TutorialPrompts.Count; Index++) {
			TutorialPrompts[Index].StartTutorial();
		}
		IsActive = true;
	}

	/// <summary>
	/// Only prompts that are currently matching are stopped; idle prompts stay registered.
	/// </summary>
	public void GlobalTutorialEnded() {
		TutorialLog.Log("GlobalTutorialState", "GlobalTutorialEnded", TutorialName );

		// Backwards, since StopTutorial removes the prompt from this list.
		for( int Index = TutorialPrompts.Count - 1; Index >= 0; Index--) {
			if( TutorialPrompts[Index].IsActive() ) {
				TutorialPrompts[Index].StopTutorial();
			}
		}
		IsActive = false;
	}
}

public class TutorialManager : MonoBehaviour {

	public static TutorialManager Instance;

	public List< GlobalTutorialLimit > TutorialLimits = new List<GlobalTutorialLimit>();
	public List< GlobalTutorialTrigger > TutorialTriggers = new List<GlobalTutorialTrigger>();

	private List<GlobalTutorialState> TutorialStates = new List<GlobalTutorialState>();

	/// <summary>
	/// The last manager to awaken becomes Instance; prompts need it to be set before their Start
	/// runs.
	/// </summary>
	private void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Clears Instance only if no later manager has replaced it.
	/// </summary>
	private void OnDestroy() {
		if( Instance == this ) {
			Instance = null;
		}
	}

	#region Interface
	/// <summary>
	/// Creates the tutorial's state if it does not yet exist, so asking about an unknown name never
	/// fails.
	/// </summary>
	public bool CanFinishGlobalTutorial( TutorialPrompt InTutorialPrompt ) {

		GlobalTutorialState TutorialState = GetTutorialState( InTutorialPrompt.GlobalTutorialName );
		return TutorialState.CanFinishTutorial();
	}

	public void OnGlobalTutorialStarted(TutorialPrompt InTutorialPrompt) {

		GlobalTutorialState TutorialState = GetTutorialState( InTutorialPrompt.GlobalTutorialName );
		TutorialState.TutorialStarted();

		TutorialLog.Log("TutorialManager", "OnGlobalTutorialStarted", InTutorialPrompt.GlobalTutorialName );
	}

	/// <summary>
	/// For example, with a limit of 1, the first prompt to end reaches the limit, the other active
	/// prompts of that name are stopped, and any linked tutorial starts. The reporting prompt has
	/// already left the matching state, so it is not stopped a second time.
	/// </summary>
	public void OnGlobalTutorialEnded( TutorialPrompt InTutorialPrompt ) {

		GlobalTutorialState TutorialState = GetTutorialState( InTutorialPrompt.GlobalTutorialName );
		if( TutorialState.TutorialEnded() ) {
			TutorialState.GlobalTutorialEnded();
			GlobalTutorialTrigger Trigger = GetTutorialTrigger( InTutorialPrompt.GlobalTutorialName );
			if( Trigger != null ) {
				// Creates the starting state if needed and marks it active, so prompts that
				// register later start immediately.
				GlobalTutorialState StartingTutorialState = GetTutorialState( Trigger.StartingTutorialName );
				StartingTutorialState.StartGlobalTutorial();
			}
		}
		TutorialLog.Log("TutorialManager", "OnGlobalTutorialEnded", InTutorialPrompt.GlobalTutorialName );
	}

	/// <summary>
	/// Starts the prompt at once if its tutorial is already active; this is how late-spawned
	/// prompts join a running tutorial.
	/// </summary>
	public void RegisterGlobalTutorial( TutorialPrompt InTutorialPrompt ) {
		GlobalTutorialState TutorialState = GetTutorialState( InTutorialPrompt.GlobalTutorialName );
		
		TutorialState.AddPrompt( InTutorialPrompt );
		TutorialLog.Log("TutorialManager", "RegisterGlobalTutorial", InTutorialPrompt.GlobalTutorialName );
		
		if( TutorialState.IsActive ) {
			InTutorialPrompt.StartTutorial();
		}
	}

	public void UnRegisterGlobalTutorial( TutorialPrompt InTutorialPrompt ) {
		GlobalTutorialState TutorialState = GetTutorialState( InTutorialPrompt.GlobalTutorialName );
		
		TutorialState.RemovePrompt( InTutorialPrompt );
		TutorialLog.Log("TutorialManager", "UnRegisterGlobalTutorial", InTutorialPrompt.GlobalTutorialName );
	}

	#endregion

	#region Helpers
	/// <summary>
	/// A linear search by name that never returns null: a missing state is created with its limit
	/// and kept for later lookups.
	/// </summary>
	private GlobalTutorialState GetTutorialState( string InTutorialName ) {

		// Find state
		for( int Index = 0; Index < TutorialStates.Count; Index++) {
			if( TutorialStates[Index].TutorialName == InTutorialName ) {
				return TutorialStates[Index];
			}
		}

		// Else create it.
		GlobalTutorialState NewState = new GlobalTutorialState();
		NewState.Init( InTutorialName, FindTutorialLimit( InTutorialName ) );
		TutorialStates.Add( NewState );

		TutorialLog.Log("TutorialManager", "GetTutorialState", "Create new Tutorial State: " + InTutorialName );
		return NewState;
	}

	/// <summary>
	/// Returns the first entry with this name, or null; Init treats null as a limit of 1.
	/// </summary>
	private GlobalTutorialLimit FindTutorialLimit( string InTutorialName ) {
		for( int Index = 0; Index < TutorialLimits.Count; Index++) {
			if( TutorialLimits[Index].TutorialName == InTutorialName ) {
				return TutorialLimits[Index];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the first trigger whose ending tutorial has this name, or null.
	/// </summary>
	private GlobalTutorialTrigger GetTutorialTrigger( string EndingTutorialName ) {
		for( int Index = 0; Index < TutorialTriggers.Count; Index++) {
			if( TutorialTriggers[Index].EndingTutorialName == EndingTutorialName ) {
				return TutorialTriggers[Index];
			}
		}
		return null;
	}
	#endregion
}
