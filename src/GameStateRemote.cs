using UnityEngine;


/// <summary>
/// Lets scene events fail or succeed whichever state is current, without holding a reference to it.
/// </summary>
public class GameStateRemote : MonoBehaviour
{
    public void OnSucceedState()
    {
        GameStateBase gameState = GameStateManager.GetCurrentState();
        gameState.OnSucceedState();
    }

    public void OnFailState()
    {
        GameStateBase gameState = GameStateManager.GetCurrentState();
        gameState.OnFailState();
    }
}
