/// <summary>
/// What a level holds. The level card shows one info hex per flag, so each flag sits at the bit of
/// its hex type: ground enemy, air enemy, rex, stun baton, turret, gyrosphere, jeep, chopper.
/// </summary>
[System.Flags]
public enum LevelContents
{
    None = 0,
    EnemyVelociraptor = 1 << 0,
    EnemyRex = 1 << 2,
    Aim = 1 << 3,
    Reload = 1 << 4,
    VehicleGyro = 1 << 5,
    VehicleJeep = 1 << 6,
    VehicleChopper = 1 << 7,
    Interact = 1 << 8
}
