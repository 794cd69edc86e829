/*
 * Shows the leaderboard when this panel shows, and hides it when the panel hides, then deactivates
 * the panel's game object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EndlessEndGamePanel : UIPanel {
	[SerializeField]
	private Leaderboard			Leaderboard;
	
	protected override IEnumerator ShowRoutine() {
		Leaderboard.Show();
		yield break;
	}

	protected override IEnumerator HideRoutine() {
		Leaderboard.Hide();
		gameObject.SetActive(false);
		yield break;
	}
}
