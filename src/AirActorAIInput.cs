/// <summary>
/// Input of a flying AI actor. The flight states steer along their splines themselves, so it
/// holds nothing beyond the base.
/// </summary>
public class AirActorAIInput : ActorInput
{
}
