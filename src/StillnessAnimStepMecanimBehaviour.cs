using UnityEngine;

public class StillnessAnimStepMecanimBehaviour : StateMachineBehaviour 
{
    public string animStepName;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Needs GameStateStillness.Instance, which is set in its Start. An earlier state entry
        // throws.
        GameStateStillness g = GameStateStillness.Instance;
        g.OnAnimatorEnterState_AnimStep(animStepName);

    }
}
