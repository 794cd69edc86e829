/*
 * Each frame, finds how far this mesh's bounds center lies ahead of or behind the head along the
 * environment tile's forward vector, then hides the mesh when that distance is at least
 * ForwardCutoff, shows it between the cutoffs, and deactivates the object once it is RearCutoff or
 * more behind. Nothing happens until SetEnvironment supplies a tile.
 */
using UnityEngine;

public class ChaseRenderMonitor : MonoBehaviour
{
	MeshRenderer																		_Renderer;

	EnvironmentTile																		Environment = null;

	[SerializeField] float																ForwardCutoff = 200.0f;
	[SerializeField] float																RearCutoff = 400.0f;

	MeshRenderer																		Renderer
	{
		get
		{
			if (_Renderer == null)
			{
				_Renderer = GetComponent<MeshRenderer>();
			}
			return _Renderer;
		}
	}

	void Update()
	{
		Monitor();
	}

	void Monitor()
	{
		Transform																		head = GameController.GetAlpsHead();

		if (Environment == null || head == null)
		{
			return;
		}

		Vector3																			forwardDir = Environment.ForwardVector;
		Vector3																			center = Renderer.bounds.center;
		Vector3																			headPos = head.position;
		Vector3																			delta = (center - headPos);
		float																			dot = Vector3.Dot(delta, forwardDir);

		// With the defaults 200 and 400, a distance of 250 hides the mesh, 0 shows it, and -450
		// deactivates it.
		if (dot >= ForwardCutoff)
		{
			Renderer.enabled = false;
		}
		else if (dot < ForwardCutoff && dot > -RearCutoff)
		{
			Renderer.enabled = true;
		}
		else if (dot <= -RearCutoff)
		{
			Deactivate();
		}
	}

	public void																			SetEnvironment(EnvironmentTile Environment)
	{
		this.Environment = Environment;
	}

	//Called by pool manager
	public void																			Activate()
	{
		gameObject.SetActive(true);
		// Stays hidden after activation until the next Monitor pass shows it.
		Renderer.enabled = false;
	}

	public void																			Deactivate()
	{
		gameObject.SetActive(false);
		Renderer.enabled = true;
		if (Environment != null)
		{
			Environment.Refresh();
		}
	}
}
