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

    public static void SendEndlessRetryEvent(int InScore)
    {
        Analytics.CustomEvent("EndlessRetry", new Dictionary<string, object> { { "Score", InScore } });
    }

    public static void SendMultipleRetryEvent()
    {
        Analytics.CustomEvent("MultipleRetry", new Dictionary<string, object>());
    }
}
