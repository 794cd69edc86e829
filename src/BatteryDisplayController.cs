/*
 * Shows a warning icon and text only while the connected ToyBLE controller reports critically low
 * battery, and blinks the icon. ForceRefreshIndicator reads the battery status and stores the
 * matching inspector-configured Indicator in CurrentIndicator. It runs on enable, on every pause
 * state change, and from Update whenever IndicatorRefreshTimer seconds have passed. Update then
 * draws from that entry each frame. All timing uses unscaled time, so the check and the blink keep
 * running while the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class BatteryDisplayController : MonoBehaviour
{
  private enum BatteryStatus
  {
    Unknown,
    Critical,
    Low,
    Mid,
    High,
  }

  /// <summary>
  /// Serialized so the Indicators array can be filled in the inspector, one entry per status to
  /// show.
  /// </summary>
  [System.Serializable]
  private class Indicator
  {
    public BatteryStatus ControllerStatus;
    public Sprite Image;
    public string Text = string.Empty;
  }

  [Header("Configuration")]
  [Tooltip("For the low battery indicator, how long to wait between blinks")]
  [SerializeField] private float LowBatteryBlinkRate = 0.5f;
  [SerializeField] private Indicator[] Indicators = new Indicator[4];
  [Tooltip("While pause menu active, how many seconds to wait before refreshing battery level")]
  [SerializeField] private float IndicatorRefreshTimer = 60.0f;

  // ==========================

  [Header("Controller UI")]
  [SerializeField] private Text ControllerText;
  [SerializeField] private Image ControllerImage;
  [SerializeField] private Image BackgroundControllerImage;

  // ==========================

  // Battery blinking values
  private float LowBatteryToggleAcc = 0.0f;
  private bool LowBatteryToggle = false;

  /// <summary>
  /// Set by ForceRefreshIndicator; Update reads it without a null check, so OnEnable must have
  /// refreshed it first.
  /// </summary>
  private Indicator CurrentIndicator;
  private float IndicatorUpdatedAt;

  private void Start()
  {
    PauseController.SubscribeStateChange(OnPauseStateChange);
  }

  private void OnPauseStateChange(PauseControllerState State)
  {
    ForceRefreshIndicator();
  }

  private void OnEnable()
  {
    ForceRefreshIndicator();
  }

  private void DisplayBatteryImages(bool bDisplay)
  {
    BackgroundControllerImage.gameObject.SetActive(bDisplay);
    ControllerImage.gameObject.SetActive(bDisplay);
    ControllerText.gameObject.SetActive(bDisplay);
  }

  private void Update()
  {
    // in pause menu, update the battery indicator every x seconds
    // in order to validate battery level
    RefreshIndicator();

    BatteryStatus ControllerStatus = CurrentIndicator.ControllerStatus;
    bool bIsLowBattery = (ControllerStatus == BatteryStatus.Critical);

    // The accumulator grows every frame, even when the status is not critical, so on entering
    // Critical the first flip can happen at once. Example: a rate of 0.5 at 60 fps flips about
    // every 30 frames.
    LowBatteryToggleAcc += Time.unscaledDeltaTime;
    if (bIsLowBattery && LowBatteryToggleAcc > LowBatteryBlinkRate)
    {
      LowBatteryToggleAcc = 0.0f;
      LowBatteryToggle = !LowBatteryToggle;
    }

    if (bIsLowBattery)
    {
      // Only ControllerImage.enabled blinks; the background and text GameObjects stay active the
      // whole time.
      DisplayBatteryImages(true);
      // The icon blinks, on and off every LowBatteryBlinkRate seconds.
      ControllerImage.enabled = LowBatteryToggle;
      ControllerImage.sprite = CurrentIndicator.Image;
      ControllerText.text = CurrentIndicator.Text;
    }
    else
    {
      DisplayBatteryImages(false);
    }
  }

  private void RefreshIndicator()
  {
    // Example: with the default 60 s, a refresh at t=10 is followed by the next one in the first
    // frame after t=70.
    bool bShouldForceRefresh = (Time.unscaledTime - IndicatorUpdatedAt) > IndicatorRefreshTimer;
    if (bShouldForceRefresh)
    {
      ForceRefreshIndicator();
    }
  }

  private void ForceRefreshIndicator()
  {
    BatteryStatus Status = GetBatteryStatus();
    CurrentIndicator = GetIndicator(Status);
    IndicatorUpdatedAt = Time.unscaledTime;
  }

  private Indicator GetIndicator(BatteryStatus InStatus)
  {
    // The first entry whose status matches wins; if none matches, entry 0 is the fallback, so the
    // array must not be empty.
    for (int i = 0; i < Indicators.Length; ++i)
    {
      if (InStatus == Indicators[i].ControllerStatus)
      {
        return Indicators[i];
      }
    }
    return Indicators[0];
  }

  //---------------------------------------------------------------
  // Returns battery status state if BT controllers is connected, unknown otherwise
  private BatteryStatus GetBatteryStatus()
  {
    if (!IsControllerConnected())
    {
      return BatteryStatus.Unknown;
    }
    ToyBLE Toy = ToyBLE.Instance;

    ToyBLE.BatteryStatus Status = Toy.GetBatteryStatus();
    switch (Status)
    {
      case ToyBLE.BatteryStatus.BS_FULL: return BatteryStatus.High;
      case ToyBLE.BatteryStatus.BS_66_PERCENT: return BatteryStatus.Mid;
      case ToyBLE.BatteryStatus.BS_33_PERCENT: return BatteryStatus.Low;
      case ToyBLE.BatteryStatus.BS_CRITICALLY_LOW: return BatteryStatus.Critical;
      default: return BatteryStatus.Unknown;
    }
  }

  private bool IsControllerConnected()
  {
    ToyBLE Toy = ToyBLE.Instance;
    return Toy != null &&
			     Toy.bDataReceived &&
			     Toy.isDeviceConnected;
  }
}
