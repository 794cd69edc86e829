/*
 * Owns the ring of lanes and distance zones around its transform, and keeps registries of scene
 * points and active dinos. Point components add themselves through the static Register calls and
 * remove themselves through Deregister. Zone helpers stack the four radii outward, so Danger,
 * InnerMiddle, OuterMiddle and Stalker are consecutive rings. Other code asks it which zone a
 * position is in, for random points in a zone, and for lane rotations. Start asks WaveManager to
 * spawn the first wave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class TurretTerrorLaneManager : Singleton<TurretTerrorLaneManager>
{
	/// <summary>
	/// Lane count, used by GetLaneRotation and the gizmo loop; the inspector limits it to 3–20.
	/// </summary>
	[SerializeField]
	[Range(3, 20)]
	int NumLanes = 8;

	/// <summary>
	/// Arc the lanes cover; only 360 counts as a closed loop in GetCanLoop.
	/// </summary>
	[Range(0, 360)]
	[SerializeField]
	float DegreeRange = 360;

	/// <summary>
	/// The radii are ring widths stacked outward, not absolute distances: with the defaults, Danger
	/// is 0–4, InnerMiddle 4–12, OuterMiddle 12–16 and Stalker 16–19.
	/// </summary>
	[SerializeField]
	float DangerZoneRadius = 4f;
	[SerializeField]
	float InnerMiddleZoneRadius = 8f;
	[SerializeField]
	float OuterMiddleZoneRadius = 4f;
	[SerializeField]
	float StalkZoneRadius = 3f;
	
	
	/// <summary>
	/// Registries filled by the Register methods; the getters hand out these same lists rather than
	/// copies.
	/// </summary>
	List<TurretTerrorGroundEnemy> ActiveDinos = new List<TurretTerrorGroundEnemy>();
	List<TurretTerrorHidingSpot> HidingSpots = new List<TurretTerrorHidingSpot>();
	List<TurretTerrorJumpPoint> JumpPoints = new List<TurretTerrorJumpPoint>();
	List<TurretTerrorDiePoint> DiePoints = new List<TurretTerrorDiePoint>();
	List<OuterEdgeExitPoint> OuterEdgeExitPoints = new List<OuterEdgeExitPoint>();
	List<TurretTerrorIrexAttackPoint> IrexAttackPoints = new List<TurretTerrorIrexAttackPoint>();

	public int GetNumLanes()
	{
		return NumLanes;
	}

	public bool GetCanLoop()
	{
		return DegreeRange >= 360;
	}

	/// <summary>
	/// With defaults, 360 / 8 gives 45 degrees per lane.
	/// </summary>
	public float GetDegreesPerLane()
	{
		return DegreeRange / GetNumLanes();
	}

	FloatRange DangerZoneRange
	{
		get { return new FloatRange(0, DangerZoneRadius); }
	}

	/// <summary>
	/// Starts where Danger ends and adds its own width: 4 to 4 + 8 = 12 with defaults.
	/// </summary>
	public FloatRange InnerMiddleZoneRange
	{
		get
		{
			FloatRange R = DangerZoneRange;
			R.min = R.max;
			R.max += InnerMiddleZoneRadius;
			return R;
		}
	}

	public FloatRange OuterMiddleZoneRange
	{
		get
		{
			FloatRange R = InnerMiddleZoneRange;
			R.min = R.max;
			R.max += OuterMiddleZoneRadius;
			return R;
		}
	}

	FloatRange StalkZoneRange
	{
		get
		{
			// Extends the OuterMiddle ring: with defaults, 16 to 16 + 3 = 19.
			FloatRange R = OuterMiddleZoneRange;
			R.min = OuterMiddleZoneRange.max;
			R.max += StalkZoneRadius;
			return R;
		}
	}

	public List<TurretTerrorGroundEnemy> GetActiveDinos()
	{
		return ActiveDinos;
	}

	void Start()
	{
		// Needs a WaveManager instance in the scene when this Start runs.
		Singleton<WaveManager>.Instance.SpawnNextWave();
	}

	public void RegisterDino(TurretTerrorGroundEnemy InDino)
	{
		ActiveDinos.Add(InDino);
	}

	public void DeregisterDino(TurretTerrorGroundEnemy InDino)
	{
		ActiveDinos.Remove(InDino);
	}

	public List<TurretTerrorHidingSpot> GetHidingSpots()
	{
		return HidingSpots;
	}

	public static void RegisterHidingSpot(TurretTerrorHidingSpot InHideSpot)
	{
		// Skips spot entries already in the list, so registering twice leaves one entry.
		if(!Instance.HidingSpots.Contains(InHideSpot))
		{
			Instance.HidingSpots.Add(InHideSpot);
		}
	}

	public static void DeregisterHidingSpot(TurretTerrorHidingSpot InHideSpot)
	{
		// Deregistration first checks that the singleton still exists, so points disabled after
		// the manager is gone do nothing. Registration uses Instance directly.
		if(DoesExist())
		{
			Instance.HidingSpots.Remove(InHideSpot);
		}
	}

	public List<TurretTerrorJumpPoint> GetJumpPoints()
	{
		return JumpPoints;
	}

	public static void RegisterJump(TurretTerrorJumpPoint InJumpPoint)
	{
		if(!Instance.JumpPoints.Contains(InJumpPoint))
		{
			Instance.JumpPoints.Add(InJumpPoint);
		}
	}

	public static void DeregisterJump(TurretTerrorJumpPoint InJumpPoint)
	{
		if(DoesExist())
		{
			Instance.JumpPoints.Remove(InJumpPoint);
		}
	}

	public List<TurretTerrorDiePoint> GetDiePoints()
	{
		return DiePoints;
	}

	public static void RegisterDie(TurretTerrorDiePoint InDiePoint)
	{
		// There is no duplicate check here, so registering the same point twice lists it twice,
		// and List.Remove drops only one copy.
		Instance.DiePoints.Add(InDiePoint);
	}

	public static void DeregisterDie(TurretTerrorDiePoint InDiePoint)
	{
		if(DoesExist())
		{
			Instance.DiePoints.Remove(InDiePoint);
		}
	}

	public List<OuterEdgeExitPoint> GetOuterEdgeExitPoints()
	{
		return OuterEdgeExitPoints;
	}

	public static void RegisterOuterEdgeExitPoint(OuterEdgeExitPoint InOuterEdgeExitPoint)
	{
		Instance.OuterEdgeExitPoints.Add(InOuterEdgeExitPoint);
	}

	public static void DeregisterOuterEdgeExitPoint(OuterEdgeExitPoint InOuterEdgeExitPoint)
	{
		if(DoesExist())
		{
			Instance.OuterEdgeExitPoints.Remove(InOuterEdgeExitPoint);
		}
	}

	public List<TurretTerrorIrexAttackPoint> GetIrexAttackPoints()
	{
		return IrexAttackPoints;
	}

	public static void RegisterIrexAttackPoint(TurretTerrorIrexAttackPoint InIrexAttackPoint)
	{
		Instance.IrexAttackPoints.Add(InIrexAttackPoint);
	}

	public static void DeregisterIrexAttackPoint(TurretTerrorIrexAttackPoint InIrexAttackPoint)
	{
		if(DoesExist())
		{
			Instance.IrexAttackPoints.Remove(InIrexAttackPoint);
		}
	}

	/// <summary>
	/// Takes each position's angle around the world origin in the XZ plane, adds this manager's
	/// yaw, and wraps it into 0–360. Returns 1 when B's angle is greater or equal, because
	/// Mathf.Sign(0) is 1; otherwise -1. Wrapping matters: A at 350 and B at 10 give -1.
	/// </summary>
	public int GetDirectionFromPositionAngles(Vector3 PositionA, Vector3 PositionB)
	{
		float FlyingAngle = Mathf.Atan2(PositionA.z, PositionA.x) * Mathf.Rad2Deg;
		FlyingAngle = Mathf.Repeat(FlyingAngle + transform.rotation.eulerAngles.y, 360);
 
		float TargetAngle = Mathf.Atan2(PositionB.z, PositionB.x) * Mathf.Rad2Deg;
		TargetAngle = Mathf.Repeat(TargetAngle + transform.rotation.eulerAngles.y, 360);

		return Mathf.Sign(TargetAngle - FlyingAngle) > 0.0f ? 1 : -1;
	}

	/**
	 * Get a random position in a zone
	 */
	public Vector3 GetRandomPointInZone(TurretTerrorZone InZone)
	{
		// Normalizing the unit-circle sample gives a horizontal direction of length one.
		Vector2 Dir2D = UnityEngine.Random.insideUnitCircle.normalized;
		Vector3 Dir3D = new Vector3(Dir2D.x, 0, Dir2D.y);

		// Zones not matched below, such as None, keep this default-constructed range.
		FloatRange DistRange = new FloatRange();
		if(InZone == TurretTerrorZone.Danger)
		{
			DistRange = DangerZoneRange;
		}
		else if(InZone == TurretTerrorZone.InnerMiddle)
		{
			DistRange = InnerMiddleZoneRange;
		}
		else if(InZone == TurretTerrorZone.OuterMiddle)
		{
			DistRange = OuterMiddleZoneRange;
		}
		else if(InZone == TurretTerrorZone.Stalker)
		{
			DistRange = StalkZoneRange;
		}
		
		float Dist = DistRange.Random;

		return transform.position + Dir3D * Dist;
	}

	public TurretTerrorZone GetZoneAtPosition(Vector3 InPosition)
	{
		// Uses full 3D distance from the manager's position, so height counts too.
		float Dist = (InPosition - transform.position).magnitude;

		// Upper bounds are strict, so a point exactly 4 units out with defaults is InnerMiddle,
		// and anything at 19 or beyond is None.
		if(Dist < DangerZoneRange.max)
		{
			return TurretTerrorZone.Danger;
		}
		else if(Dist < InnerMiddleZoneRange.max)
		{
			return TurretTerrorZone.InnerMiddle;
		}
		else if(Dist < OuterMiddleZoneRange.max)
		{
			return TurretTerrorZone.OuterMiddle;
		}
		else if(Dist < StalkZoneRange.max)
		{
			return TurretTerrorZone.Stalker;
		}
		else
		{
			return TurretTerrorZone.None;
		}
	}


	public bool IsInZone(Vector3 InPosition, TurretTerrorZone InZone)
	{
		return (GetZoneAtPosition(InPosition) == InZone);
	}

	/// <summary>
	/// Each lane turns by -Index × DegreeRange / NumLanes about the manager's yaw: with 8 lanes
	/// over 360, lane 2 sits at -90 degrees. Index NumLanes gives the far end of the arc.
	/// </summary>
	public Quaternion GetLaneRotation(int Index)
	{
		return transform.rotation * Quaternion.Euler(0, -Index * DegreeRange / NumLanes, 0);
	}

	/// <summary>
	/// For each lane it draws a radial line per zone and a chord to the next lane as the zone edge.
	/// The 0.99 and 1.01 factors pull the chords just inside each ring, so neighbouring zones'
	/// edges do not overlap.
	/// </summary>
	void OnDrawGizmos()
	{
		int Num = GetNumLanes();
		for(int I = 0; I < Num; I++)
		{
			Vector3 LaneDir = GetLaneRotation(I) * Vector3.right;

			int NextIndex = I + 1;
			Vector3 NextLaneDir = GetLaneRotation(NextIndex) * Vector3.right;

			if(Application.isPlaying)
			{
				Vector3 LaneStalkPoint = LaneDir * StalkZoneRange.Midpoint;
				Vector3 NextLaneStalkPoint = NextLaneDir * StalkZoneRange.Midpoint;
				// Labels appear only in play mode, centred between this lane and the next at the
				// middle of the Stalker ring.
				GizmosImmediate.DrawLabel(transform.position + (LaneStalkPoint + NextLaneStalkPoint) * 0.5f, "" + I);
			}

			Gizmos.color = Color.red * 2;
			Gizmos.DrawLine(transform.position + LaneDir * DangerZoneRange.min, transform.position + LaneDir * DangerZoneRange.max);
			// The last lane also draws the closing radial line at the end of the arc, which is
			// needed when DegreeRange is under 360.
			if(I == Num - 1)
			{
				Gizmos.DrawLine(transform.position + LaneDir * DangerZoneRange.min, transform.position + NextLaneDir * DangerZoneRange.max);
			}
			Gizmos.DrawLine(transform.position + LaneDir * 0.99f * DangerZoneRange.max, transform.position + NextLaneDir * 0.99f * DangerZoneRange.max);

			Gizmos.color = Color.green * 2;
			Gizmos.DrawLine(transform.position + LaneDir * InnerMiddleZoneRange.min, transform.position + LaneDir * InnerMiddleZoneRange.max);
			if(I == Num - 1)
			{
				Gizmos.DrawLine(transform.position + NextLaneDir * InnerMiddleZoneRange.min, transform.position + NextLaneDir * InnerMiddleZoneRange.max);
			}
			Gizmos.DrawLine(transform.position + LaneDir * 1.01f * InnerMiddleZoneRange.min, transform.position + NextLaneDir * 1.01f * InnerMiddleZoneRange.min);
			Gizmos.DrawLine(transform.position + LaneDir * 0.99f * InnerMiddleZoneRange.max, transform.position + NextLaneDir * 0.99f * InnerMiddleZoneRange.max);

			Gizmos.color = Color.yellow * 2;
			Gizmos.DrawLine(transform.position + LaneDir * OuterMiddleZoneRange.min, transform.position + LaneDir * OuterMiddleZoneRange.max);
			if(I == Num - 1)
			{
				Gizmos.DrawLine(transform.position + NextLaneDir * OuterMiddleZoneRange.min, transform.position + NextLaneDir * OuterMiddleZoneRange.max);
			}
			Gizmos.DrawLine(transform.position + LaneDir * 1.01f * OuterMiddleZoneRange.min, transform.position + NextLaneDir * 1.01f * OuterMiddleZoneRange.min);
			Gizmos.DrawLine(transform.position + LaneDir * 0.99f * OuterMiddleZoneRange.max, transform.position + NextLaneDir * 0.99f * OuterMiddleZoneRange.max);

			Gizmos.color = Color.blue * 2;
			Gizmos.DrawLine(transform.position + LaneDir * StalkZoneRange.min, transform.position + LaneDir * StalkZoneRange.max);
			if(I == Num - 1)
			{
				Gizmos.DrawLine(transform.position + NextLaneDir * StalkZoneRange.min, transform.position + NextLaneDir * StalkZoneRange.max);
			}
			Gizmos.DrawLine(transform.position + LaneDir * 1.01f * StalkZoneRange.min, transform.position + NextLaneDir * 1.01f * StalkZoneRange.min);
			Gizmos.DrawLine(transform.position + LaneDir * StalkZoneRange.max, transform.position + NextLaneDir * StalkZoneRange.max);
		}
	}

}
