/*
 * Turns the eased health value from HealthObserver into a 3D bar. Each redraw scales this
 * transform's x or y, chosen by FillType, by the health fraction. It then tints the child mesh's
 * material by blending three colors between two threshold points. Redraws happen when the base
 * class first reads health in Start and on every eased step afterwards.
 */
using UnityEngine;

public class HealthBar : HealthObserver {
	[SerializeField]
	private FillType		FillType;

	private MeshRenderer	MeshRenderer;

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


	private void Awake () {
		// Awake runs before the base Start calls UpdateMeter, so the renderer is found before the
		// first color write.
		MeshRenderer = GetComponentInChildren<MeshRenderer>();
	}

	protected override void UpdateMeter () {
		float Percent = ShownHealth / JWGameController.GetHealth().GetMaxHealth();
		
		if (FillType == FillType.Horizontal) {
			transform.localScale = transform.localScale.SetX(Mathf.Lerp(0f, 1f, Percent));
		}
		else if (FillType == FillType.Vertical) {
			transform.localScale = transform.localScale.SetY(Mathf.Lerp(0f, 1f, Percent));
		}
		
		UpdateColor();
	}

	private void UpdateColor () {
		float Percent = ShownHealth / JWGameController.GetHealth().GetMaxHealth();
		
		Color displayColor;
		if (Percent >= MiddleColorPoint) {
			// At or above the middle point, the fraction is rescaled to 0..1 across the top band.
			// With the defaults, 0.75 gives Alpha (0.75 - 0.5) / 0.5 = 0.5, halfway from the
			// middle color to the full color.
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
		
		MeshRenderer.material.color = displayColor;
	}
}
