/// <summary>
/// The rings around the turret, from the outside in. The dinos compare zones by this order: a
/// greater value is nearer the player. None lies outside every ring.
/// </summary>
public enum TurretTerrorZone
{
    None = 0,
    Stalker,
    OuterMiddle,
    InnerMiddle,
    Danger
}
