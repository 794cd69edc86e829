using UnityEngine;

/// <summary>
/// The chase's jeep: the points runners jump onto, the GPS map on its dash, and the stop of the
/// path follower that drives it.
/// </summary>
public class ChaseVehicle : Vehicle
{
    public static ChaseVehicle Instance;

    public VehicleJumpPoint[] JumpPointGroup = new VehicleJumpPoint[0];

    [SerializeField] private GPSController GPS;

    private bool GPSInitialized;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Halts the jeep where it is: its path follower stops driving.
    /// </summary>
    public void StopVehicle()
    {
        ChasePathFollower Follower = GetComponent<ChasePathFollower>();
        if (Follower != null)
        {
            Follower.enabled = false;
        }
    }

    public bool IsGPSInitialized()
    {
        return GPSInitialized;
    }

    public void SetGPSData(GPSData InData)
    {
        GPS.InitializeGPSData(InData);
        GPSInitialized = true;
    }
}
