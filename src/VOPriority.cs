/// <summary>
/// A voice-over line of a lower priority does not interrupt one of a higher priority.
/// </summary>
public enum VOPriority
{
    VOP_Medium,
    VOP_High,
}
