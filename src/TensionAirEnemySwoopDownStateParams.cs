/*
 * Carries the swoop endpoint whose swoop spline the swoop-down state rides.
 */
using UnityEngine;

public class TensionAirEnemySwoopDownStateParams : PhysicsStateParams
{
	public SwoopEndpointBase Endpoint;

	public TensionAirEnemySwoopDownStateParams(SwoopEndpointBase InEndpoint)
	{
		Endpoint = InEndpoint;
	}
}
