using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A designer's scene reaction: objects shown and hidden, a sound played at the object, and a scene event.
/// </summary>
[System.Serializable]
public class WhimsyParameters
{
    public GameObject[] ShowObjects = new GameObject[0];
    public GameObject[] HideObjects = new GameObject[0];
    public string SoundGroup = string.Empty;
    public UnityEvent Event = new UnityEvent();

    public void HandleWhimsyEvent(GameObject InGameObject, MonoBehaviour InHandler)
    {
        foreach (GameObject Shown in ShowObjects)
        {
            if (Shown != null)
            {
                Shown.SetActive(true);
            }
        }

        foreach (GameObject Hidden in HideObjects)
        {
            if (Hidden != null)
            {
                Hidden.SetActive(false);
            }
        }

        if (!string.IsNullOrEmpty(SoundGroup))
        {
            AudioManager.PlaySound(SoundGroup, InGameObject.transform);
        }

        Event.Invoke();
    }
}
