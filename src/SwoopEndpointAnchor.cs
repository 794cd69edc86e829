/*
 * Marks a swoop end as attached to a FlightSplineAnchor and draws it in the scene view as a small
 * sphere, cyan for an entrance and yellow for an exit.
 */
using UnityEngine;

public class SwoopEndpointAnchor : SwoopEndpointBase {

	#region instance vars

	[SerializeField]
	protected FlightSplineAnchor Anchor;

	#endregion

	#region logic

    public FlightSplineAnchor GetAnchor()
    {
        return Anchor;
    }

    #endregion

    #region debugging

    private void OnDrawGizmos()
    {
        if(EndpointType == SwoopEndpointType.Entrance)
        {
            Gizmos.color = Color.cyan;
        }
        else if(EndpointType == SwoopEndpointType.Exit)
        {
            Gizmos.color = Color.yellow;
        }
        

        Gizmos.DrawSphere(GetSwoopPointContainer().GetWorldPoint(), 0.2f);
    }

    #endregion
}
