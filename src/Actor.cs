/*
 * Caches the nearest ActorPhysics on this object or a parent at Awake and exposes it.
 */
using UnityEngine;

public class Actor : CacheBehaviour 
{
	public ActorPhysics GetActorPhysics()
	{
		return Physics;
	}

	public Actor GetActor()
	{
		return this;
	}
	
	protected ActorPhysics Physics;

	protected virtual void Awake()
	{
		Physics = GetComponentInParent<ActorPhysics>();
    }
}
