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

	private Quaternion LastControllerOrientation = Quaternion.identity;

	public bool InputIsBlocked {
		get {
			return _inputIsBlocked; 
		}
		set {
			_inputIsBlocked = value;
			dPadIsBlocked = value;
		}
	}

	/// <summary>
	/// Feeds the controller's Unity inputs to InputEvents every frame: the D-pad axes (inside the
	/// threshold they read as centred), the two buttons as pressed and released, and the Home
	/// button, which reaches Unity as the Escape key.
	/// </summary>
	private void Update()
	{
		InputEvents.FireXAxisInput(ReadAxis(horizontal_axis_definition));
		InputEvents.FireYAxisInput(ReadAxis(vertical_axis_definition));

		if (Input.GetButtonDown(primary_button_input_definition))
		{
			InputEvents.FirePrimaryButtonPressed();
		}
		if (Input.GetButtonUp(primary_button_input_definition))
		{
			InputEvents.FirePrimaryButtonReleased();
		}
		if (Input.GetButtonDown(secondary_button_input_definition))
		{
			InputEvents.FireSecondaryButtonPressed();
		}
		if (Input.GetButtonUp(secondary_button_input_definition))
		{
			InputEvents.FireSecondaryButtonReleased();
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			InputEvents.FireHomeButtonPressed();
		}
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			InputEvents.FireHomeButtonReleased();
		}
		FireWaggleOnFlick();
	}

	/// <summary>
	/// A flick: when the controller's pointing direction moves farther than simulatedFlickThreshold
	/// (the distance between the two unit directions, about 47 degrees) in one frame, the frame's
	/// change of yaw and pitch goes to InputEvents as a waggle.
	/// </summary>
	private void FireWaggleOnFlick()
	{
		Quaternion Orientation = Singleton<ToyBLE>.Instance.GetGyro();
		Vector3 Flick = Orientation * Vector3.forward - LastControllerOrientation * Vector3.forward;
		if (Flick.magnitude > simulatedFlickThreshold)
		{
			InputEvents.FireWaggle(Mathf.DeltaAngle(LastControllerOrientation.eulerAngles.y, Orientation.eulerAngles.y),
				Mathf.DeltaAngle(LastControllerOrientation.eulerAngles.x, Orientation.eulerAngles.x));
		}
		LastControllerOrientation = Orientation;
	}

	private float ReadAxis(string InAxisName)
	{
		float Value = Input.GetAxis(InAxisName);
		return Mathf.Abs(Value) > axisThreshold ? Value : 0.0f;
	}
}
