/// <summary>
/// Where a tutorial prompt is: waiting to start, watching its trackers, done, or stopped by its group.
/// </summary>
public enum eTutorialState {
	Idle,
	MatchingTutorialAction,
	Finished,
	Stopped
}
