using System;
using UnityEngine;

/// <summary>
/// Pauses and resumes the game from the controller's Home button. Pausing is refused until a state
/// allows it. deltaTime keeps running while paused.
/// </summary>
public static class PauseController
{
    private static bool PauseAllowed = false;
    private static bool Paused = false;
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

    public static bool IsPaused()
    {
        return Paused;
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
        StateChanged?.Invoke(PauseControllerState.Paused);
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
        StateChanged?.Invoke(PauseControllerState.Resumed);
    }
}
