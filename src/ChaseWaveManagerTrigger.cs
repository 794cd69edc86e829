/*
 * Spawns the next WaveManager wave when a rigidbody on one of the chosen layers enters, then may
 * switch itself off until its ancestor GameplayTile snaps again. Start records whether the trigger
 * began enabled and subscribes to the tile's TileSnapped event. OnTriggerEnter checks Enabled and
 * the layer mask, calls SpawnNextWave and may call Disable, which also deactivates the GameObject.
 * OnGameplayTileSnapped brings it back through Enable. Verbose logs each step, and OnDrawGizmos
 * draws the box in the editor.
 */
using UnityEngine;

public class ChaseWaveManagerTrigger : MonoBehaviour
{
	[SerializeField]
	private bool Enabled = true;

	[SerializeField]
	private bool DisableOnTriggerEnter = true;

	[SerializeField]
	private bool EnableOnTileSnapped = true;

	/// <summary>
	/// Defaults to all bits set, so every layer matches.
	/// </summary>
	[SerializeField]
	private LayerMask TriggerLayers = ~0;

	[Tooltip("Log when anything happens to this trigger")]
	[SerializeField]
	private bool Verbose;

	/// <summary>
	/// Set in Start from Enabled and again only by Enable, which itself requires it. A trigger that
	/// starts disabled is therefore never revived by tile snaps.
	/// </summary>
	private bool HasBeenEnabled;


	void Start()
	{
		HasBeenEnabled = Enabled;

		var gameplayTile = transform.GetComponentInAncestors<GameplayTile>(false, null);
		if (gameplayTile != null)
		{
			// The handler stays subscribed while the object is inactive, which is how a disabled
			// trigger can be revived.
			gameplayTile.TileSnapped += OnGameplayTileSnapped;
		}
		else
		{
			var gameObjectName = gameObject.name;
			var message = string.Format("ChaseWaveManagerTrigger {0} is not nested below an object with GameplayTile", gameObjectName);
			Debug.LogWarning(message);
		}
	}

	void OnTriggerEnter(Collider InCollider)
	{
		Rigidbody attachedRigidbody = InCollider.attachedRigidbody;
		GameObject otherGameObject = null;

		if (attachedRigidbody != null)
		{
			otherGameObject = attachedRigidbody.gameObject;
		}

		int layer = otherGameObject != null ? otherGameObject.layer : 0;

		// Example: an object on layer 8 tests bit 1 << 8 = 256 of the mask. A collider without a
		// rigidbody never matches.
		var masked = otherGameObject != null && ((TriggerLayers.value & (1 << layer)) != 0);
		if (Enabled && masked)
		{

			var waveManager = WaveManager.Instance;
			if (waveManager == null)
			{
				Debug.LogError("Could not spawn next wave, the Wave Manager could not be found!");
				// Without a WaveManager, nothing spawns and the trigger stays enabled.
				return;
			}

			if (Verbose)
			{
				var thisObject = this.gameObject;
				var thisObjectName = thisObject.name;
				var otherGameObjectName = otherGameObject.name;
				var message = string.Format("The trigger {0} was activated by rigidbody {1} at time {2}", thisObjectName, otherGameObjectName, Time.time);
				Debug.Log(message);
			}

			waveManager.SpawnNextWave();

			if (DisableOnTriggerEnter)
			{
				// Disabling right after the spawn keeps one pass through the volume from spawning
				// several waves.
				Disable();
			}
		}
	}

	void Disable()
	{
		var thisObject = gameObject;
		var thisObjectName = thisObject.name;

		if (Verbose)
		{
			var message = string.Format("The trigger {0} was disabled", thisObjectName);
			Debug.Log(message);
		}

		Enabled = false;
		gameObject.SetActive(false);
	}

	void Enable()
	{
		if (Verbose)
		{
			var thisObject = gameObject;
			var thisObjectName = thisObject.name;
			var message = string.Format("The trigger {0} was enabled", thisObjectName);
			Debug.Log(message);
		}

		Enabled = true;
		gameObject.SetActive(true);

		HasBeenEnabled = true;
	}

	public void OnGameplayTileSnapped(TileSnapEventParams Info)
	{
		if (!Enabled && EnableOnTileSnapped && HasBeenEnabled)
		{
			Enable();
		}
	}

	public void OnDrawGizmos()
	{
		var oldMatrix = Gizmos.matrix;
		var oldColor = Gizmos.color;

		var collider = GetComponent<BoxCollider>();
		// The unit cube is scaled to the collider's size, shrunk by 0.997, and placed at the
		// transform's position, so the gizmo fills the box.
		var boxMatrix = Matrix4x4.TRS(transform.position, transform.rotation, collider.size * .997f);
		Gizmos.matrix = boxMatrix;

		var trueBlue = new Color(.2f, .2f ,1f, .7f);
		Gizmos.color = trueBlue;

		Gizmos.DrawCube(Vector3.zero, Vector3.one);

		// Restores the previous matrix and colour so later gizmo drawing is unaffected.
		Gizmos.matrix = oldMatrix;
		Gizmos.color = oldColor;
	}
}
