/*
 * Keeps a spline closed and records which swoops enter or leave it. OnEnable forces the loop flag
 * and makes sure there is at least one curve. It then scans the serialized Swoops array and caches
 * the matching entrance and exit endpoints in two lists. GetNearestSwoopEndpoint searches one of
 * those lists for the endpoint lying next ahead of a given alpha, wrapping past 1 back to 0.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class FlightSplineLoop : BezierSpline {

	#region instance vars
    
	[SerializeField]
	private FlightSplineSwoop[] Swoops;

    private List<SwoopEndpointLoop> SwoopEntrances = new List<SwoopEndpointLoop>();
    private List<SwoopEndpointLoop> SwoopExits = new List<SwoopEndpointLoop>();

    #endregion

    #region lifecycle

    private void OnEnable()
    {
        //Force the loop status
        if (!Loop) { Loop = true; }

        //if we have no cointrol data, so we could deform the spline
        if (CurveCount == 0) { AddCurve(); }

        InitializeSwoopConnections();
    }

    private void InitializeSwoopConnections()
    {
        // Clearing first keeps repeated enables from adding the same endpoints twice.
        SwoopEntrances.Clear();
        SwoopExits.Clear();

        for(int i = 0; i < Swoops.Length; i++)
        {
            FlightSplineSwoop Swoop = Swoops[i];

            if (Swoop.EntranceIsOnLoop(this))
            {
                SwoopEntrances.Add(Swoop.GetEntrance() as SwoopEndpointLoop);
            }

            if (Swoop.ExitIsOnLoop(this))
            {
                SwoopExits.Add(Swoop.GetExit() as SwoopEndpointLoop);
            }
        }
    }

    #endregion

    #region logic

    //Given an alpha value corerspoinding to a point along this spline, find the closest swoop connected to this spline. 
    public SwoopEndpointLoop GetNearestSwoopEndpoint(float InAlpha, SwoopEndpointType InEndpointType)
    {
        List<SwoopEndpointLoop> EndpointList = GetEndpointList(InEndpointType);

        SwoopEndpointLoop ClosestEndpoint = EndpointList[0];
        // With alphas in 0..1 every delta is at most 1, so the first endpoint examined always
        // beats 10; the list must hold at least one endpoint because index 0 is read up front.
        float BestDelta = 10.0f;

        for(int i = 0; i < EndpointList.Count; i++)
        {
            SwoopEndpointLoop ThisSwoopEndpoint = EndpointList[i];

            SplinePointContainer PointContainer = ThisSwoopEndpoint.GetLoopPointContainer();

            // Endpoints behind the query alpha are pushed one lap forward, so only points ahead
            // count. From alpha 0.9, an endpoint at 0.95 gives delta 0.05 and beats one at 0.1,
            // which wraps to 1.1 and gives 0.2.
            float WrappedAlpha = PointContainer.Alpha >= InAlpha ? PointContainer.Alpha : PointContainer.Alpha + 1;

            float Delta = WrappedAlpha - InAlpha;

            if(Delta < BestDelta)
            {
                ClosestEndpoint = ThisSwoopEndpoint;
                BestDelta = Delta;
            }
        }

        return ClosestEndpoint;
    }

    private List<SwoopEndpointLoop> GetEndpointList(SwoopEndpointType InEndpointType)
    {
        List<SwoopEndpointLoop> EndpointList = null;

        if (InEndpointType == SwoopEndpointType.Entrance)
        {
            EndpointList = SwoopEntrances;
        }
        else if (InEndpointType == SwoopEndpointType.Exit)
        {
            EndpointList = SwoopExits;
        }
        return EndpointList;
    }

    #endregion
}
