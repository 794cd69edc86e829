/// <summary>
/// The rings around the lane manager, from the outside in. The dinos compare zones by this order:
/// a greater value is nearer the player. InnerFront is the front edge of the inner rings, where
/// Danger begins; it has no ring of its own, so a dino goes from InnerMiddle straight into Danger
/// and "at most InnerFront" reads "not yet in Danger".
/// </summary>
public enum TensionZone
{
    Stalker,
    InnerMiddle,
    InnerFront,
    Danger
}
