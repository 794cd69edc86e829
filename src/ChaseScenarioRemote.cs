/*
 * Forwards a call from its own GameObject to start the chase's success sequence.
 */
using UnityEngine;

public class ChaseScenarioRemote : MonoBehaviour
{
    public void OnSucceedState()
    {
        ChaseScenario.OnSucceedState();
    }
}
