/*
 * Picks, among the swoops whose entrance sits on this anchor, the entrance whose core-point
 * direction best matches a requested direction, by comparing dot products.
 */
using UnityEngine;

public class FlightSplineAnchor : MonoBehaviour {

	#region instance vars

	[SerializeField]
	private FlightSplineSwoop[] Swoops;

	#endregion

	#region logic

    public SwoopEndpointAnchor GetAttachedEntrancePointNearestDirection(Vector3 InDirection)
    {
        // Starting at -1 means a candidate must score strictly above -1, and with no matching
        // entrance the result is null.
        float BestDot = -1.0f;
        SwoopEndpointAnchor BestSwoopEndpoint = null;

        for(int i = 0; i < Swoops.Length; i++)
        {
            FlightSplineSwoop ThisSwoop = Swoops[i];

            if (ThisSwoop.EntranceIsOnAnchor(this))
            {
                SwoopEndpointAnchor ThisSwoopEndpoint = ThisSwoop.GetEntrance() as SwoopEndpointAnchor;

                Vector3 Direction = ThisSwoopEndpoint.GetSwoopPointContainer().Direction;
                float Dot = Vector3.Dot(Direction, InDirection);

                if(Dot > BestDot)
                {
                    BestDot = Dot;
                    BestSwoopEndpoint = ThisSwoopEndpoint;
                }
            }
        }

        return BestSwoopEndpoint;
    }


    #endregion
}
