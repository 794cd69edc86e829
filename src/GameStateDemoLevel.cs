/*
 * Drives a playable level's outcome. Entering sends an analytics event and, in endless mode,
 * starts scoring. Success records completion and analytics for levels that count, fires the
 * inspector success event, runs the overridable SucceedRoutine and then loads the next scene.
 * Failure sends a failed event; endless runs then finish scoring and show the end-game panel,
 * while other runs play a red-then-black death fade and return to the main menu. AllowSuccess and
 * AllowFail let a scene veto either outcome.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class GameStateDemoLevel : GameStateGameModeBase 
{
	[SerializeField]
	private Color SuccessFadeColor = new Color( 200f / 255f, 200f / 255f, 200f / 255f ); //light grey
	[SerializeField]
	private Color DeathFadeColor = new Color( 112f / 255f, 15f / 255f, 15f / 255f ); //dark red

	[SerializeField]
	private Color SuccessLoadingColor = Color.black;

	[SerializeField]
	private UnityEngine.Events.UnityEvent OnSucceedEvent = new UnityEngine.Events.UnityEvent();
	[SerializeField]
	private float SuccessDelay = 5.0f;

	[SerializeField]
	private bool AllowSuccess = true;
	[SerializeField]
	private bool AllowFail = true;

	public string NextSceneName = string.Empty;

	private const float DeathRedFadeTime = 0.1f;
	private const float DeathRedFadeWaitTime = 1.0f;
	private const float DeathBlackFadeTime = 1.5f;

	public UnityEngine.Events.UnityEvent DieEvents;

	public override void OnEnterState()
	{
		base.OnEnterState();
		ToysAnalytics.SendEnterLevelEvent(GetOverallLevelName());

		if (IsEndless())
		{
			EndlessScoreManager ScoreManager = EndlessScoreManager.Instance;
			ScoreManager.StartScoring(GetEndlessType());
		}
	}

	public override bool CanSucceed()
	{ return AllowSuccess && base.CanSucceed(); }

	public override void OnSucceedState()
	{
		base.OnSucceedState();
		// The base call runs first, so the completion state and SignalSucceedState are set before
		// the coroutine starts its analytics and scene change.
		StartCoroutine(this.SucceedRoutineInternal());
	}

	private IEnumerator SucceedRoutineInternal()
	{
		if (IsOnCompletableLevel())
		{
			string LevelName = GetOverallLevelName();
			// Read before SaveLevelCompleted records this clear. A count of 0 marks a first
			// completion, and count + 1 numbers this one, so 2 earlier clears send 3.
			int LevelCompleteCount = SaveManager.LevelCompletedCount(LevelName);
			ToysAnalytics.SendLevelCompleteEvent(LevelName, LevelCompleteCount == 0, LevelCompleteCount + 1);
			SaveLevelCompleted();

			// Sent when all levels are completed but the game is not yet flagged as complete.
			if (!SaveManager.HasGameBeenCompleted() && SaveManager.HasCompletedAllLevels())
			{
				ToysAnalytics.SendGameCompleteEvent();
			}
		}

		OnSucceedEvent.Invoke();

		// Waiting on SucceedRoutine lets a subclass replace the delay and fade before the scene
		// loads; the Chase state yields a single frame.
		yield return StartCoroutine(SucceedRoutine());

		GoToNextScene();
	}

	/// <summary>
	/// The two ActivateSecurity scenes are left out of completion saves and completion analytics.
	/// </summary>
	private bool IsOnCompletableLevel()
	{
		string SceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		if (string.Equals(SceneName, "ActivateSecurity") || string.Equals(SceneName, "ActivateSecurity2"))
		{ return false; }

		return true;
	}

	protected virtual IEnumerator SucceedRoutine()
	{
		// With the defaults this is roughly 5 s, then a 2 s fade, then 5 s with load text, before
		// GoToNextScene runs.
		yield return new WaitForSeconds(SuccessDelay);
		yield return GameController.GetBlackFader().FadeUpToColor(2.0f, SuccessFadeColor);
		GameController.GetBlackFader().EnableLoadText(SuccessLoadingColor);
		yield return new WaitForSeconds(5f);
	}

	private void SaveLevelCompleted()
	{
		string LevelName = GetOverallLevelName();
		SaveManager.OnLevelCompleted(LevelName);
	}

	private void GoToNextScene()
	{
		PauseController.AllowPause(false); //don't allow pause while we load

		string ThisScene = GetOverallLevelName();
		Debug.Log("This is " + ThisScene);

		// Order of choice: an explicit NextSceneName first, then the main menu after the last
		// level, then LevelProgression's next level.
		if (string.IsNullOrEmpty(NextSceneName) == false)
		{
			Debug.Log("1. Going to " + NextSceneName);
			GameController.GameLoadScene(NextSceneName);
		}
		else
		if (LevelProgression.IsLastLevel(ThisScene))
		{
			Debug.Log("2. Going to Main Menu");
			GameController.GameLoadScene(JWGameController.MainMenuScene);
		}
		else
		{
			Debug.Log("3. Going to " + LevelProgression.GetNextLevel(ThisScene));
			GameController.GameLoadScene(LevelProgression.GetNextLevel(ThisScene));
		}
	}

	protected virtual string GetOverallLevelName()
	{
		string SceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		// Any scene whose name contains ActivateSecurity, such as ActivateSecurity2, reports as
		// ActivateSecurity, so the variants share one level name.
		if (SceneName.Contains("ActivateSecurity"))
		{ SceneName = "ActivateSecurity"; }

		return SceneName;
	}

	public override bool CanFail()
	{ return AllowFail && base.CanFail(); }

	public override void OnFailState()
	{
		base.OnFailState();

		string LevelName = GetOverallLevelName();
		JurassicAnalytics.SendLevelFailedEvent(LevelName);

		// Endless runs take the leaderboard path; DieEvents fires only on the non-endless death
		// path.
		if (IsEndless())
		{ StartCoroutine(LoadLeaderboardAndWait()); }
		else
		{ 
			StartCoroutine (DieAndLoadMainMenu ());
			DieEvents.Invoke ();
		}
	}

	private IEnumerator LoadLeaderboardAndWait()
	{
		EndlessPanelManager PanelManager = GetEndlessPanelManager();
		// Without a panel manager, an endless run falls back to the normal death fade and main
		// menu, and FinishScoring is not called.
		if (PanelManager != null)
		{
			EndlessScoreManager ScoreManager = EndlessScoreManager.Instance;
			ScoreManager.FinishScoring();
			PanelManager.ShowEndGamePanel();
		}
		else
		{
			yield return StartCoroutine(DieAndLoadMainMenu());
		}

		yield return null;
	}

	private IEnumerator DieAndLoadMainMenu()
	{
		PauseController.AllowPause(false); //don't allow pause while we load

		// The 0.1 s red fade is not awaited and runs during the 1 s wait. The 1.5 s black fade is
		// then waited in full, about 2.5 s in total before the load.
		GameController.GetBlackFader().FadeUpToColor(DeathRedFadeTime, DeathFadeColor);
		yield return new WaitForSeconds(DeathRedFadeWaitTime);

		GameController.GetBlackFader().FadeToBlack(true, DeathBlackFadeTime);
		yield return new WaitForSeconds(DeathBlackFadeTime);

		GameController.GetBlackFader().EnableLoadText(Color.white);

		yield return 0;
		GameController.GameLoadScene(JWGameController.MainMenuScene);
	}
}
