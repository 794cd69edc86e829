using UnityEngine;

/// <summary>
/// Plays the narrator's voice-over lines at the player's head and stops the current one before a
/// scene change.
/// </summary>
public class VOManager : Singleton<VOManager>
{
    private string PlayingLine;

    /// <summary>
    /// A new line replaces the one playing.
    /// </summary>
    public void PlayLine(string InSoundGroup)
    {
        PreChangeScene();
        PlayingLine = InSoundGroup;
        AudioManager.PlayFollowSound(InSoundGroup, GameController.GetAlpsHead());
    }

    public void PreChangeScene()
    {
        if (!string.IsNullOrEmpty(PlayingLine))
        {
            AudioManager.StopSound(PlayingLine);
            PlayingLine = null;
        }
    }
}
