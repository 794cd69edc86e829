using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the scenes a level is built from (the chase's base, gameplay tiles and environments)
/// beside the level's own scene. FinishedLoading turns true once every one of them is loaded.
/// </summary>
public class MultiSceneLoader : MonoBehaviour
{
    [SerializeField] private List<string> Scenes = new List<string>();

    private bool _FinishedLoading;

    public bool FinishedLoading { get { return _FinishedLoading; } }

    public List<string> GetAllScenes()
    {
        return Scenes;
    }

    void Start()
    {
        StartCoroutine(LoadRoutine());
    }

    private IEnumerator LoadRoutine()
    {
        // A scene that is already open (as in the editor) is not loaded a second time.
        for (int i = 0; i < Scenes.Count; ++i)
        {
            if (!SceneManager.GetSceneByName(Scenes[i]).isLoaded)
            {
                SceneManager.LoadScene(Scenes[i], LoadSceneMode.Additive);
            }
        }

        yield return new WaitUntil(AllScenesLoaded);
        _FinishedLoading = true;
    }

    private bool AllScenesLoaded()
    {
        for (int i = 0; i < Scenes.Count; ++i)
        {
            if (!SceneManager.GetSceneByName(Scenes[i]).isLoaded)
            {
                return false;
            }
        }
        return true;
    }
}
