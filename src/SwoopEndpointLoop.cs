/*
 * Marks a swoop end as attached to a chosen core point of a FlightSplineLoop and finds the loop
 * handle next to that core point. It draws itself in the scene view as a larger sphere, green for
 * an entrance and red for an exit.
 */
using UnityEngine;

public class SwoopEndpointLoop : SwoopEndpointBase {

	#region instance vars

	[SerializeField]
	protected FlightSplineLoop Loop;
	[SerializeField]
	protected int LoopCorePointIndex;

	#endregion

	#region logic

    public FlightSplineLoop GetLoop()
    {
        return Loop;
    }

    public int GetLoopCorePointIndex()
    {
        return LoopCorePointIndex;
    }

    public SplinePointContainer GetLoopPointContainer()
    {
        return Loop.GetCorePointContainer(LoopCorePointIndex);
    }

    public int GetLoopAdjacentControlPointIndex()
    {
        //because loop is a multiple of 3, it will always start with the correct hand
        int CorePointOffset = LoopCorePointIndex * 3;

        int ControlPointIndex = 0;

        // An entrance takes the handle after the core point and wraps to 1 when that runs past the
        // end. An exit takes the handle before it, and core point 0 wraps to ControlPointCount -
        // 2, for example 8 with ten control points.
        if (EndpointType == SwoopEndpointType.Entrance)
        {
            ControlPointIndex = CorePointOffset + 1;
            if (ControlPointIndex >= Loop.ControlPointCount)
            {
                ControlPointIndex = 1;
            }

        }
        else if (EndpointType == SwoopEndpointType.Exit)
        {
            ControlPointIndex = CorePointOffset - 1;
            if(ControlPointIndex < 0)
            {
                ControlPointIndex = Loop.ControlPointCount - 2;
            }    
        }

        return ControlPointIndex;
    }

    #endregion

    #region debugging

    private void OnDrawGizmos()
    {
        if (EndpointType == SwoopEndpointType.Entrance)
        {
            Gizmos.color = Color.green;
        }
        else if (EndpointType == SwoopEndpointType.Exit)
        {
            Gizmos.color = Color.red;
        }

        Gizmos.DrawSphere(GetSwoopPointContainer().GetWorldPoint(), 0.5f);
    }

    #endregion
}
