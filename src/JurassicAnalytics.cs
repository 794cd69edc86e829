using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// The game's own analytics events, sent as Unity Analytics custom events.
/// </summary>
public static class JurassicAnalytics
{
    public static void SendLevelFailedEvent(string InLevelName)
    {
        Analytics.CustomEvent("LevelFailed", new Dictionary<string, object> { { "Level", InLevelName } });
    }
}
