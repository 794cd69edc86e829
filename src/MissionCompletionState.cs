/// <summary>
/// InProgress is the default, so a state that was never completed reads as in progress.
/// </summary>
public enum MissionCompletionState
{
    InProgress = 0,
    Success,
    Fail
}
