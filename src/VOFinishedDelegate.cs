/// <summary>
/// Called when a voice-over line that VOManager played has ended.
/// </summary>
public delegate void VOFinishedDelegate();
