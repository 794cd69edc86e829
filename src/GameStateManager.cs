/*
 * Singleton that holds the one current game state. The static getters return null or
 * GameStateType.None when there is no manager. ChangeState calls OnExitState on the old state,
 * stores the new one, then calls its OnEnterState. Without a manager the call does nothing.
 */
using UnityEngine;

public class GameStateManager : Singleton<GameStateManager>
{
    private GameStateBase CurrentGameState;

    public static GameStateBase GetCurrentState()
    {
        if (Singleton<GameStateManager>.DoesExist())
        {
            return Instance.CurrentGameState;
        }

        return null;
    }

    public static GameStateType GetCurrentStateType()
    {
        // Unity's bool conversion also treats a destroyed state object as absent here.
        if (Singleton<GameStateManager>.DoesExist() && Instance.CurrentGameState)
        {
            return Instance.CurrentGameState.GetStateType();
        }

        return GameStateType.None;
    }

    public static void ChangeState(GameStateBase GameState)
    {
        if (Singleton<GameStateManager>.DoesExist())
        {
            if (Instance.CurrentGameState != null)
            {
                Instance.CurrentGameState.OnExitState();
            }

            Instance.CurrentGameState = GameState;
            GameState.OnEnterState();
        }
    }
}
