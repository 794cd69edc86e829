/*
 * Persistent singleton that forces landscape autorotation and, when no CoreManager is already in
 * the scene, loads the Core scene additively. A sceneLoaded handler raises CoreIsLoaded once the
 * Core scene arrives, which PostCoreLoadSceneLoader polls before loading its own scene. A
 * coroutine waits for the CoreManager singleton and then has it destroy its test elements.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CoreLoader : Singleton<CoreLoader> {
    public const string coreSceneLocation   = "_Scenes/Core";

    private bool CoreIsLoaded = false;

    public bool GetCoreIsLoaded()
    {
        return CoreIsLoaded;
    }

    void Awake()
    {
        // When MakePersistent returns false, none of the setup below runs.
        if( MakePersistent() == false )
            return;

        ForceScreenOrientation();

        // The found object converts to bool through UnityEngine.Object, true when a CoreManager
        // exists.
        bool CoreIsInTheScene       = FindObjectOfType<CoreManager>();

        if( CoreIsInTheScene == false )
        {        
            // The handler is subscribed before LoadScene so the Core scene's load is not missed.
            SceneManager.sceneLoaded    += OnSceneLoaded;
            SceneManager.LoadScene( coreSceneLocation, LoadSceneMode.Additive );
            StartCoroutine( RemoveCoreTestElements() );
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Scene.name has no folder, so the path is cut to its last segment, "Core", for the
        // comparison.
        if (scene.name == System.IO.Path.GetFileName(coreSceneLocation))
        {
            CoreIsLoaded    = true;
            // Unsubscribing keeps later scene loads from reaching this handler.
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }
    }

    private void ForceScreenOrientation()
    {
        Screen.orientation                  = ScreenOrientation.AutoRotation;
        Screen.autorotateToLandscapeLeft    = true;
        Screen.autorotateToLandscapeRight   = true;
        Screen.autorotateToPortrait         = false;
        Screen.autorotateToPortraitUpsideDown = false;
    }

	/// <summary>
	/// Waits frame by frame for the CoreManager singleton, then destroys every AudioListener
	/// component except its master listener.
	/// </summary>
	private IEnumerator DisableExtraListenersCoroutine()
	{
		while( Singleton<CoreManager>.DoesExist() == false )
		{
			yield return null;
		}

		AudioListener[] audioListeners					= FindObjectsOfType<AudioListener>();
		foreach( AudioListener audioListener in audioListeners )
		{
			if( audioListener != Singleton<CoreManager>.Instance.masterAudioListener )
			{
				Destroy( audioListener );
			}
		}
	}

	/// <summary>
	/// Polls each frame, since the additively loaded CoreManager does not exist in the same frame
	/// as the LoadScene call.
	/// </summary>
	private IEnumerator RemoveCoreTestElements()
	{
		while (Singleton<CoreManager>.DoesExist() == false)
		{
			yield return null;
		}

		Singleton<CoreManager>.Instance.RemoveCoreTestElements();
	}
}
