/*
 * Test driver for the raptor animator: key 0 fires Movement, and keys 1 to 6 fire Turn with
 * TurnRightness 0.2, -0.2, 0.5, -0.5, 0.8 and -0.8.
 */
using UnityEngine;

public class RaptorAnimTest : CacheBehaviour
{
	// Update is called once per frame
	void Update () 
    {
      // The else-if chain handles only one key per frame, the lowest number winning.
      if (Input.GetKeyDown(KeyCode.Alpha0))
      {
        animator.SetTrigger("Movement");
      }
      else if (Input.GetKeyDown(KeyCode.Alpha1))
      {
        animator.SetFloat("TurnRightness", 0.2f);
        animator.SetTrigger("Turn");
      }
      else if (Input.GetKeyDown(KeyCode.Alpha2))
      {
        animator.SetFloat("TurnRightness", -0.2f);
        animator.SetTrigger("Turn");
      }
      else if (Input.GetKeyDown(KeyCode.Alpha3))
      {
        animator.SetFloat("TurnRightness", 0.5f);
        animator.SetTrigger("Turn");
      }
      else if (Input.GetKeyDown(KeyCode.Alpha4))
      {
        animator.SetFloat("TurnRightness", -0.5f);
        animator.SetTrigger("Turn");
      }
      else if (Input.GetKeyDown(KeyCode.Alpha5))
      {
        animator.SetFloat("TurnRightness", 0.8f);
        animator.SetTrigger("Turn");
      }
      else if (Input.GetKeyDown(KeyCode.Alpha6))
      {
        animator.SetFloat("TurnRightness", -0.8f);
        animator.SetTrigger("Turn");
      }
	}

  /// <summary>
  /// With OnAnimatorMove defined, Unity leaves root motion to this script, so only rotation during
  /// the Turn state on layer 0 is applied and position deltas are dropped.
  /// </summary>
  void OnAnimatorMove()
  {
    if (animator.GetCurrentAnimatorStateInfo(0).IsName("Turn"))
      transform.rotation *= animator.deltaRotation;
  }
}
