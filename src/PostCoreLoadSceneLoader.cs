/*
 * Waits each frame until the CoreLoader reports the Core scene loaded, then loads SceneToLoad in
 * single mode, which replaces the loaded scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PostCoreLoadSceneLoader : MonoBehaviour {
    public CoreLoader CoreLoaderScript;

    public string SceneToLoad;

    // Use this for initialization
    void Start () {
        StartCoroutine( WaitforCoreToLoad( ) );
    }

    private IEnumerator WaitforCoreToLoad()
    {
        // Polls once per frame; CoreLoaderScript must be assigned, since it is read on the first
        // frame.
        while (CoreLoaderScript.GetCoreIsLoaded( ) == false)
        {
            yield return null;
        }

        SceneManager.LoadScene(SceneToLoad);
    }
}
