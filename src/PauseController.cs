using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Pauses and resumes the game from the controller's Home button. Pausing is refused until a state
/// allows it. deltaTime keeps running while paused, so the pause menu animates on it.
/// </summary>
public static class PauseController
{
    /// <summary>
    /// The pause menu prefab in Resources: a canvas whose deck manager opens the PauseSelect deck.
    /// </summary>
    private const string PauseMenuResource = "PauseMenu";

    private static bool PauseAllowed = false;
    private static bool Paused = false;
    private static GameObject PauseMenu;
    private static event Action<PauseControllerState> StateChanged;

    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }

    /// <summary>
    /// InHandler is told of each pause and resume.
    /// </summary>
    public static void SubscribeStateChange(Action<PauseControllerState> InHandler)
    {
        StateChanged += InHandler;
    }

    public static void AllowPause(bool InAllowed)
    {
        PauseAllowed = InAllowed;
    }

    public static void TogglePause()
    {
        if (Paused)
        {
            Resume();
        }
        else if (PauseAllowed)
        {
            Pause();
        }
    }

    private static void Pause()
    {
        Paused = true;
        Time.timeScale = 0.0f;
        AudioListener.pause = true;
        ShowPauseMenu();
        if (StateChanged != null)
        {
            StateChanged(PauseControllerState.Paused);
        }
    }

    /// <summary>
    /// Does nothing when the game is not paused.
    /// </summary>
    public static void Resume()
    {
        if (!Paused)
        {
            return;
        }

        Paused = false;
        Time.timeScale = 1.0f;
        AudioListener.pause = false;
        Object.Destroy(PauseMenu);
        if (StateChanged != null)
        {
            StateChanged(PauseControllerState.Resumed);
        }
    }

    /// <summary>
    /// Each pause builds a fresh menu, centred on the player's head and turned to its yaw, so its
    /// deck opens in front of the player.
    /// </summary>
    private static void ShowPauseMenu()
    {
        Transform Head = GameController.GetAlpsHead();
        PauseMenu = Object.Instantiate(Resources.Load<GameObject>(PauseMenuResource));
        PauseMenu.transform.position = Head.position;
        PauseMenu.transform.rotation = Quaternion.Euler(0.0f, Head.eulerAngles.y, 0.0f);
    }
}
