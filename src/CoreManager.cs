/*
 * Persistent singleton that holds the master audio listener and the preview-only objects that
 * CoreLoader destroys when Core is loaded additively.
 */
using UnityEngine;

public class CoreManager : Singleton<CoreManager> {
	public AudioListener				masterAudioListener;

	[Tooltip ("This array can be used to place anything that we want to use when previewing Core for basic functionality, but will get destroyed out on regular load scenarios.")]
	public GameObject[]				CoreTestElements;

    private void Awake()
	{
		MakePersistent();
	}

	public void RemoveCoreTestElements()
	{
		// A null entry is passed to Destroy like the others; destruction takes effect at the end
		// of the frame.
		for( int i = 0; i < CoreTestElements.Length; i++ )
		{
			Destroy( CoreTestElements[i] );
		}
	}
}
