/// <summary>
/// One value per level scene; LevelProgression.GetLevelName gives its scene name.
/// </summary>
public enum LevelType
{
    LabDesign,
    JeepChase_S_01,
    LZ1,
    JeepChase_S_02,
    TRexEncounter,
    JeepCruiseDesign,
    ActivateSecurity,
    TurretTerror,
    JeepChase_S_03,
    LZ2,
    Lift_Off,
    LZ_Endless,
    JeepChase_S_Endless
}
