/// <summary>
/// The credits state, which hides and deactivates the active stun baton after the base entry logic
/// runs.
/// </summary>
public class GameStateCredits : GameStateGameModeBase
{
	public override GameStateType GetStateType()
	{ return GameStateType.Credits; }

	public override void OnEnterState()
	{
		base.OnEnterState();
		JWGameController.GetActiveStunBaton().HideAndDeactivate();
	}
}
