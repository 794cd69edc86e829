/// <summary>
/// Main menu state: after the base entry it calls ShowAndActivate on the stun baton again, this
/// time without checking that a GameController exists.
/// </summary>
public class GameStateMainMenu : GameStateGameModeBase
{
    public override GameStateType GetStateType()
    {
        return GameStateType.MainMenu;
    }


    public override void OnEnterState()
    {
        base.OnEnterState();
        JWGameController.GetActiveStunBaton().ShowAndActivate();
    }
}
