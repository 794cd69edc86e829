/*
 * On entering its state, reports the chosen T-rex end state to GameStateStillness, which fails on
 * Attacking and succeeds on Wandering.
 */
using UnityEngine;

public class StillnessEndingMecanimBehaviour : StateMachineBehaviour
{
    [SerializeField] private StillnessTRexState ObservedState;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameStateStillness.Instance.StateEnded(ObservedState);
    }
}
