/*
 * One leaderboard row. With no Text assigned, SetScoreText falls back to a Text on the row's own
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardHighScoreRow : MonoBehaviour {
	[SerializeField]
	private Text		ScoreText;

	public void SetScoreText (string s) {
		if (ScoreText == null) {
			ScoreText = GetComponent<Text>();
		}
		
		ScoreText.text = s;
	}

	public void SetScoreScale (float Scale) {
		ScoreText.transform.localScale = new Vector3(Scale, Scale, 1f);
	}
}
