/// <summary>
/// What a text card in a menu deck does when confirmed.
/// </summary>
public enum TextMenuCardType
{
    Continue,
    NewGame,
    LevelSelect,
    Endless,
    Credits,
    Back,
    EndlessGoToMainMenu,
    EndlessRetry,
    PausedResume,
    Calibrate
}
