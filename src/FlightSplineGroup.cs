/*
 * Holds a group's loops, swoops and anchors and returns one loop picked at random.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FlightSplineGroup : MonoBehaviour {

    #region instance vars

    [SerializeField]
    private FlightSplineLoop[] Loops;
	[SerializeField]
	private FlightSplineSwoop[] Swoops;
    [SerializeField]
    private FlightSplineAnchor[] Anchors;

	#endregion

	#region logic
	
	public FlightSplineLoop GetAnyLoop()
    {
        // Integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can come
        // back.
        return Loops[Random.Range(0, Loops.Length)];
    }
	#endregion
}
