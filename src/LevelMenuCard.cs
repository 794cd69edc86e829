/*
 * A menu card for one level. It decides whether the level may be picked and shows a completed
 * marker once save data has loaded. It lays out info hexes for the level's contents and reveals
 * them while focused. Confirming a selection loads the level's scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelMenuCard : MenuCard {
	[SerializeField]
	private Text			CompletedText;
	[SerializeField]
	private Image			LevelImage;
	[SerializeField]
	private InfoHexLayout	HexLayout;

	[SerializeField]
	private LevelType		LevelType;

	public LevelType GetLevelType () {
		return LevelType;
	}

	public string GetLevelName () {
		return LevelProgression.GetLevelName(LevelType);
	}

	private void InitializeHexes () {
		string LevelName = GetLevelName();
		LevelContents LevelContents = LevelProgression.GetLevelContents(LevelName);
		HexLayout.InitializeHexes(LevelContents);
	}

	protected override bool ShouldBeSelectable () {
		if (DeckManager.GetAllCardsEnabled()) {
			return true;
		}
		// Returning true from AllCardsEnabled means we can always select all cards in the menu no matter what

		string LevelName = LevelProgression.GetLevelName(LevelType);

		// We can always select Endless Levels
		if (LevelProgression.IsEndlessLevel(LevelName)) {
			return true;
		}

		// We can play any level we have ever beaten befor
		if (SaveManager.HasCompletedLevel(LevelName)) {
			return true;
		}

		// Only the next level to beat should be playable
		string FirstIncompleteLevel = SaveManager.GetFirstIncompleteLevel();
		bool bCanBeSelectable = string.Equals(FirstIncompleteLevel, LevelName);
		return bCanBeSelectable;
	}

	private void OnEnable () {
		StartCoroutine(InitializeCompletedText());

		// OnEnable can run many times, and InfoHexLayout only adds hexes, so the layout is built
		// only on first enable.
		if (!HexLayout.IsInitialized()) {
			InitializeHexes();
		}
	}

	protected override void OnIsSelectableChange () {
		base.OnIsSelectableChange();

		LevelImage.color = IsSelectable ? Color.white : DeckManager.GetColorWhenDisabled();
	}

	protected override void OnGainedFocus () {
		// Hexes are shown and hidden only for selectable cards, so a locked level reveals nothing
		// on focus.
		if (IsSelectable) {
			HexLayout.ShowHexes();
		}
	}

	protected override void OnLostFocus () {
		if (IsSelectable) {
			HexLayout.HideHexes();
		}
	}

	private IEnumerator InitializeCompletedText () {
		DisableCompletedText();
		// Waits frame by frame for save data, since completion cannot be known before then; the
		// marker stays hidden meanwhile.
		while (!SaveManager.HasLoaded) {
			yield return null;
		}

		if (SaveManager.HasCompletedLevel(LevelType)) {
			EnableCompletedText();
		}
		else {
			DisableCompletedText();
		}
	}

	public Image GetLevelImage () {
		return LevelImage;
	}

	private void EnableCompletedText () {
		CompletedText.enabled = true;
	}

	private void DisableCompletedText () {
		CompletedText.enabled = false;
	}

	protected override void ConfirmSelection () {
		base.ConfirmSelection();
		LoadScene();
	}

	private void LoadScene () {
		// The deck manager is told before the scene load is requested, and the level name doubles
		// as the scene name.
		DeckManager.OnWillExitMenuScene();
		string SceneName = GetLevelName();
		Singleton<MenuNavigation>.Instance.LoadScene(SceneName);
	}
}
