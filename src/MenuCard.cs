/*
 * A 3D menu card that turns toward the lead camera, grows when focused, shrinks when not, and
 * bounces then confirms when clicked. Focus is set from outside through SetFocused, which swaps
 * the outline, starts the matching scale animation and listens to the secondary button only while
 * focused. Releasing that button on a focused, clickable card plays the bounce and then
 * ConfirmSelection. Scales and timings come from the parent MenuCardDeckManager found in
 * Initialize, so Initialize must run before any animation. Each animation start cancels the
 * others, so only one scale coroutine runs at a time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MenuCard : MonoBehaviour {
	public delegate void OnFocusDelegate (MenuCard Card);

	[SerializeField]
	private Image			OutlineImage;
	[SerializeField]
	private Sprite			UnfocusedOutline;
	[SerializeField]
	private Sprite			FocusedOutline;

	[SerializeField]
	private bool			LookAtPlayer = true;

	/// <summary>
	/// Invoked only when focus changes from false to true, before OnGainedFocus.
	/// </summary>
	public OnFocusDelegate	SignalFocus;

	private bool			Focused;
	private bool			SubscribedToInput;

	protected MenuCardDeckManager	DeckManager;

	// How this card was initialized. In which deck?
	protected MenuCardDeck			Deck;

	protected bool					IsSelectable = true;

	private Coroutine		ActiveAnimateFocusedRoutine;
	private Coroutine		ActiveAnimateUnfocusedRoutine;
	private Coroutine		ActiveAnimateClickedRoutine;

	// Utilities
	private RectTransform rt {
		get {
			return (RectTransform)transform;
		}
	}

	public void Initialize (MenuCardDeck InDeck) {
		DeckManager = GetComponentInParent<MenuCardDeckManager>();
		Deck = InDeck;

		UpdateSelectability();
	}

	private void SetIsSelectable (bool InIsSelectable) {
		IsSelectable = InIsSelectable;
		OnIsSelectableChange();
	}

	private void UpdateSelectability () {
		bool bShouldBeSelectable = ShouldBeSelectable();
		// Only a real change triggers OnIsSelectableChange, which cancels animations and snaps the
		// card to its unfocused scale.
		if (bShouldBeSelectable != IsSelectable) {
			SetIsSelectable(bShouldBeSelectable);
		}
	}

	// Can be overridden by subclasses to change the logic for whether this card can be selected
	protected virtual bool ShouldBeSelectable () {
		return true;
	}

	protected virtual void OnIsSelectableChange () {
		CancelRunningAnimations();
		AnimateUnfocusedImmediate();
	}

	public bool GetIsFocused () {
		return Focused;
	}

	private void Update () {
		if (LookAtPlayer) {
			UpdateLook();
		}
	}

	private void UpdateLook () {
		Transform LeadCamTransform = GameController.GetLeadCamera().transform;
		Vector3 Direction = transform.position - LeadCamTransform.position;
		// Flattening the direction keeps the card upright, turning it only around the vertical
		// axis however high the camera sits.
		Direction.y = 0f;
		transform.rotation = Quaternion.LookRotation(Direction);
	}

	private bool CanBeClicked (bool OverrideSelectability = false) {
		// No click is possible without both singletons or while the deck is not interactable.
		// OverrideSelectability lets a focused but unselectable card pass.
		if (!Singleton<GameController>.DoesExist() || !Singleton<MenuNavigation>.DoesExist() || !Deck.IsInteractable()) {
			return false;
		}

		return Focused && (IsSelectable || OverrideSelectability);
	}

	private void AnimateClicked () {
		CancelRunningAnimations();
		// StartCoroutine cannot run on an inactive object, so the end state is applied at once
		// instead.
		if (gameObject.activeInHierarchy) {
			ActiveAnimateClickedRoutine = StartCoroutine(AnimateClickedRoutine());
		}
		else {
			AnimateClickedImmediate();
		}
	}

	private void AnimateFocused () {
		CancelRunningAnimations();
		if (gameObject.activeInHierarchy) {
			ActiveAnimateFocusedRoutine = StartCoroutine(AnimateFocusedRoutine());
		}
		else {
			AnimateFocusedImmediate();
		}
	}

	private void AnimateUnfocused () {
		CancelRunningAnimations();
		if (gameObject.activeInHierarchy) {
			ActiveAnimateUnfocusedRoutine = StartCoroutine(AnimateUnfocusedRoutine());
		}
		else {
			AnimateUnfocusedImmediate();
		}
	}

	private void AnimateFocusedImmediate () {
		transform.localScale = (IsSelectable ? DeckManager.GetFocusedActiveCardScale() : DeckManager.GetFocusedInactiveCardScale());
		OnFocused();
	}

	private void AnimateUnfocusedImmediate () {
		transform.localScale = DeckManager.GetUnfocusedCardScale();
	}

	private void AnimateClickedImmediate () {
		transform.localScale = DeckManager.GetUnfocusedCardScale();
		ConfirmSelection();
	}

	private void OnFocused () {
		DeckManager.OnHighlightCard();
	}

	private IEnumerator AnimateFocusedRoutine () {
		float Timer = 0f;
		float AnimDur = DeckManager.GetFocusedAnimDur();
		Vector3 InitialScale = transform.localScale;
		Vector3 FocusedScale = (IsSelectable ? DeckManager.GetFocusedActiveCardScale() : DeckManager.GetFocusedInactiveCardScale());
		
		while (Timer < AnimDur) {
			Timer += PauseController.deltaTime;
			// Timer advances before the lerp, so the last pass reaches Alpha 1 or beyond, which
			// Lerp clamps; the scale is then snapped.
			float Alpha = (Timer) / AnimDur;
			Vector3 Scale = Vector3.Lerp(InitialScale, FocusedScale, Alpha);
			transform.localScale = Scale;
			yield return null;
		}

		// The deck is notified only after the grow finishes, so a cancelled grow never notifies
		// it.
		OnFocused();

		transform.localScale = FocusedScale;
		ActiveAnimateFocusedRoutine = null;
	}

	private IEnumerator AnimateUnfocusedRoutine () {
		float Timer = 0f;
		float AnimDur = DeckManager.GetFocusedAnimDur();
		Vector3 InitialScale = transform.localScale;
		Vector3 UnfocusedScale = DeckManager.GetUnfocusedCardScale();
		
		while (Timer < AnimDur) {
			Timer += PauseController.deltaTime;
			float Alpha = (Timer) / AnimDur;
			Vector3 Scale = Vector3.Lerp(InitialScale, UnfocusedScale, Alpha);
			transform.localScale = Scale;
			yield return null;
		}
		
		transform.localScale = UnfocusedScale;
		ActiveAnimateUnfocusedRoutine = null;
	}

	private IEnumerator AnimateClickedRoutine () {
		float Timer = 0f;
		// The first half grows the card to 1.2 times its focused scale and the second half returns
		// it, each half lasting 0.075s.
		float AnimDur = 0.15f;
		// Clicks come only on a focused, selectable card, so the bounce starts and ends at its
		// focused scale even if a bounce or the grow is still running.
		Vector3 InitialScale = DeckManager.GetFocusedActiveCardScale();
		Vector3 BounceScale = InitialScale * 1.2f;

		while (Timer < AnimDur / 2f) {
			Timer += PauseController.deltaTime;
			float Alpha = (Timer) / (AnimDur / 2f);
			Vector3 Scale = Vector3.Lerp(InitialScale, BounceScale, Alpha);
			transform.localScale = Scale;
			yield return null;
		}

		while (Timer < AnimDur) {
			Timer += PauseController.deltaTime;
			// Subtracting the first half restarts Alpha at zero, so at Timer 0.1125 Alpha is
			// (0.1125 - 0.075) / 0.075 = 0.5.
			float Alpha = (Timer - (AnimDur / 2f)) / (AnimDur / 2f);
			Vector3 Scale = Vector3.Lerp(BounceScale, InitialScale, Alpha);
			transform.localScale = Scale;
			yield return null;
		}

		transform.localScale = InitialScale;
		ActiveAnimateClickedRoutine = null;
		// Selection is confirmed only after the bounce ends, so cancelling the click animation
		// also cancels the confirm.
		ConfirmSelection();
	}

	private void CancelRunningAnimations () {
		if (ActiveAnimateFocusedRoutine != null) {
			StopCoroutine(ActiveAnimateFocusedRoutine);
			ActiveAnimateFocusedRoutine = null;
		}

		if (ActiveAnimateUnfocusedRoutine != null) {
			StopCoroutine(ActiveAnimateUnfocusedRoutine);
			ActiveAnimateUnfocusedRoutine = null;
		}

		if (ActiveAnimateClickedRoutine != null) {
			StopCoroutine(ActiveAnimateClickedRoutine);
			ActiveAnimateClickedRoutine = null;
		}
	}

	private void OnDisable () {
		// Dropping the handlers on disable stops an inactive card from reacting to button
		// releases.
		if (SubscribedToInput) {
			UnsubscribeFromInput();
		}
	}

	protected virtual void ConfirmSelection () {
		PauseController.Resume();
		DeckManager.OnSelectCard();
	}

	public float GetWidth () {
		return rt.rect.width;
	}

	public float GetHeight () {
		return rt.rect.height;
	}

	public void SetFocused (bool focused) {
		// Captured before Focused is overwritten. The gain and loss hooks fire only on a real
		// change, while the animation restarts on every call.
		bool bChangedFocus = !(Focused == focused);

		Focused = focused;
		
		// Unselectable cards keep whatever outline sprite they already have.
		if (OutlineImage != null && IsSelectable) {
			OutlineImage.sprite = (focused) ? FocusedOutline : UnfocusedOutline;
		}

		if (focused) {
			AnimateFocused();
			// The flag keeps the handlers from being added twice when focus is set repeatedly.
			if (!SubscribedToInput) {
				SubscribeToInput();
			}
		}
		else {
			AnimateUnfocused();
			if (SubscribedToInput) {
				UnsubscribeFromInput();
			}
		}

		if (bChangedFocus) {
			if (focused) {
				if (SignalFocus != null) {
					SignalFocus(this);
				}
				OnGainedFocus();
			}
			else {
				OnLostFocus();
			}
		}
	}

	protected virtual void OnGainedFocus () {}

	protected virtual void OnLostFocus () {}

	private void SubscribeToInput () {
		InputEvents.SecondaryButtonPressed += OnSecondaryPressed;
		InputEvents.SecondaryButtonReleased += OnSecondaryReleased;

		SubscribedToInput = true;
	}

	private void UnsubscribeFromInput () {
		InputEvents.SecondaryButtonPressed -= OnSecondaryPressed;
		InputEvents.SecondaryButtonReleased -= OnSecondaryReleased;

		SubscribedToInput = false;
	}

	private void OnSecondaryPressed () {}

	/// <summary>
	/// Clicks act on button release, not press; the press handler does nothing.
	/// </summary>
	private void OnSecondaryReleased () {
		bool bOverrideSelectable = false;
		if (CanBeClicked(bOverrideSelectable)) {
			AnimateClicked();
		}
	}
}
