/*
 * An optional delay followed by a single whimsy event, played as a coroutine at the start or end
 * of a wave.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class WaveEventParams
{
	[Tooltip("How much time until the current/next Wave starts?")]
	public float			TimeDelay; 
	public WhimsyParameters	WhimsyParams = new WhimsyParameters();

	public IEnumerator Play(GameObject Go, MonoBehaviour Handler)
	{
		// A delay of zero or less fires the event in the same frame.
		if (TimeDelay > 0f) 
		{ yield return new WaitForSeconds(TimeDelay); }
		WhimsyParams.HandleWhimsyEvent(Go, Handler);
	}
}
