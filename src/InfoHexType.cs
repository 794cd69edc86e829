/// <summary>
/// The icons a level card shows. Each value is also the bit position of its flag in LevelContents.
/// </summary>
public enum InfoHexType
{
    EnemyGround,
    EnemyAir,
    EnemyRex,
    WeaponStunbaton,
    WeaponTurret,
    VehicleGyro,
    VehicleJeep,
    VehicleChopper
}
