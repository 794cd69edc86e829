/*
 * Animator state behaviour that logs the object's name and the current time when its state exits.
 */
using UnityEngine;

public class KnockdownAndGetBackUp : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Debug.Log("Knock Down and Get Back Up for: " + animator.gameObject.name + "  " + Time.time);
    }
}
