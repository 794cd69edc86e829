/*
 * A path follower that scales its inherited follow speed by speedMultiplierAdjust at Awake and
 * passes the same factor to the animator's "SpeedMult" parameter.
 */
using System.Collections.Generic;
using UnityEngine;

public class DinoSequencePathFollower : PathFollower
{
    public override List<Transform> PathNodes { get { return pathTileSet.Path; } }

    public Animator anim;
    public float speedMultiplierAdjust = 1f;

    // Use this for initialization
    public override void Awake()
    {
        SetSpeedMultiplierAdjust();
	}

    void SetSpeedMultiplierAdjust()
    {
        // For example, a speed of 2 with an adjustment of 1.5 becomes 3. The scaling happens once
        // per Awake call.
        PathFollowSpeed *= speedMultiplierAdjust;

        if (anim != null)
            anim.SetFloat("SpeedMult", speedMultiplierAdjust);
    }
}
