/*
 * Gyrosphere level state that reports its type and uses the active scene name as the level name,
 * renaming JeepCruise to JeepCruiseDesign.
 */
using UnityEngine.SceneManagement;

public class GameStateGyrosphere : GameStateDemoLevel
{
    public override GameStateType GetStateType()
    {
        return GameStateType.Gyrosphere;
    }

    protected override string GetOverallLevelName()
    {
        var levelName = SceneManager.GetActiveScene().name;
        if (levelName == "JeepCruise")
            levelName = "JeepCruiseDesign";
        return levelName;
    }
}
