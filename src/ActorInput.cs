using UnityEngine;

/// <summary>
/// What drives an actor: a player or an AI. The physics states move the actor only while it has
/// full control.
/// </summary>
public abstract class ActorInput : MonoBehaviour
{
    public bool FullControl = true;
}
