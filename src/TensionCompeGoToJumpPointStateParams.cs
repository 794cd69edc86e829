/*
 * Carries the jump point the Compe should walk to and hop onto.
 */
using UnityEngine;

public class TensionCompeGoToJumpPointStateParams : PhysicsStateParams
{
	public JumpPoint NearJumpPoint;

	public TensionCompeGoToJumpPointStateParams(JumpPoint InJumpPoint)
	{
		NearJumpPoint = InJumpPoint;
	}
}
