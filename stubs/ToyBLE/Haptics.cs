// Stand-in for the controller's haptics SDK: each haptic is logged.
using UnityEngine;

public enum HapticFeedbackID
{
    Haptic1,
    Haptic2,
    Haptic3,
    JW_Hit,
    BM_AttackQTE
}

public static class Haptics
{
    public static void PlayHaptic(HapticFeedbackID id) => EngineHost.Report("haptic", id.ToString());
}
