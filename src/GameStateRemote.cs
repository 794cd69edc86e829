/*
 * Relay for inspector-wired events that forwards a succeed or fail call to whatever state
 * GameStateManager currently holds.
 */
using UnityEngine;


public class GameStateRemote : MonoBehaviour
{
    public void OnSucceedState()
    {
        GameStateManager.GetCurrentState().OnSucceedState();
    }

    public void OnFailState()
    {
        GameStateManager.GetCurrentState().OnFailState();
    }
}
