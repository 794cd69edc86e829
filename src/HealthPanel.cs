/*
 * UI health display built on HealthObserver. Each redraw writes a rounded percent label, sets the
 * meter image's width as a share of its starting width, and tints the meter across three colors
 * split at two threshold points.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthPanel : HealthObserver {
	[SerializeField]
	private Text			PercentText;
	[SerializeField]
	private Image			MeterImage;

	private float			InitWidth;

	[SerializeField]
	private Color			HealthColorFull = new Color(0.23137255f, 0.61176470f, 0.80000000f);
	[SerializeField]
	private Color			HealthColorMiddle = new Color(0.96862745f, 0.63137260f, 0.08627451f);
	[SerializeField]
	private Color			HealthColorLow = new Color(0.84705883f, 0.23137255f, 0.11372549f);
	
	[SerializeField]
	private float			MiddleColorPoint = 0.5f;
	[SerializeField]
	private float			LowColorPoint = 0.25f;


	protected override void Start () {
		// The full width must be captured before base.Start, because base.Start calls UpdateMeter,
		// which reads InitWidth.
		InitWidth = MeterImage.rectTransform.rect.width;
		
		base.Start();
	}

	[ContextMenu("Randomize Value")]
	private void RandomizeValue () {
		// Editor context-menu helper that feeds a random health value from 0 to 100 through the
		// normal eased update path.
		OnUpdateHealth((int)(Random.value * 100f));
	}

	protected override void UpdateMeter () {
		float Percent = ShownHealth / JWGameController.GetHealth().GetMaxHealth();
		
		// Negative health shows as 0%, and 37.6 out of 100 rounds to 38%.
		PercentText.text = Mathf.Max(0, Mathf.RoundToInt(Percent * 100f)).ToString() + "%";
		// Width scales linearly from zero to the starting width, so 50% health draws half of
		// InitWidth.
		MeterImage.rectTransform.sizeDelta = MeterImage.rectTransform.sizeDelta.SetX(Mathf.Lerp(0f, InitWidth, Percent));
		
		UpdateColor();
	}

	private void UpdateColor () {
		float Percent = ShownHealth / JWGameController.GetHealth().GetMaxHealth();
		
		Color displayColor;
		if (Percent >= MiddleColorPoint) {
			float Alpha = (Percent - MiddleColorPoint) / (1f - MiddleColorPoint);
			displayColor = Color.Lerp(HealthColorMiddle, HealthColorFull, Alpha);
		}
		else if (Percent >= LowColorPoint) {
			float Alpha = (Percent - LowColorPoint) / (MiddleColorPoint - LowColorPoint);
			displayColor = Color.Lerp(HealthColorLow, HealthColorMiddle, Alpha);
		}
		else {
			displayColor = HealthColorLow;
		}
		
		MeterImage.color = displayColor;
	}
}
