/// <summary>
/// How a deck picks its focused card: by a ray from the centre of the view, or by the player's yaw.
/// </summary>
public enum MenuNavType
{
    RaycastSelect,
    RotationSelect
}
