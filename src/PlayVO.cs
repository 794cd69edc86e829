using UnityEngine;

/// <summary>
/// A designer's voice-over cue: plays one of its sound groups, picked at random, through VOManager.
/// </summary>
public class PlayVO : MonoBehaviour
{
    [SerializeField]
    private string[] Lines;

    public bool PlayLines(VOFinishedDelegate InFinished, VOPriority InPriority)
    {
        if (Lines == null || Lines.Length == 0 || !Singleton<VOManager>.DoesExist())
        {
            return false;
        }

        return Singleton<VOManager>.Instance.PlayLine(Lines[Random.Range(0, Lines.Length)], InPriority, InFinished);
    }

    public void TriggerPlayMediumPriority()
    {
        PlayLines(null, VOPriority.VOP_Medium);
    }
}
