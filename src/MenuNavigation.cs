/*
 * Loads a scene behind a one-second fade to black with pausing disabled, ignoring new requests
 * while one is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuNavigation : Singleton<MenuNavigation> {

    bool isLoading;

    public void LoadScene(string sceneName)
    {
        if (!isLoading)
        {
            isLoading = true;
            StartCoroutine(LoadCoroutine(sceneName));
        }
    }

    IEnumerator LoadCoroutine(string sceneName)
    {
        PauseController.AllowPause (false);
        float fadeTime = 1;
        GameController.GetBlackFader().FadeToBlack(true, fadeTime);
        // The extra 0.1 s lets the fade finish before loading text appears.
        yield return new WaitForSeconds(fadeTime + 0.1f);
        GameController.GetBlackFader().EnableLoadText(Color.white);
        yield return 0;
        // Cleared just before GameController starts the load.
        isLoading = false;
        GameController.GameLoadScene(sceneName);
    }

    public bool HasStartedLoading()
    {
        return isLoading;
    }

}
