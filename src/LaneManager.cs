using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Splits the space around the manager into NumLanes angular lanes over DegreeRange degrees and
/// three distance rings (see TensionZone). It also holds the lists that dinos and marker points
/// register into, and starts the first wave.
/// </summary>
public class LaneManager : Singleton<LaneManager>
{
    [SerializeField]
    [Range(3, 20)]
    private int NumLanes = 8;

    [Range(0, 360)]
    [SerializeField]
    private float DegreeRange = 360;

    /// <summary>
    /// Ring widths, not radii: each ring starts where the next one in ends. With the defaults,
    /// Danger is 0–4, InnerMiddle 4–12 and Stalker from 12 on; a dino enters the Stalker ring at its
    /// outer edge, 18.
    /// </summary>
    [SerializeField]
    private float DangerZoneRadius = 4f;
    [SerializeField]
    private float InnerMiddleZoneRadius = 8f;
    [SerializeField]
    private float StalkZoneRadius = 6f;

    private List<TensionGroundEnemy> ActiveDinos = new List<TensionGroundEnemy>();
    private List<TensionHidingSpot> HidingSpots = new List<TensionHidingSpot>();
    private List<JumpPoint> JumpPoints = new List<JumpPoint>();
    private List<DiePoint> DiePoints = new List<DiePoint>();
    private List<TensionIrexAttackPoint> IrexAttackPoints = new List<TensionIrexAttackPoint>();

    private void Start()
    {
        Singleton<WaveManager>.Instance.SpawnNextWave();
    }

    public int GetNumLanes()
    {
        return NumLanes;
    }

    /// <summary>
    /// Lanes loop only when the arc is full.
    /// </summary>
    public bool GetCanLoop()
    {
        return DegreeRange >= 360;
    }

    public float GetDegreesPerLane()
    {
        return DegreeRange / (float)NumLanes;
    }

    /// <summary>
    /// Wraps a lane number into 0..NumLanes-1 when the lanes loop, else clamps it to the arc.
    /// </summary>
    public int RepeatLaneNum(int InLane)
    {
        if (GetCanLoop())
        {
            return (InLane % NumLanes + NumLanes) % NumLanes;
        }
        return Mathf.Clamp(InLane, 0, NumLanes - 1);
    }

    /// <summary>
    /// 1 when the lane numbers go up from one lane to the other, -1 when they go down; round a
    /// full circle, the shorter way.
    /// </summary>
    public int GetDirectionToLane(int InFromLane, int InToLane)
    {
        int Steps = InToLane - InFromLane;
        if (GetCanLoop())
        {
            Steps = RepeatLaneNum(Steps);
            return Steps <= NumLanes / 2 ? 1 : -1;
        }
        return Steps >= 0 ? 1 : -1;
    }

    /// <summary>
    /// The lane whose angular span holds the position, measured around the manager from its yaw.
    /// Positions past the end of a partial arc count as the last lane.
    /// </summary>
    public int GetLaneAtPosition(Vector3 InPosition)
    {
        Vector3 Delta = InPosition - transform.position;
        float Degree = Mathf.Atan2(Delta.z, Delta.x) * Mathf.Rad2Deg;
        Degree = Mathf.Repeat(Degree + transform.eulerAngles.y, 360.0f);
        return Mathf.Min(Mathf.FloorToInt(Degree / GetDegreesPerLane()), NumLanes - 1);
    }

    /// <summary>
    /// Turns Vector3.right onto the lane angle, fractional lanes in between: lane 2.5 is the
    /// middle of lane 2. It measures angles as GetLaneAtPosition does.
    /// </summary>
    public Quaternion GetLaneInterpRotation(float InFractionalLane)
    {
        return transform.rotation * Quaternion.Euler(0, -InFractionalLane * GetDegreesPerLane(), 0);
    }

    public TensionZone GetZoneAtPosition(Vector3 InPosition)
    {
        float Dist = (InPosition - transform.position).magnitude;
        if (Dist < DangerZoneRadius)
        {
            return TensionZone.Danger;
        }
        if (Dist < DangerZoneRadius + InnerMiddleZoneRadius)
        {
            return TensionZone.InnerMiddle;
        }
        return TensionZone.Stalker;
    }

    public bool IsInZone(Vector3 InPosition, TensionZone InZone)
    {
        return GetZoneAtPosition(InPosition) == InZone;
    }

    /// <summary>
    /// Where a dino coming in along the middle of the lane enters the zone: its outer edge.
    /// </summary>
    public Vector3 GetLaneZoneStart(int InLane, TensionZone InZone)
    {
        float Radius = DangerZoneRadius;
        if (InZone == TensionZone.InnerMiddle)
        {
            Radius += InnerMiddleZoneRadius;
        }
        else if (InZone == TensionZone.Stalker)
        {
            Radius += InnerMiddleZoneRadius + StalkZoneRadius;
        }
        return transform.position + GetLaneInterpRotation(InLane + 0.5f) * Vector3.right * Radius;
    }

    /// <summary>
    /// The live list, not a copy.
    /// </summary>
    public List<TensionGroundEnemy> GetActiveDinos()
    {
        return ActiveDinos;
    }

    public void RegisterDino(TensionGroundEnemy InDino)
    {
        ActiveDinos.Add(InDino);
    }

    public void DeregisterDino(TensionGroundEnemy InDino)
    {
        ActiveDinos.Remove(InDino);
    }

    public List<TensionHidingSpot> GetHidingSpots()
    {
        return HidingSpots;
    }

    public List<JumpPoint> GetJumpPoints()
    {
        return JumpPoints;
    }

    public List<DiePoint> GetDiePoints()
    {
        return DiePoints;
    }

    /// <summary>
    /// Markers register while enabled; deregistering is skipped once the manager is gone.
    /// </summary>
    public static void RegisterHidingSpot(TensionHidingSpot InHideSpot)
    {
        if (!Instance.HidingSpots.Contains(InHideSpot))
        {
            Instance.HidingSpots.Add(InHideSpot);
        }
    }

    public static void DeregisterHidingSpot(TensionHidingSpot InHideSpot)
    {
        if (DoesExist())
        {
            Instance.HidingSpots.Remove(InHideSpot);
        }
    }

    public static void RegisterJump(JumpPoint InJumpPoint)
    {
        if (!Instance.JumpPoints.Contains(InJumpPoint))
        {
            Instance.JumpPoints.Add(InJumpPoint);
        }
    }

    public static void DeregisterJump(JumpPoint InJumpPoint)
    {
        if (DoesExist())
        {
            Instance.JumpPoints.Remove(InJumpPoint);
        }
    }

    public static void RegisterDie(DiePoint InDiePoint)
    {
        if (!Instance.DiePoints.Contains(InDiePoint))
        {
            Instance.DiePoints.Add(InDiePoint);
        }
    }

    public static void DeregisterDie(DiePoint InDiePoint)
    {
        if (DoesExist())
        {
            Instance.DiePoints.Remove(InDiePoint);
        }
    }

    public static void RegisterIrexAttackPoint(TensionIrexAttackPoint InIrexAttackPoint)
    {
        if (!Instance.IrexAttackPoints.Contains(InIrexAttackPoint))
        {
            Instance.IrexAttackPoints.Add(InIrexAttackPoint);
        }
    }

    public static void DeregisterIrexAttackPoint(TensionIrexAttackPoint InIrexAttackPoint)
    {
        if (DoesExist())
        {
            Instance.IrexAttackPoints.Remove(InIrexAttackPoint);
        }
    }
}
