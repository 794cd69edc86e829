/*
 * Holds the menu's sprite assets, assigned in the inspector, and exposes static lookups that map
 * level types, text card types and info hex types to those sprites through the shared instance.
 * Each lookup is a switch; a value with no case logs an error and returns null, so callers must
 * cope with a missing sprite. Several keys share a sprite: the endless levels reuse their story
 * counterparts' card art, and resume and calibrate borrow other hex icons.
 */
using UnityEngine;

/// <summary>
/// The fields are private and serialized; only the static getters below read them.
/// </summary>
public class MenuCardSettings : ScriptableObjectSingleton<MenuCardSettings>
{
    #region InfoHexes
    /// <summary>
    /// Info hex icons are returned by GetInfoHexSprite, button hex icons by GetButtonHexSprite.
    /// </summary>
    [SerializeField]
    Sprite HexEnemyGround;
    [SerializeField]
    Sprite HexEnemyAir;
    [SerializeField]
    Sprite HexEnemyRex;

    [Space]
    [SerializeField]
    Sprite HexVehicleGyro;
    [SerializeField]
    Sprite HexVehicleJeep;
    [SerializeField]
    Sprite HexVehicleChopper;

    [Space]
    [SerializeField]
    Sprite HexWeaponStunbaton;
    [SerializeField]
    Sprite HexWeaponTurret;

    [Space]
    [SerializeField]
    Sprite HexButtonContinue;
    [SerializeField]
    Sprite HexButtonNewGame;
    [SerializeField]
    Sprite HexButtonLevelSelect;
    [SerializeField]
    Sprite HexButtonEndless;
    [SerializeField]
    Sprite HexButtonCredits;
    [SerializeField]
    Sprite HexButtonMainMenu;
    [SerializeField]
    Sprite HexButtonRetry;
    [SerializeField]
    Sprite HexButtonBack;
    #endregion

    #region LevelCards
    /// <summary>
    /// Card art per level, returned by GetLevelSprite.
    /// </summary>
    [Space]
    [SerializeField]
    Sprite LevelCardActivateSecurity;
    [SerializeField]
    Sprite LevelCardGyrocruise;
    [SerializeField]
    Sprite LevelCardJeepChase1;
    [SerializeField]
    Sprite LevelCardJeepChase2;
    [SerializeField]
    Sprite LevelCardJeepChase3;
    [SerializeField]
    Sprite LevelCardLab;
    [SerializeField]
    Sprite LevelCardLiftOff;
    [SerializeField]
    Sprite LevelCardLZ1;
    [SerializeField]
    Sprite LevelCardLZ2;
    [SerializeField]
    Sprite LevelCardTRexEncounter;
    [SerializeField]
    Sprite LevelCardTurretTerror;
    #endregion

    #region MenuCards
    /// <summary>
    /// Card art per text card type, returned by GetMenuCardSprite.
    /// </summary>
    [Space]
    [SerializeField]
    Sprite MenuCardContinue;
    [SerializeField]
    Sprite MenuCardNewGame;
    [SerializeField]
    Sprite MenuCardLevelSelect;
    [SerializeField]
    Sprite MenuCardEndless;
    [SerializeField]
    Sprite MenuCardCredits;
    [SerializeField]
    Sprite MenuCardMainMenu;
    [SerializeField]
    Sprite MenuCardResume;
    [SerializeField]
    Sprite MenuCardRetry;
    [SerializeField]
    Sprite MenuCardBack;
    [SerializeField]
    Sprite MenuCardCalibrate;
    #endregion

    /// <summary>
    /// Each call goes through the singleton instance, so that asset must be available.
    /// </summary>
    public static Sprite GetLevelSprite(LevelType InLevelType)
    {
        switch(InLevelType)
        {
            case LevelType.LabDesign:               return instance.LevelCardLab;
            case LevelType.JeepChase_S_01:          return instance.LevelCardJeepChase1;
            case LevelType.LZ1:                     return instance.LevelCardLZ1;
            case LevelType.JeepChase_S_02:          return instance.LevelCardJeepChase2;
            case LevelType.TRexEncounter:           return instance.LevelCardTRexEncounter;
            case LevelType.JeepCruiseDesign:        return instance.LevelCardGyrocruise;
            case LevelType.ActivateSecurity:        return instance.LevelCardActivateSecurity;
            case LevelType.TurretTerror:            return instance.LevelCardTurretTerror;
            case LevelType.JeepChase_S_03:          return instance.LevelCardJeepChase3;
            case LevelType.LZ2:                     return instance.LevelCardLZ2;
            case LevelType.Lift_Off:                return instance.LevelCardLiftOff;
            // Endless variants have no art of their own and reuse the first LZ and first jeep
            // chase cards.
            case LevelType.LZ_Endless:              return instance.LevelCardLZ1;
            case LevelType.JeepChase_S_Endless:     return instance.LevelCardJeepChase1;
        }
        // Reached for any level type without a case; the caller gets null.
        Debug.LogError("invalid level type: " + InLevelType.ToString());
        return null;
    }

    /// <summary>
    /// Covers the same text card types as GetButtonHexSprite, with one sprite field for each.
    /// </summary>
    public static Sprite GetMenuCardSprite(TextMenuCardType InCardType)
    {
        switch(InCardType)
        {
            case TextMenuCardType.Continue:             return instance.MenuCardContinue;
            case TextMenuCardType.NewGame:              return instance.MenuCardNewGame;
            case TextMenuCardType.LevelSelect:          return instance.MenuCardLevelSelect;
            case TextMenuCardType.Endless:              return instance.MenuCardEndless;
            case TextMenuCardType.Credits:              return instance.MenuCardCredits;
            case TextMenuCardType.Back:                 return instance.MenuCardBack;
            case TextMenuCardType.EndlessGoToMainMenu:  return instance.MenuCardMainMenu;
            case TextMenuCardType.EndlessRetry:         return instance.MenuCardRetry;
            case TextMenuCardType.PausedResume:         return instance.MenuCardResume;
            case TextMenuCardType.Calibrate:            return instance.MenuCardCalibrate;
        }
        Debug.LogError("invalid TextMenuCardType: " + InCardType.ToString());
        return null;
    }

    public static Sprite GetButtonHexSprite(TextMenuCardType InCardType)
    {
        switch(InCardType)
        {
            case TextMenuCardType.Continue:             return instance.HexButtonContinue;
            case TextMenuCardType.NewGame:              return instance.HexButtonNewGame;
            case TextMenuCardType.LevelSelect:          return instance.HexButtonLevelSelect;
            case TextMenuCardType.Endless:              return instance.HexButtonEndless;
            case TextMenuCardType.Credits:              return instance.HexButtonCredits;
            case TextMenuCardType.Back:                 return instance.HexButtonBack;  
            case TextMenuCardType.EndlessGoToMainMenu:  return instance.HexButtonMainMenu;
            case TextMenuCardType.EndlessRetry:         return instance.HexButtonRetry;
            // Resume shares the continue hex icon.
            case TextMenuCardType.PausedResume:         return instance.HexButtonContinue;
            // Calibrate uses the stunbaton weapon hex as its button icon.
            case TextMenuCardType.Calibrate:            return instance.HexWeaponStunbaton;
        }
        Debug.LogError("invalid TextMenuCardType: " + InCardType.ToString());
        return null;
    }

    /// <summary>
    /// Each of the eight info hex types maps to its own sprite field.
    /// </summary>
    public static Sprite GetInfoHexSprite(InfoHexType InInfoHexType)
    {
        switch(InInfoHexType)
        {
            case InfoHexType.EnemyGround:       return instance.HexEnemyGround;
            case InfoHexType.EnemyAir:          return instance.HexEnemyAir;
            case InfoHexType.EnemyRex:          return instance.HexEnemyRex;
            case InfoHexType.WeaponStunbaton:   return instance.HexWeaponStunbaton;
            case InfoHexType.WeaponTurret:      return instance.HexWeaponTurret;
            case InfoHexType.VehicleGyro:       return instance.HexVehicleGyro;
            case InfoHexType.VehicleJeep:       return instance.HexVehicleJeep;
            case InfoHexType.VehicleChopper:    return instance.HexVehicleChopper;
        }
        Debug.LogError("invalide info hex type: " + InInfoHexType.ToString());
        return null;
    }
}
