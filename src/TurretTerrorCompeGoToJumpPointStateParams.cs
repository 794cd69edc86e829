/*
 * Carries the jump point a compe should head for into its go-to-jump-point state.
 */
using UnityEngine;

public class TurretTerrorCompeGoToJumpPointStateParams : PhysicsStateParams {
	public TurretTerrorJumpPoint NearJumpPoint;
	
	public TurretTerrorCompeGoToJumpPointStateParams(TurretTerrorJumpPoint InJumpPoint) {
		NearJumpPoint = InJumpPoint;
	}
}
