/// <summary>
/// Liftoff level state: it enters like its base, then hides and deactivates the active stun baton.
/// </summary>
class GameStateLiftoff : GameStateDemoLevel
{
    public override GameStateType GetStateType()
    {
        return GameStateType.Liftoff;
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        JWGameController.GetActiveStunBaton().HideAndDeactivate();
    }
}
