/*
 * Carries the swoop endpoint whose swoop spline the swoop-up state climbs.
 */
using UnityEngine;

public class TensionAirEnemySwoopUpStateParams : PhysicsStateParams
{
	public SwoopEndpointBase Endpoint;

	public TensionAirEnemySwoopUpStateParams(SwoopEndpointBase InEndpoint)
	{
		Endpoint = InEndpoint;
	}
}
