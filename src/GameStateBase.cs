/*
 * Base for game states. The state machine calls the enter, update and exit hooks, and the outcome
 * is reported through OnSucceedState or OnFailState. Each of these clears the baton slottables,
 * records the completion state and then raises its signal. A serialized endless type marks the
 * state as endless whenever it is not None, and subclasses can reach an optional endless panel
 * manager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class GameStateBase : CacheBehaviour
{
	public GameStateType type;

	/// <summary>
	/// Holds the enum's default until OnSucceedState or OnFailState sets it.
	/// </summary>
	private MissionCompletionState MissionCompletionState;

	public abstract GameStateType GetStateType();

	[Tooltip( "Don't change this unless you recieve the blessing of The Programmers" )]
	[SerializeField] private EndlessType EndlessType;
	[SerializeField]
	[Tooltip( "Don't change this unless you recieve the blessing of The Programmers" )]
	private EndlessPanelManager EndlessPanelManager;

	public delegate void OnSucceedStateDelegate();
	/// <summary>
	/// Raised after the completion state is set, so handlers that call GetCompletionState see
	/// Success.
	/// </summary>
	public OnSucceedStateDelegate SignalSucceedState;

	public delegate void OnFailStateDelegate();
	public OnFailStateDelegate SignalFailState;

	public virtual void OnEnterState()
	{ }

	/// <summary>
	/// Coroutine form of entering; the base version yields nothing and ends at once.
	/// </summary>
	public virtual IEnumerator OnEnterStateRoutine()
	{ yield break; }

	public virtual void OnUpdateState()
	{
	}

	public virtual void OnExitState()
	{
	}

	public MissionCompletionState GetCompletionState()
	{ return MissionCompletionState; }

	/// <summary>
	/// Subclasses override CanFail and CanSucceed to veto an outcome; the base returns true.
	/// </summary>
	public virtual bool CanFail()
	{ return true;  }

	public virtual void OnFailState()
	{
		JWGameController.GetBatonSlottables().Clear();

		// Set before the signal, so subscribers already see Fail.
		MissionCompletionState = MissionCompletionState.Fail;

		if (SignalFailState != null)
		{ SignalFailState(); }
	}

	public virtual bool CanSucceed()
	{ return true;  }

	public virtual void OnSucceedState()
	{
		JWGameController.GetBatonSlottables().Clear();

		MissionCompletionState = MissionCompletionState.Success;

		if (SignalSucceedState != null)
		{ SignalSucceedState(); }
	}

	public bool GetMissionIsCompleted()
	{
		// InProgress is the only value treated as unfinished; Success and Fail both return true.
		if (MissionCompletionState == MissionCompletionState.InProgress)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	private void OnDeath(float deathTime)
	{
		AudioManager.PlaySound("HorribleDeath", GameController.GetAlpsHead());
		AudioManager.FadeOutMusic(2.0f);
	}

	public void SetEndlessType(EndlessType InEndlessType)
	{ this.EndlessType = InEndlessType; }

	public bool IsEndless()
	{
		// Any endless type other than None counts as endless.
		return (this.EndlessType != EndlessType.None);
	}

	public EndlessType GetEndlessType()
	{
		return this.EndlessType;
	}

	protected EndlessPanelManager GetEndlessPanelManager()
	{
		return EndlessPanelManager;
	}
}
