using UnityEngine;

/// <summary>
/// Plays its sound group at its own position when told to.
/// </summary>
public class SoundPlayer : MonoBehaviour
{
    public string SoundGroup;

    public void Play()
    {
        AudioManager.PlaySound(SoundGroup, transform);
    }
}
