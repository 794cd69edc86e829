// Stand-in for the toy platform's analytics SDK: each event is logged.
using UnityEngine;

public static class ToysAnalytics
{
    public static void SendEnterLevelEvent(string levelName) => EngineHost.Report("analytics", "EnterLevel " + levelName);

    public static void SendLevelCompleteEvent(string levelName, bool firstTime, int completionCount) =>
        EngineHost.Report("analytics", "LevelComplete " + levelName + " first=" + firstTime + " count=" + completionCount);

    public static void SendGameCompleteEvent() => EngineHost.Report("analytics", "GameComplete");
}
