/// <summary>
/// Tension level state. When the last wave finishes it reports success through the manager's
/// current state. On entry it also shows and activates the stun baton if a GameController exists.
/// </summary>
public class GameStateTension : GameStateDemoLevel
{
    public override GameStateType GetStateType()
    {
        return GameStateType.Tension;
    }

    public void OnLastWaveFinished()
    {
        GameStateManager.GetCurrentState().OnSucceedState();
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        if(Singleton<GameController>.DoesExist())
        {
            JWGameController.GetActiveStunBaton();
            JWGameController.GetActiveStunBaton().ShowAndActivate();
        }
    }
}
