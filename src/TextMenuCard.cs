/*
 * A menu card that takes its sprites from its inspector-set type when it wakes and, when
 * confirmed, finishes the base card's confirmation before calling the one deck manager action for
 * that type.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Card with a fixed action. Its type picks its art from MenuCardSettings and what the deck manager
/// does when it is confirmed.
/// </summary>
public class TextMenuCard : MenuCard {
	[SerializeField]
	private TextMenuCardType	CardType;
	[SerializeField]
	private Image				CardImage;
	[SerializeField]
	private Image				ButtonHexImage;

	public TextMenuCardType GetCardType () {
		return CardType;
	}

	private void Awake () {
		// The sprites are looked up only once here, so the art matches the type the card had when
		// it woke.
		CardImage.sprite = MenuCardSettings.GetMenuCardSprite(CardType);
		ButtonHexImage.sprite = MenuCardSettings.GetButtonHexSprite(CardType);
	}

	protected override void ConfirmSelection () {
		base.ConfirmSelection();

		// Every one of the ten card types has a case; a type added later without one would be
		// confirmed and do nothing.
		switch (CardType) {
			case TextMenuCardType.Continue:				DeckManager.ContinueGame();			break;
			case TextMenuCardType.NewGame:				DeckManager.StartNewGame();			break;
			case TextMenuCardType.LevelSelect:			DeckManager.GoToLevelSelect();		break;
			case TextMenuCardType.Endless:				DeckManager.GoToEndlessSelect();	break;
			case TextMenuCardType.Credits:				DeckManager.GoToCredits();			break;
			case TextMenuCardType.Back:					DeckManager.GoBack();				break;
			case TextMenuCardType.EndlessGoToMainMenu:	DeckManager.GoToMainMenu();			break;
			case TextMenuCardType.EndlessRetry:			DeckManager.RetryEndless();			break;
			case TextMenuCardType.PausedResume:			DeckManager.ResumeGame();			break;
			case TextMenuCardType.Calibrate:			DeckManager.GoCalibrate();			break;
		}
	}
}
