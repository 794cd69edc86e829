/*
 * Animator state behaviour with an empty state-enter callback.
 */
using UnityEngine;

public class IdleTurnTowardState : StateMachineBehaviour
{
    private float TurnValue;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
