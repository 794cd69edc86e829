/// <summary>
/// The states of the IRex. Each name is also an animator bool, "State" plus the name. The IRex starts
/// in the first one.
/// </summary>
[System.Serializable]
public enum TensionIrexState
{
    Awake,
    Hidden,
    AttackPreGame,
    AttackGame,
    AttackPostGame,
    HitReact
}
