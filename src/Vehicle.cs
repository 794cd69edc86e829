/// <summary>
/// An empty Actor subclass whose type lets TeleportTrigger pick out vehicles.
/// </summary>
public class Vehicle : Actor
{

}
