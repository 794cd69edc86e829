/// <summary>
/// The kind of the current game state. None means there is no state.
/// </summary>
public enum GameStateType
{
    None = 0,
    MainMenu,
    Credits,
    Liftoff,
    Stillness,
    Tension,
    TurretTerror,
    Chase,
    Gyrosphere
}
