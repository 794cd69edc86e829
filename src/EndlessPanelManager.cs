/*
 * Forwards show and hide requests to its two serialized panels, one for in-game display and one
 * for end-game display.
 */
using UnityEngine;

public class EndlessPanelManager : MonoBehaviour {
	[SerializeField] private EndlessInGamePanel		InGamePanel;
	[SerializeField] private EndlessEndGamePanel	EndGamePanel;

	public void ShowEndGamePanel () {
		EndGamePanel.Show();
	}

	public void ShowInGamePanel () {
		InGamePanel.Show();
	}
	
	public void HideEndGamePanel () {
		EndGamePanel.Hide();
	}

	public void HideInGamePanel () {
		InGamePanel.Hide();
	}
}
