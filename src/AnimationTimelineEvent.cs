using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Turns an animation clip event into a UnityEvent. The clip event must call PlayEvent, and the
/// listeners set in the inspector then run on that frame.
/// </summary>
public class AnimationTimelineEvent : MonoBehaviour {

	//Make sure to document what this event is supposed to do in game
	//EX - This event at 5 seconds triggers the conveyor belt button electronics to light up and start lighting up to request item
	public UnityEvent timelineEvents;

	//Use animation events in animator to calls this method and triggers timeline events
	public void PlayEvent()
	{
		timelineEvents.Invoke();
	}
}
