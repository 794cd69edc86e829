/// <summary>
/// The state a T-Rex animation ends in during the Stillness level; GameStateStillness.StateEnded fails
/// the level on Attacking and succeeds it on Wandering.
/// </summary>
[System.Serializable]
public enum StillnessTRexState
{
    Attacking,
    Wandering
}
