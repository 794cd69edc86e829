/*
 * Shows a fraction by scaling the fill image's x, clamped to 0..1, so 1.5 draws a full bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillBar : MonoBehaviour {
	[SerializeField]
	private Image		FillImage;

	private void Awake () {
		SetPercent(0f);
	}

	public void SetPercent (float percent) {
		FillImage.rectTransform.localScale = new Vector2(Mathf.Clamp01(percent), 1f);
	}
}
