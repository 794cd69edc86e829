using UnityEngine;

/// <summary>
/// Picks the rendering detail level at startup: the phone runs the middle level, the editor the
/// highest.
/// </summary>
public static class PhosphorDetailManager
{
    public static void SetupDetail()
    {
        int Level = Application.isMobilePlatform ? 1 : QualitySettings.names.Length - 1;
        QualitySettings.SetQualityLevel(Level);
    }
}
