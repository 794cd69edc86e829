/*
 * Scene-wide singleton that holds the rig's cameras, heading nodes and fader, and exposes them
 * through static getters that return null when no instance exists. Awake takes the two eye cameras
 * and switches to the mobile setup, which enables them and makes the left eye the lead camera.
 * Start hooks D-pad and home-button input, fades the view in from black, and restores the cached
 * game ID from SaveManager. Heading calibration waits until ToyBLE reports that the controller can
 * be calibrated; after that, D-pad down recalibrates.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Serialization;
using UnityEngine.VR;
using UnityEngine.SceneManagement;

public class GameController : Singleton<GameController> {
    public enum CameraSystem
    {
        EditorRift,
        AlpsMobile
    }

	public CameraSystem cameraSystem;

    public enum DebugOutputType
    {
        None,
        ControllerOrientation
    }
    public DebugOutputType debugOutputType;

	[SerializeField] private Transform VisualHeadingNode;
	/// <summary>
	/// Each static getter follows the same pattern: it returns the serialized reference from the
	/// live instance, or null when no GameController exists.
	/// </summary>
	public static Transform GetVisualHeadingNode() {

		if( Singleton<GameController>.DoesExist() ) {
			return Singleton<GameController>.Instance.VisualHeadingNode;
		}
		return null;
	}

	[SerializeField] private Transform ControllerNode;
	public static Transform GetControllerNode() {

		if( Singleton<GameController>.DoesExist() ) {
			return Singleton<GameController>.Instance.ControllerNode;
		}
		return null;
	}

	[SerializeField] private Transform ControllerHeadingNode;
	public static Transform GetControllerHeadingNode() {
		
		if( Singleton<GameController>.DoesExist() ) {
			return Singleton<GameController>.Instance.ControllerHeadingNode;
		}
		return null;
	}

	[SerializeField] private Transform FollowPoint;

	[SerializeField] private BlackFader MyBlackFader;
	public static BlackFader GetBlackFader() {
		if( Singleton<GameController>.DoesExist() ) {
			return Singleton<GameController>.Instance.MyBlackFader;
		}
		return null;
	}

	
	
	public static bool EditorVRDevicePresent = false;

	private CameraSystem _cameraSetup = CameraSystem.AlpsMobile;

    /// <summary>
    /// The setter stores the value and also enables or disables the cameras; writing _cameraSetup
    /// directly would leave the cameras as they were.
    /// </summary>
    public CameraSystem CameraSetup
    {
        get
        {
            return _cameraSetup;
        }
        set
        {
            _cameraSetup = value;
            ChangeCameraSetup(value);
        }
    }

    /// <summary>
    /// FormerlySerializedAs lets scene data saved under the name editorRiftCamera load into this
    /// field.
    /// </summary>
    [SerializeField,FormerlySerializedAs("editorRiftCamera")]
    private Camera EditorRiftCam;

	public static Camera GetEditorRiftCam()
	{
		if( Singleton<GameController>.DoesExist() ) {
			return Singleton<GameController>.Instance.EditorRiftCam;
		}
		return null;
	}

    [SerializeField, FormerlySerializedAs("alpsHead")]
    private Transform AlpsHead;

	public static Transform GetAlpsHead()
	{
		if( Singleton<GameController>.DoesExist() ) {
			return Singleton<GameController>.Instance.AlpsHead;
		}
		return null;
	}

    /// <summary>
    /// Needs at least two entries: Awake reads index 0 as the left eye and index 1 as the right
    /// eye, and throws if either is missing.
    /// </summary>
    [SerializeField, FormerlySerializedAs("alpsEyeCameras")]
    private Camera[] AlpsEyeCameras;
    private Camera AlpsLeftEyeCamera;
    private Camera AlpsRightEyeCamera;

    [SerializeField]
    private Transform CamTransform;
	public static Transform GetCamTransform() {
		if( Singleton<GameController>.DoesExist() ) {
			return Singleton<GameController>.Instance.CamTransform;
		}
		return null;
	}

    [SerializeField]
    private ALPSController AlpsController;

	/// <summary>
	/// Set only by ChangeCameraSetup, to either the Rift camera or the left eye camera.
	/// </summary>
	private Camera LeadCamera;


	/// <summary>
	/// The eye cameras must be assigned before the CameraSetup setter runs, because
	/// ChangeCameraSetup makes AlpsLeftEyeCamera the lead camera; in the reverse order LeadCamera
	/// would be null.
	/// </summary>
	protected virtual void Awake()
	{
        AlpsLeftEyeCamera = AlpsEyeCameras[0];
        AlpsRightEyeCamera = AlpsEyeCameras[1];
        CameraSetup = CameraSystem.AlpsMobile;
	}

	protected virtual void Start()
    {

        PhosphorDetailManager.SetupDetail();

        
        // Stops the device screen from dimming or sleeping during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // This handler removes itself on its first call, so calibration is enabled only once per
        // GameController.
        Singleton<ToyBLE>.Instance.OnControllerCanBeCalibrated += OnControllerCanBeCalibrated;

		InputEvents.DPadUpPressed += DPadUpPressed;

        InputEvents.DPadDownPressed += DPadDownPressed;
		InputEvents.DPadLeftPressed += DPadLeftPressed;
		InputEvents.HomeButtonPressed += HomeButtonPressed;
		InputEvents.DPadRightPressed += DPadRightPressed;
        
        // With None selected, Start fires an empty debug output string once.
        if (debugOutputType == DebugOutputType.None)
        {
            GameEvents.FireSendDebugOutput(string.Empty);
        }

        // Starts fully black, then calls FadeToBlack(false) over 2 seconds to lift the black.
        MyBlackFader.SetBlack(true);
        MyBlackFader.FadeToBlack(false, 2.0f);
		LoadCachedGameID();
	}

	/// <summary>
	/// Notifies VOManager before the load; LoadScene with only a name replaces the current scene.
	/// </summary>
	public static void GameLoadScene(string InSceneName) {
		Singleton<VOManager>.Instance.PreChangeScene();

		UnityEngine.SceneManagement.SceneManager.LoadScene(InSceneName);
	}

	/// <summary>
	/// The empty D-pad and home handlers are virtual hooks for subclasses; only D-pad down does
	/// anything here, which is to recalibrate.
	/// </summary>
	protected virtual void DPadUpPressed() {
	}
	
	protected virtual void DPadDownPressed() {
        // recalibrate
        Calibrate();
	}
	
	protected virtual void DPadLeftPressed() {
	}

	protected virtual void HomeButtonPressed() {
	}

	protected virtual void DPadRightPressed() {
	}

    private bool CanCalibrate = false;
    /// <summary>
    /// The flag must be set before Calibrate runs, because Calibrate checks it.
    /// </summary>
    public void OnControllerCanBeCalibrated()
    {
        CanCalibrate = true;
        Singleton<ToyBLE>.Instance.OnControllerCanBeCalibrated -= OnControllerCanBeCalibrated;

        Calibrate();
    }

    /// <summary>
    /// Does nothing until ToyBLE has reported readiness, or while no ControlSaber exists. Otherwise
    /// it passes AlpsController's current device heading as the saber's base heading.
    /// </summary>
    private void Calibrate()
    {
        if (CanCalibrate && Singleton<ControlSaber>.DoesExist())
        {
            Singleton<ControlSaber>.Instance.CalibrateBaseHeading(AlpsController.GetDeviceHeading());
        }
    }


    public void SetScreenDebug(bool InScreenDebugEnabled) {
        AlpsController.DebugScreen = InScreenDebugEnabled;
    }

    /// <summary>
    /// The camera sets are mutually exclusive. Any value other than EditorRift takes the mobile
    /// branch, which enables every eye camera and leads with the left one.
    /// </summary>
    private void ChangeCameraSetup(CameraSystem cameraSystem)
    {
        if (cameraSystem == CameraSystem.EditorRift)
        {
            EditorRiftCam.enabled = true;

            for (int i = 0; i < AlpsEyeCameras.Length; i++)
            {
                AlpsEyeCameras[i].enabled = false;
            }
            LeadCamera = EditorRiftCam;
        }
        else
        {
            EditorRiftCam.enabled = false;

            for (int i = 0; i < AlpsEyeCameras.Length; i++)
            {
                AlpsEyeCameras[i].enabled = true;
            }
            LeadCamera = AlpsLeftEyeCamera;
        }
    }

    /// <summary>
    /// Returns true for any of the three rig cameras, whichever setup is currently active.
    /// </summary>
    public bool IsVRCamera(Camera InCamera) {
		return EditorRiftCam == InCamera || AlpsLeftEyeCamera == InCamera || AlpsRightEyeCamera == InCamera;
    }

    public static Camera GetLeadCamera()
	{
		if( Singleton<GameController>.DoesExist() ) {
			return Singleton<GameController>.Instance.LeadCamera;
		}
		return null;
	}
    
    /// <summary>
    /// Divides CamTransform's scale by 1000 and multiplies the Rift camera's own scale by 1000. For
    /// a camera under CamTransform, its net scale stays the same while local position offsets
    /// shrink: an offset of 0.1 becomes 0.0001 in world space. Each call compounds the effect.
    /// </summary>
    private void ForceRiftToNoPositionTracking()
    {
        float trackingMultiplier = 1000.0f;
        CamTransform.localScale /= trackingMultiplier;
        EditorRiftCam.transform.localScale = EditorRiftCam.transform.localScale * trackingMultiplier;
    }

    /// <summary>
    /// Reparents with worldPositionStays true, so FollowPoint keeps its world pose. This needs a
    /// live instance with a lead camera set.
    /// </summary>
    public void UpdateFollowPointParent()
    {
        FollowPoint.SetParent(GameController.GetLeadCamera().transform, true);
    }

    public void ToggleDebugGUI()
    {
        ToyBLE toybleRef = Singleton<ToyBLE>.Instance;

        toybleRef.showgui = !toybleRef.showgui;
    }

    private bool VRDevicePresent()
    {
        return VRDevice.isPresent;
    }

    /// <summary>
    /// The pulse runs as a coroutine on this object, so it stops if the object is disabled.
    /// </summary>
    public void WarningRed(float alpha)
    {
        StartCoroutine(PulseRed(alpha));
    }

    /// <summary>
    /// Fades up to a dark red at the given alpha over 0.05 s, holds for 0.1 s, then calls
    /// FadeToBlack(false) over 0.4 s, waiting on each step in turn.
    /// </summary>
    protected IEnumerator PulseRed(float alpha)
    {
        yield return GetBlackFader().FadeUpToColor(0.05f, new Color(0.4392157f, 0.05882353f, 0.05882353f, alpha));
        yield return new WaitForSeconds(0.1f);
        yield return GetBlackFader().FadeToBlack(false, 0.4f);
    }

    /// <summary>
    /// Removes the input handlers added in Start, so a destroyed controller gets no further button
    /// events.
    /// </summary>
    private void OnDestroy()
    {
		InputEvents.DPadUpPressed -= DPadUpPressed;
		
		InputEvents.DPadDownPressed -= DPadDownPressed;
		InputEvents.DPadLeftPressed -= DPadLeftPressed;
		InputEvents.HomeButtonPressed -= HomeButtonPressed;
		InputEvents.DPadRightPressed -= DPadRightPressed;
    }

	/// <summary>
	/// Hands the controller type saved by SaveManager to ToyBLE as its cached game ID.
	/// </summary>
	public void LoadCachedGameID() {
		byte gameID = Singleton<SaveManager>.Instance.GetControllerType();
		Singleton<ToyBLE>.Instance.SetCachedGameID(gameID);
	}

	/// <summary>
	/// The reverse of LoadCachedGameID: it reads ToyBLE's current game ID, persists it, and caches
	/// it in ToyBLE again.
	/// </summary>
	public void SaveCachedGameID(){
		byte controllerType = Singleton<ToyBLE>.Instance.GetGameID();
		Singleton<SaveManager>.Instance.SetControllerType(controllerType);
		Singleton<ToyBLE>.Instance.SetCachedGameID(controllerType);
	}
}
