/*
 * Marks its event as happened once any selected controller button is pressed.
 * InitializeEventTracker subscribes ButtonPressed only to the events whose Monitor flag is set, so
 * the flags must be set before it runs. OnDestroy unsubscribes from all six events, which does
 * nothing for events that were never joined.
 */
using UnityEngine;

public class ButtonPressTracker : GameEventTracker {

	public bool MonitorDPadUp = false;
	public bool MonitorDPadDown = false;
	public bool MonitorDPadLeft = false;
	public bool MonitorDPadRight = false;
	/// <summary>
	/// The A button flag listens to SecondaryButtonPressed, and the trigger flag listens to
	/// PrimaryButtonPressed.
	/// </summary>
	public bool MonitorAButton = false;
	public bool MonitorTriggerButton = false;
	
	public override void InitializeEventTracker() {

		if ( MonitorDPadUp )
			InputEvents.DPadUpPressed += ButtonPressed;

		if ( MonitorDPadDown )
			InputEvents.DPadDownPressed += ButtonPressed;

		if ( MonitorDPadLeft )
			InputEvents.DPadLeftPressed += ButtonPressed;

		if ( MonitorDPadRight )
			InputEvents.DPadRightPressed += ButtonPressed;
		
		if ( MonitorAButton )
			InputEvents.SecondaryButtonPressed += ButtonPressed;
		
		if ( MonitorTriggerButton )
			InputEvents.PrimaryButtonPressed += ButtonPressed;
	}

	void OnDestroy() {
		InputEvents.DPadUpPressed -= ButtonPressed;
		InputEvents.DPadDownPressed -= ButtonPressed;
		InputEvents.DPadLeftPressed -= ButtonPressed;
		InputEvents.DPadRightPressed -= ButtonPressed;
		InputEvents.SecondaryButtonPressed -= ButtonPressed;
		InputEvents.PrimaryButtonPressed -= ButtonPressed;
	}

	/// <summary>
	/// Stays subscribed after the first press; later presses just set the flag to true again.
	/// </summary>
	void ButtonPressed() {
		EventHappened = true;
	}
}
