/*
 * Data-only marker pairing one ChaseEnemy with a list of ChaseBehavior chasers.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehicleJumpPoint : CacheBehaviour
{
    public ChaseEnemy AtLocation;
    public List<ChaseBehavior> Chasers = new List<ChaseBehavior>();
}
