/*
 * Moves a tile so that one of its snap points lands on a target position, then raises TileSnapped
 * with this tile. Each Snap overload funnels into the Vector3 version. That version translates the
 * whole tile by the world-space gap between the chosen point and the target.
 */
using UnityEngine;

public class EndlessTile : CacheBehaviour
{
	[SerializeField]
	protected Transform SnapStart;

	[SerializeField]
	protected Transform SnapEnd;

	public delegate void TileSnapEvent(TileSnapEventParams Info);
	public TileSnapEvent TileSnapped;

	public Vector3 GetSelection(SnapSelection selection)
	{
		if (selection == SnapSelection.Start)
		{
			return SnapStart.position;
		}
		else if (selection == SnapSelection.End)
		{
			return SnapEnd.position;
		}
		else
		{
			// Any other selection yields the origin, so the tile moves as if that point sat at
			// world zero.
			return Vector3.zero;
		}
	}

	public void Snap(SnapSelection sourceSelection)
	{
		Snap(sourceSelection, Vector3.zero);
	}

	public void Snap(SnapSelection sourceSelection, EndlessTile target, SnapSelection targetSelection)
	{
		Vector3 targetPoint = target.GetSelection(targetSelection);
		Snap(sourceSelection, targetPoint);
	}

	public void Snap(SnapSelection sourceSelection, Vector3 target)
	{
		Vector3 sourcePoint = GetSelection(sourceSelection);
		// Example: a start point at (0,0,5) snapped to (0,0,20) moves the tile by (0,0,15).
		Vector3 delta = (target - sourcePoint);

		transform.Translate(delta, Space.World);

		TileSnapEventParams eventParams;
		eventParams.Tile = this;

		if (TileSnapped != null)
		{
			TileSnapped(eventParams);
		}
	}
}
