using UnityEngine;

/// <summary>
/// Shows a blood slash in front of the eyes when the player is hurt, heavier for higher hurt levels.
/// </summary>
public class SlashSpawner : Singleton<SlashSpawner>
{
    [SerializeField] private GameObject[] SlashPrefabs;
    [SerializeField] private float SlashLifeTime = 1.0f;

    public void SpawnSlash(int InHurtLevel)
    {
        int Index = Mathf.Clamp(InHurtLevel, 0, SlashPrefabs.Length - 1);
        GameObject Slash = Instantiate(SlashPrefabs[Index], transform, false);
        Destroy(Slash, SlashLifeTime);
    }
}
