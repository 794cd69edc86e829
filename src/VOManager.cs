using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// Plays the narrator's voice-over lines at the player's head and stops the current one before a
/// scene change.
/// </summary>
public class VOManager : Singleton<VOManager>
{
    private string PlayingLine;
    private VOPriority PlayingPriority;

    /// <summary>
    /// A new line replaces the one playing.
    /// </summary>
    public void PlayLine(string InSoundGroup)
    {
        PlayLine(InSoundGroup, VOPriority.VOP_High, null);
    }

    /// <summary>
    /// Refused while the same line or one of a higher priority plays; InFinished is called when the line ends.
    /// </summary>
    public bool PlayLine(string InSoundGroup, VOPriority InPriority, VOFinishedDelegate InFinished)
    {
        if (!string.IsNullOrEmpty(PlayingLine) && (PlayingLine == InSoundGroup || PlayingPriority > InPriority))
        {
            return false;
        }

        PreChangeScene();
        PlaySoundResult Result = AudioManager.PlayFollowSound(InSoundGroup, GameController.GetAlpsHead());
        if (Result == null || Result.ActingVariation == null)
        {
            return false;
        }

        PlayingLine = InSoundGroup;
        PlayingPriority = InPriority;
        Result.ActingVariation.SoundFinished += () =>
        {
            if (PlayingLine == InSoundGroup)
            {
                PlayingLine = null;
            }
            if (InFinished != null)
            {
                InFinished();
            }
        };
        return true;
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
