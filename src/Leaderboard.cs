/*
 * End-of-run leaderboard panel. Refresh writes the current score and fills each child row with the
 * saved high scores for the current endless type. It then finds where the current score sits in
 * that list, moves the bracket graphic onto that row and enlarges its text. Both the animated and
 * the immediate show call Refresh, so the board reflects the scores saved at that moment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Leaderboard : UIPanel {
	[SerializeField]
	private RectTransform			Brackets;
	[SerializeField]
	private Text					CurScoreText;
	private	LeaderboardHighScoreRow[]	LeaderboardEntries;
	
	[SerializeField]
	private float					BracketedHighScoreScale = 1.2f;

	protected override IEnumerator ShowRoutine () {
		Refresh();
		yield break;
	}

	public override void ShowImmediately () {
		Refresh();

		gameObject.SetActive(true);
	}

	private int GetCurrentScore () {
		return Singleton<EndlessScoreManager>.Instance.GetCurrentScore();
	}

	private void Awake () {
	}

	public void Refresh () {
		UpdateCurrentScore();
		UpdateHighScores();
		UpdateBracketedScore();
	}

	private void UpdateCurrentScore () {
		int Score = GetCurrentScore();
		string ScoreString = GetFormattedScoreString(Score);
		CurScoreText.text = ScoreString;
	}

	private void UpdateHighScores () {
		if (LeaderboardEntries == null) {
			// Rows are found once among this object's children and cached; their order decides
			// which saved score each row shows.
			LeaderboardEntries = GetComponentsInChildren<LeaderboardHighScoreRow>();
		}

		List<int> HighScores = GetCurrentHighScores();

		for (int i = 0; i < LeaderboardEntries.Length; i++) {
			int CurHighScore = HighScores[i];
			// The n0 format adds group separators and no decimals, so 12345 becomes 12,345 in an
			// English culture.
			string CurHighScoreString = string.Format("{0:n0}", CurHighScore);
			LeaderboardEntries[i].SetScoreText(CurHighScoreString);
		}
	}

	private List<int> GetCurrentHighScores () {
		EndlessType CurEndlessType = GameStateManager.GetCurrentState().GetEndlessType();
		return SaveManager.GetLeaderboardScores(CurEndlessType);
	}

	private string GetFormattedScoreString (int Score) {
		return string.Format("{0:n0}", Score);
	}

	private void UpdateBracketedScore () {
		int CurScore = GetCurrentScore();
		int ScoreIndex = GetIndexOfScoreInEntriesList(CurScore);
		PlaceBracketsOnScoreIndex(ScoreIndex);
		RefreshHighScoreScales(ScoreIndex);
	}

	/// <summary>
	/// Matches by value: the first equal entry is treated as this run's, and -1 means the score is
	/// not on the board.
	/// </summary>
	private int GetIndexOfScoreInEntriesList (int Score) {
		List<int> HighScores = GetCurrentHighScores();
		for (int i = 0; i < HighScores.Count; i++) {
			int CurHighScore = HighScores[i];
			if (Score == CurHighScore) {
				return i;
			}
		}

		return -1;
	}

	private void PlaceBracketsOnScoreIndex (int Index) {
		// An index of -1, or one past the visible rows, hides the brackets entirely.
		if (Index < 0 || Index >= LeaderboardEntries.Length) {
			Brackets.gameObject.SetActive(false);
			return;
		}

		Brackets.gameObject.SetActive(true);

		LeaderboardHighScoreRow CurEntry = LeaderboardEntries[Index];
		// Reparenting and zeroing both offsets stretches the brackets to fill the chosen row's
		// rect.
		Brackets.SetParent(CurEntry.transform);
		Brackets.offsetMax = Vector2.zero;
		Brackets.offsetMin = Vector2.zero;
	}

	private void RefreshHighScoreScales (int BracketedScoreIndex) {
		for (int i = 0; i < LeaderboardEntries.Length; i++) {
			LeaderboardHighScoreRow CurEntry = LeaderboardEntries[i];
			// Only the bracketed row is enlarged; every other row is reset to scale 1, so a
			// previous highlight does not linger.
			float Scale = (i == BracketedScoreIndex ? BracketedHighScoreScale : 1f);
			CurEntry.SetScoreScale(Scale);
		}
	}
}
