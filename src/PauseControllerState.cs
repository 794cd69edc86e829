/// <summary>
/// What PauseController tells its subscribers on each change.
/// </summary>
public enum PauseControllerState
{
    Resumed,
    Paused,
}
