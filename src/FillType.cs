/// <summary>
/// The axis along which a meter grows.
/// </summary>
public enum FillType
{
    Horizontal,
    Vertical
}
