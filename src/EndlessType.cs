/// <summary>
/// The endless mode of a level, which keys its scoring and leaderboard. None marks a story level.
/// </summary>
public enum EndlessType
{
    None = 0,
    Tension,
    JeepChase
}
