/*
 * Carries the loop point container where the on-loop state attaches the enemy to its spline.
 */
using UnityEngine;

public class TensionAirEnemyOnLoopStateParams : PhysicsStateParams
{
	public SplinePointContainer PointContainer;

	public TensionAirEnemyOnLoopStateParams(SplinePointContainer InPointContainer)
	{
		PointContainer = InPointContainer;
	}
}
