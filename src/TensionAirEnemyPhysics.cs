/*
 * Base physics for air enemies. Awake finds the scene's FlightSplineGroup once for the states to
 * share. Each physics step records the previous and current forward direction, so heading can be
 * compared across steps.
 */
using UnityEngine;

public abstract class TensionAirEnemyPhysics : EntityPhysics
{
	private FlightSplineGroup SplineGroup;

	private Vector3 PrevDir;

	private Vector3 CurDir;

	protected TensionAirEnemyPhysics()
	{
	}

	public FlightSplineGroup GetSplineGroup()
	{
		return SplineGroup;
	}

	public Vector3 GetPrevDir()
	{
		return PrevDir;
	}

	public TensionAirEnemy GetTensionEnemy()
	{
		return (TensionAirEnemy)GetActor();
	}

	public override ActorSettings GetActorSettings()
	{
		return GetEntitySettings();
	}

	protected virtual void Start()
	{
	}

	protected virtual void Awake()
	{
		SplineGroup = Object.FindObjectOfType<FlightSplineGroup>();
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		// PrevDir takes last step's heading before CurDir is refreshed; in the other order both
		// would hold the same value.
		PrevDir = CurDir;
		CurDir = GetTensionEnemy().transform.forward;
	}
}
