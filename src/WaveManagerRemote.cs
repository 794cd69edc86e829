/*
 * A scene-side hook that asks the current wave manager to spawn its next wave, and logs a warning
 * naming the scene and object when no manager exists.
 */
using UnityEngine;

public class WaveManagerRemote : MonoBehaviour
{
	public void SpawnNextWave()
	{
		if (Singleton<WaveManager>.DoesExist())
		{
			WaveManager WaveManager = Singleton<WaveManager>.Instance;
			WaveManager.SpawnNextWave();
		}
		else
		{
			string SceneName = this.gameObject.scene.name;
			string GameObjectName = name;
			string Message = string.Format("{0}/{1} attempting to spawn wave with no wave manager, likely a load order issue!", SceneName, GameObjectName);
			Debug.LogWarning(Message);
		}
	}
}
