/// <summary>
/// Sent with EndlessTile.TileSnapped: the tile that was snapped.
/// </summary>
public struct TileSnapEventParams
{
    public EndlessTile Tile;
}
