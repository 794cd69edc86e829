/*
 * Animator state behaviour that, on entering its state, tells GameStateStillness which anim step
 * is now active, using the name set in the inspector.
 */
using UnityEngine;

public class StillnessAnimStepMecanimBehaviour : StateMachineBehaviour 
{
    public string animStepName;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameStateStillness.Instance.OnAnimatorEnterState_AnimStep(animStepName);

    }
}
