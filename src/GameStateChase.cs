/*
 * A chase-level state that skips the demo level's success wait and fade. On failure in endless
 * mode it also stops the chase vehicle and deactivates every Enemy in the scene.
 */
using System.Collections;
using UnityEngine;

public class GameStateChase : GameStateDemoLevel
{
	public override GameStateType GetStateType()
	{ return GameStateType.Chase; }

	protected override IEnumerator SucceedRoutine()
	{
		// Backout NOOP for Chase
		yield return null;
	}

	public override void OnFailState()
	{
		base.OnFailState();
		
		if (IsEndless())
		{
			ChaseVehicle Vehicle = ChaseVehicle.Instance;
			if (Vehicle != null)
			{ Vehicle.StopVehicle(); }

			// Enemies are deactivated rather than destroyed, so they stop acting once the run has
			// failed.
			var Enemies = Object.FindObjectsOfType<Enemy>();
			foreach (var EnemyObject in Enemies)
			{
				var EnemyGo = EnemyObject.gameObject;
				EnemyGo.SetActive(false);
			}
		}
	}
}
