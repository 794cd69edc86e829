/*
 * Common base for swoop endpoints, which sit on the same GameObject as their FlightSplineSwoop.
 * EndpointType chooses which end of the swoop is described. An entrance maps to core point 0 and
 * control point 1, and an exit maps to the last core point and the second-to-last control point.
 */
using UnityEngine;

[RequireComponent(typeof(FlightSplineSwoop))]
public abstract class SwoopEndpointBase : CacheBehaviour 
{
	#region instance vars

	[SerializeField]
	protected SwoopEndpointType EndpointType;
	
    protected FlightSplineSwoop Swoop;

    #endregion

    #region logic

    public bool IsLoopEndpoint()
    {
        return this is SwoopEndpointLoop;
    }

    public bool IsAnchorEndpoint()
    {
        return this is SwoopEndpointAnchor;
    }

    public int GetSwoopCorePointIndex()
    {
        int CorePointIndex = 0;
        
        if(EndpointType == SwoopEndpointType.Entrance)
        {
            CorePointIndex = 0;
        }
        else if(EndpointType == SwoopEndpointType.Exit)
        {
            CorePointIndex = GetSwoop().CorePointCount - 1;
        }

        return CorePointIndex;
    }

    public int GetAdjacentControlPointIndex()
    {
        int AdjacentControlPointIndex = 1;

        if (EndpointType == SwoopEndpointType.Entrance)
        {
            AdjacentControlPointIndex = 1;
        }
        else if (EndpointType == SwoopEndpointType.Exit)
        {
            // With seven control points, for example, the exit's neighbouring control point is
            // index 5.
            AdjacentControlPointIndex = GetSwoop().ControlPointCount - 2;
        }

        return AdjacentControlPointIndex;
    }

    public SwoopEndpointType GetEndpointType()
    {
        return EndpointType;
    }

    public FlightSplineSwoop GetSwoop()
    {
        // The swoop is looked up once and cached for later calls.
        if (Swoop == null)
        {
            Swoop = GetComponent<FlightSplineSwoop>();
        }

        return Swoop;
    }

    public SplinePointContainer GetSwoopPointContainer()
    {
        // Returns the container for this endpoint's own core point on the swoop, chosen by its
        // type.
        return GetSwoop().GetCorePointContainer(GetSwoopCorePointIndex());
    }

    #endregion

}
