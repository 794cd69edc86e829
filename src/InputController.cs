using UnityEngine;

public class InputController : Singleton<InputController> {
	public const string horizontal_axis_definition = "Horizontal";
	public const string vertical_axis_definition = "Vertical";
	public const string primary_button_input_definition = "Primary Button";	
	public const string secondary_button_input_definition = "Secondary Button";

	public const float axisThreshold = 0.02f;
	private const float simulatedFlickThreshold = 0.8f;

	/// <summary>
	/// Static, so every instance shares it and it can be read without the singleton.
	/// </summary>
	public static bool dPadIsBlocked = false;

	private bool _inputIsBlocked = false;

	public bool InputIsBlocked {
		get {
			return _inputIsBlocked; 
		}
		set {
			if (value == true) 
			{
				dPadIsBlocked = true;	
			}
		}
	}

}
