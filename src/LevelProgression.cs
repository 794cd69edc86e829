/*
 * Holds the game's level names and the rules between them: a table of LevelContents flags per
 * level, the story order in LevelOrder, and the mapping from LevelType and EndlessType to names.
 * The two endless levels have contents and names but are not in LevelOrder, so the ordering
 * methods treat them as unlisted. Bad input logs an error and returns an empty string or
 * LevelContents.None rather than throwing.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LevelProgression
{
  public const string kLabDesign = "LabDesign";
  public const string kJeepChase_S_01 = "JeepChase_S_01";
  public const string kLZ1 = "LZ1";
  public const string kJeepChase_S_02 = "JeepChase_S_02";
  public const string kTRexEncounter = "TRexEncounter";
  public const string kJeepCruiseDesign = "JeepCruiseDesign";
  public const string kActivateSecurity = "ActivateSecurity";
  public const string kTurretTerror = "TurretTerror";
  public const string kJeepChase_S_03 = "JeepChase_S_03";
  public const string kLZ2 = "LZ2";
  public const string kLift_Off = "Lift_Off";
  public const string kLZ_Endless = "LZ_Endless";
  public const string kJeepChase_S_Endless = "JeepChase_S_Endless";

  /// <summary>
  /// Each value is a bit combination of LevelContents flags; callers test a flag with &amp;. Keys
  /// match by exact, case-sensitive string equality.
  /// </summary>
  private static Dictionary<string, LevelContents> LevelContentsDict = new Dictionary<string, LevelContents>
  {
    {kLabDesign, LevelContents.Interact | LevelContents.Aim},
    {kJeepChase_S_01, LevelContents.VehicleJeep | LevelContents.Interact | LevelContents.Aim | LevelContents.EnemyRex},
    {kLZ1, LevelContents.Interact | LevelContents.Aim | LevelContents.EnemyVelociraptor},
    {kJeepChase_S_02, LevelContents.VehicleJeep | LevelContents.Interact | LevelContents.Aim | LevelContents.Reload | LevelContents.EnemyVelociraptor | LevelContents.EnemyRex},
    {kTRexEncounter, LevelContents.EnemyRex},
    {kJeepCruiseDesign, LevelContents.VehicleGyro},
    {kActivateSecurity, LevelContents.Interact | LevelContents.Aim},
    {kTurretTerror, LevelContents.VehicleJeep | LevelContents.Interact | LevelContents.Aim | LevelContents.Reload | LevelContents.EnemyVelociraptor},
    {kJeepChase_S_03, LevelContents.VehicleJeep | LevelContents.Interact | LevelContents.Aim | LevelContents.Reload | LevelContents.EnemyVelociraptor | LevelContents.EnemyRex},
    {kLZ2, LevelContents.Interact | LevelContents.Aim},
    {kLift_Off, LevelContents.VehicleChopper},
    {kLZ_Endless, LevelContents.Interact | LevelContents.Aim | LevelContents.EnemyVelociraptor},
    {kJeepChase_S_Endless, LevelContents.VehicleJeep | LevelContents.Interact | LevelContents.Aim | LevelContents.Reload | LevelContents.EnemyVelociraptor}
  };

  /// <summary>
  /// Story order used by GetNextLevel and IsLastLevel and by SaveManager's progress scans; since it
  /// is a public array, changing an element changes progression.
  /// </summary>
  public static string[] LevelOrder =
  {
    kLabDesign,
    kJeepChase_S_01,
    kLZ1,
    kJeepChase_S_02,
    kTRexEncounter,
    kJeepCruiseDesign,
    kActivateSecurity,
    kTurretTerror,
    kJeepChase_S_03,
    kLZ2,
    kLift_Off
  };

  public static string GetLevelName(LevelType InLevelType)
  {
    switch (InLevelType)
    {
      case LevelType.LabDesign: return kLabDesign;
      case LevelType.JeepChase_S_01: return kJeepChase_S_01;
      case LevelType.LZ1: return kLZ1;
      case LevelType.JeepChase_S_02: return kJeepChase_S_02;
      case LevelType.TRexEncounter: return kTRexEncounter;
      case LevelType.JeepCruiseDesign: return kJeepCruiseDesign;
      case LevelType.ActivateSecurity: return kActivateSecurity;
      case LevelType.TurretTerror: return kTurretTerror;
      case LevelType.JeepChase_S_03: return kJeepChase_S_03;
      case LevelType.LZ2: return kLZ2;
      case LevelType.Lift_Off: return kLift_Off;
      case LevelType.LZ_Endless: return kLZ_Endless;
      case LevelType.JeepChase_S_Endless: return kJeepChase_S_Endless;
      // Any value not listed above, such as a cast integer, ends here.
      default:
        Debug.LogError("invalid level type: " + InLevelType.ToString());
        return string.Empty;

    }
  }

  public static bool IsEndlessLevel(string InLevelName)
  {
    // Ordinal comparison; a null name matches neither and gives false.
    bool bIsTensionEndlessLevel = string.Equals(InLevelName, kLZ_Endless);
    bool bIsJeepChaseEndlessLevel = string.Equals(InLevelName, kJeepChase_S_Endless);
    return bIsTensionEndlessLevel || bIsJeepChaseEndlessLevel;
  }

  public static LevelContents GetLevelContents(string InLevelName)
  {
    // A null name makes ContainsKey throw instead of reaching the log.
    if (!LevelContentsDict.ContainsKey(InLevelName))
    {
      Debug.LogError("invalid level name: " + InLevelName);
      return LevelContents.None;
    }
    return LevelContentsDict[InLevelName];
  }

  public static string GetEndlessLevel(EndlessType InEndlessType)
  {
    if (InEndlessType == EndlessType.Tension)
    {
      return kLZ_Endless;
    }
    else if (InEndlessType == EndlessType.JeepChase)
    {
      return kJeepChase_S_Endless;
    }
    Debug.LogError("invalide endless type: " + InEndlessType.ToString());
    return string.Empty;
  }

  public static string GetNextLevel(string InLevelName)
  {
    int index = GetIndexOfLevel(InLevelName);
    // An unlisted name only logs; index -1 then passes the check below, and the first level,
    // LabDesign, is returned.
    if (index < 0)
    {
      Debug.LogError("input level (" + InLevelName + ") is not listed in LevelOrder list");
    }
    // Example: LZ1 sits at index 2 and gives JeepChase_S_02, while Lift_Off at index 10 is last
    // and gives an empty string.
    if (index >= LevelOrder.Length - 1)
    {
      Debug.LogError("input level (" + InLevelName + ") is last level!");
      return string.Empty;
    }
    return LevelOrder[index + 1];
  }

  public static bool IsLastLevel(string InLevelName)
  {
    // True only for Lift_Off; unlisted names give -1 and so false.
    return GetIndexOfLevel(InLevelName) == LevelOrder.Length - 1;
  }

  /// <summary>
  /// Linear search by ordinal equality, returning -1 when absent.
  /// </summary>
  private static int GetIndexOfLevel(string inLevel)
  {
    for (int i = 0; i < LevelOrder.Length; ++i)
    {
      if (string.Equals(LevelOrder[i], inLevel))
      {
        return i;
      }
    }
    return -1;
  }
}
