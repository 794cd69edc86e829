/*
 * An icon that pops in or out by scaling between zero and one over AnimDur seconds. Every public
 * call first stops any show or hide coroutine still running, so the latest request wins and two
 * routines never fight over the scale. The immediate variants set the end scale directly.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class InfoHex : MonoBehaviour {
	private Image		Image;
	private float		AnimDur = 0.2f;

	private Coroutine	ActiveShowRoutine;
	private Coroutine	ActiveHideRoutine;


	private void Awake () {
		Image = GetComponent<Image>();
	}

	public void SetHexType (InfoHexType InInfoHexType) {
		Image.sprite = MenuCardSettings.GetInfoHexSprite(InInfoHexType);
	}

	public void Show () {
		CancelAnyRunningAnimations();
		ActiveShowRoutine = StartCoroutine(ShowRoutine());
	}

	public void Hide () {
		CancelAnyRunningAnimations();
		ActiveHideRoutine = StartCoroutine(HideRoutine());
	}

	public void ShowImmediately () {
		CancelAnyRunningAnimations();
		transform.localScale = Vector3.one;
	}

	public void HideImmediately () {
		CancelAnyRunningAnimations();
		transform.localScale = Vector3.zero;
	}

	private IEnumerator ShowRoutine () {
		float Timer = 0f;
		while (Timer < AnimDur) {
			// Scale grows linearly with elapsed time, so at 0.1s of the 0.2s duration it is 0.5.
			// The last frame can stop short of 1, so the scale is snapped after the loop.
			float Scale = Timer / AnimDur;
			transform.localScale = new Vector3(Scale, Scale, 1f);
			
			Timer += Time.deltaTime;
			yield return null;
		}
		
		transform.localScale = Vector3.one;
	}

	private IEnumerator HideRoutine () {
		float Timer = 0f;
		while (Timer < AnimDur) {
			// Mirror of the show ramp: at 0.05s the scale is 0.75, and zero is snapped at the end.
			float Scale = 1f - Timer / AnimDur;
			transform.localScale = new Vector3(Scale, Scale, 1f);
			
			Timer += Time.deltaTime;
			yield return null;
		}
		
		transform.localScale = Vector3.zero;
	}

	private void CancelAnyRunningAnimations () {
		if (ActiveShowRoutine != null) {
			StopCoroutine(ActiveShowRoutine);
			ActiveShowRoutine = null;
		}

		if (ActiveHideRoutine != null) {
			StopCoroutine(ActiveHideRoutine);
			ActiveHideRoutine = null;
		}
	}
}
