/*
 * Environment tile that caches its normalized start-to-end direction and the ChaseRenderMonitor
 * components beneath it. Refresh deactivates the tile when none of them is active in the
 * hierarchy. Activate and Deactivate both hand this tile to every monitor and call the monitor's
 * Activate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class EnvironmentTile : EndlessTile
{
	private ChaseRenderMonitor[] _Monitors;
	private ChaseRenderMonitor[] Monitors
	{ 
		get 
		{ 
			// Searched lazily on first access and then reused, so monitors added later are not
			// picked up.
			if (_Monitors == null) 
			{
				_Monitors = FindMonitors();
			}

			return _Monitors;
		}
	}

	private bool _ForwardVectorSet;
	private Vector3 _ForwardVector;

	public Vector3 ForwardVector
	{
		get
		{
			// Computed once; moving the snap points afterwards does not change it.
			if (!_ForwardVectorSet)
			{
				_ForwardVector = SnapEnd.position - SnapStart.position;
				_ForwardVector.Normalize();
				_ForwardVectorSet = true;
			}


			return _ForwardVector;
		}
	}


	public void Refresh()
	{
		// If no monitors are active, we can disable all child objects
		bool anyActive = false;
		// Stops at the first active monitor. With no monitors at all, anyActive stays false and
		// the tile is deactivated.
		for (int i = 0; !anyActive && i < Monitors.Length; i++)
		{
			ChaseRenderMonitor monitor = Monitors[i];
			GameObject monitorObject = monitor.gameObject;
			anyActive = monitorObject.activeInHierarchy;
		}

		if (!anyActive)
		{
			Deactivate();
		}
	}

	public void Activate()
	{
		gameObject.SetActive(true);

		ActivateMonitors();
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);

		ActivateMonitors();
	}

	private void ActivateMonitors()
	{
		for (int i = 0; i < Monitors.Length; i++)
		{
			ChaseRenderMonitor monitor = Monitors[i];
			monitor.SetEnvironment(this);
			monitor.Activate();
		}
	}

	private ChaseRenderMonitor[] FindMonitors()
	{
		List<ChaseRenderMonitor> Monitors = new List<ChaseRenderMonitor>();

		// Perform a breadth-first search
		Queue<Transform> Nodes = new Queue<Transform>();
		Nodes.Enqueue(transform);
		while (Nodes.Count > 0)
		{
			// The tile's own transform is checked first, and GetChild also visits inactive
			// children.
			Transform currentNode = Nodes.Dequeue();

			ChaseRenderMonitor monitor = currentNode.GetComponent<ChaseRenderMonitor>();
			if (monitor != null)
			{
				Monitors.Add(monitor);
			}
			
			for (int i = 0; i < currentNode.childCount; i++)
			{
				Transform childNode = currentNode.GetChild(i);
				Nodes.Enqueue(childNode);
			}
		}

		return Monitors.ToArray();
	}
}
