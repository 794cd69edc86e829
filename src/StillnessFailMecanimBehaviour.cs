/*
 * On entering its state, tells GameStateStillness the fail state began, which leaves its checks
 * switched off.
 */
using UnityEngine;

public class StillnessFailMecanimBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameStateStillness.Instance.OnAnimatorEnterState_Fail();

    }
}
