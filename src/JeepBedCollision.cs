/*
 * Empty CacheBehaviour; its Start and Update do nothing.
 */
using UnityEngine;

public class JeepBedCollision : CacheBehaviour
{
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
