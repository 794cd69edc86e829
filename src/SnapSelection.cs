/// <summary>
/// The snap points of an EndlessTile: where the path enters the tile and where it leaves it.
/// </summary>
public enum SnapSelection
{
    Start,
    End
}
