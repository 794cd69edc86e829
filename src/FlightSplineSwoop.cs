/*
 * Shapes an open spline that joins a loop or an anchor at each end. On enable, and then every
 * frame (in edit mode too), it snaps both ends onto whatever its Entrance and Exit endpoints
 * reference. A loop endpoint copies the loop's core point and the neighbouring handle into this
 * swoop's local space, so the two curves meet with matching tangents. An anchor endpoint only
 * moves the core point onto the anchor's position. The EntranceIsOn and ExitIsOn queries let loops
 * and anchors find the swoops attached to them.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FlightSplineSwoop : BezierSpline {

	#region instance vars
    
	[SerializeField]
	private SwoopEndpointBase Entrance;
	[SerializeField]
	private SwoopEndpointBase Exit;

	#endregion

	#region logic
	
	public bool EntranceIsOnLoop(FlightSplineLoop Loop)
    {
        // A failed cast yields null, so an endpoint of the other kind, or no endpoint, reports
        // false.
        SwoopEndpointLoop LoopEndpoint = Entrance as SwoopEndpointLoop;

        if(LoopEndpoint == null)
        {
            return false;
        }

        return LoopEndpoint.GetLoop() == Loop;
    }

    public bool ExitIsOnLoop(FlightSplineLoop Loop)
    {
        SwoopEndpointLoop LoopEndpoint = Exit as SwoopEndpointLoop;

        if (LoopEndpoint == null)
        {
            return false;
        }

        return LoopEndpoint.GetLoop() == Loop;
    }

    public bool EntranceIsOnAnchor(FlightSplineAnchor Anchor)
    {
        SwoopEndpointAnchor AnchorEndpoint = Entrance as SwoopEndpointAnchor;

        if (AnchorEndpoint == null)
        {
            return false;
        }

        return AnchorEndpoint.GetAnchor() == Anchor;
    }

    public bool ExitIsOnAnchor(FlightSplineAnchor Anchor)
    {
        SwoopEndpointAnchor AnchorEndpoint = Exit as SwoopEndpointAnchor;

        if (AnchorEndpoint == null)
        {
            return false;
        }

        return AnchorEndpoint.GetAnchor() == Anchor;
    }

    public SwoopEndpointBase GetEntrance()
    {
        return Entrance;
    }

    public SwoopEndpointBase GetExit()
    {
        return Exit;
    }

    #endregion

    #region unity lifecycle

    private void OnEnable()
    {
        //Force the non-loop status
        if (Loop) { Loop = false; }

        //if we have no cointrol data, so we could deform the spline
        if (CurveCount == 0) { AddCurve(); }

        //try to align the endpoints
        AlignEndpoints();
    }

    private void Update()
    {
        // Re-aligning every frame keeps the ends attached to loops or anchors that have been
        // moved.
        AlignEndpoints();
    }

    #endregion

    #region alignment calcs

    //align one of the endpoints
    private void AlignEndpoint(SwoopEndpointType InEndpointType)
    {
        //find the swooppoint referenced by this endpoint
        SwoopEndpointBase Endpoint = GetEndpoint(InEndpointType);

        // A missing endpoint leaves that end of the spline free.
        if (Endpoint == null) { return; }

        if (Endpoint.IsLoopEndpoint())
        {
            //extract the loop spline endpoints
            SwoopEndpointLoop LoopEndpoint = Endpoint as SwoopEndpointLoop;

            //extract the anchor point
            int LoopCorePointIndex = LoopEndpoint.GetLoopCorePointIndex();
            int AdjacentControlPointIndex = LoopEndpoint.GetLoopAdjacentControlPointIndex();

            //extract the curve containing the anchor point
            FlightSplineLoop Loop = LoopEndpoint.GetLoop();

            //get the swoop start position aligned with the loop start position
            Vector3 SwoopCorePointPosition = transform.InverseTransformPoint(Loop.GetWorldCorePoint(LoopCorePointIndex));
            Vector3 AdjacentControlPointPosition = transform.InverseTransformPoint(Loop.GetWorldControlPoint(AdjacentControlPointIndex));

            //repair the core point and adjacent line while connected to the loop
            SetCorePointPosition(SwoopCorePointPosition, InEndpointType);
            // An entrance copies the loop's handle after the core point into swoop index 1. An
            // exit copies the handle before it into the second-to-last index. Either way both
            // splines share the same handle at the joint.
            SetAdjacentControlPoint(AdjacentControlPointPosition, InEndpointType);
        }
        else if (Endpoint.IsAnchorEndpoint())
        {
            SwoopEndpointAnchor AnchorEndpoint = Endpoint as SwoopEndpointAnchor;
            FlightSplineAnchor Anchor = AnchorEndpoint.GetAnchor();
            if (Anchor == null) { return; }

            //snap to world position held by this endpoints anchor
            Vector3 SwoopCorePointPosition = transform.InverseTransformPoint(Anchor.transform.position);
            
            //repair the core point
            SetCorePointPosition(SwoopCorePointPosition, InEndpointType);
        }
    }

    private SwoopEndpointBase GetEndpoint(SwoopEndpointType InEndpointType)
    {
        if(InEndpointType == SwoopEndpointType.Entrance)
        {
            return Entrance;
        }
        else if(InEndpointType == SwoopEndpointType.Exit)
        {
            return Exit;
        }
        else
        {
            // An unknown type is logged and yields null, which AlignEndpoint treats as no
            // endpoint.
            Debug.LogError("invalid endpoint type: " + InEndpointType.ToString());
            return null;
        }
    }

    public void AlignEndpoints()
	{
        AlignEndpoint(SwoopEndpointType.Entrance);
        AlignEndpoint(SwoopEndpointType.Exit);
    }

    public void SetCorePointPosition(Vector3 InCorePointPosition, SwoopEndpointType InEndpointType)
    {
        SwoopEndpointBase Endpoint = GetEndpoint(InEndpointType);

        //update the position but preserve the handle orientation
        int CorePointIndex = Endpoint.GetSwoopCorePointIndex();
        SetCorePoint(CorePointIndex, InCorePointPosition);
        // This runs on every alignment, so any other mode set on an attached endpoint is replaced
        // with Mirrored each frame.
        SetCorePointMode(CorePointIndex, BezierControlPointMode.Mirrored);
    }

    public void SetAdjacentControlPoint(Vector3 InAdjacentControlPointPosition, SwoopEndpointType InEndpointType)
    {
        SwoopEndpointBase Endpoint = GetEndpoint(InEndpointType);

        // The endpoint's type decides the index: 1 for the entrance, ControlPointCount - 2 for the
        // exit.
        int ControlPointIndex = Endpoint.GetAdjacentControlPointIndex();
        SetControlPoint(ControlPointIndex, InAdjacentControlPointPosition);
    }

    #endregion

}
