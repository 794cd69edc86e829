/// <summary>
/// What set a Whimsy off.
/// </summary>
public enum WhimsyEventType
{
    WhimsyTrigger,
}
