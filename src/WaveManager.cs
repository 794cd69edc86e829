/*
 * WaveData describes a wave's voice lines, start and end events, spawn cooldown range and whether
 * the next wave auto-starts. Its DoStartEvent and DoEndEvent coroutines play the line, run the
 * event on the manager and can wait for the line to end. WaveManager is the shared base for
 * mode-specific managers: it maps enemy types to prefabs, keeps the registered spawn points and
 * hooks the current state's fail and success signals once a state exists. Subclasses supply the
 * wave list and the spawning logic.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class WaveData
{
	public PlayVO StartVO;
	public PlayVO EndVO;
	/// <summary>
	/// Set when a line starts and cleared by its end callback; it is only read when waiting for the
	/// line.
	/// </summary>
	private bool VOIsPlaying;

	public abstract WaveEnemyData[] GetWaveEnemyData();

	[SerializeField]
	public WaveEventParams StartEvent = new WaveEventParams();
	public bool WaitForStartVO = true;

	[SerializeField]
	public WaveEventParams EndEvent = new WaveEventParams();
	public bool WaitForEndVO = true;

	[SerializeField]
	[Tooltip("How much time can pass between spawns?")]
	private FloatRange SpawnCooldownTimeRange = new FloatRange(2f, 4f);

	public bool AutoStartNextWave = true;

	private void PlayVO(PlayVO InVO, bool WaitForVO)
	{
		// prevent alps from talking over himself
		VOFinishedDelegate VOEnded = null;
		if (WaitForVO)
		{
			VOEnded = new VOFinishedDelegate(OnVOEnded);
		}

		// A null line, or one PlayLines refuses, leaves the flag false, so DoEvent does not wait
		// for it.
		if (InVO != null && InVO.PlayLines(VOEnded, VOPriority.VOP_High))
		{
			VOIsPlaying = true;
		}
		else
		{
			VOIsPlaying = false;
		}
	}

	void OnVOEnded()
	{
		VOIsPlaying = false;
	}

	public virtual IEnumerator DoStartEvent(WaveManager InWaveManager)
	{ yield return DoEvent(StartEvent, StartVO, WaitForStartVO, InWaveManager); }

	public virtual IEnumerator DoEndEvent(WaveManager InWaveManager)
	{ yield return DoEvent(EndEvent, EndVO, WaitForEndVO, InWaveManager); }

	private IEnumerator DoEvent(WaveEventParams InEvent, PlayVO InVO, bool WaitForVO, WaveManager InWaveManager)
	{
		PlayVO(InVO, WaitForVO);
		// The line and the event run together; the wait for the line begins only after the event's
		// delay and whimsy call finish.
		yield return InWaveManager.StartCoroutine(InEvent.Play(InWaveManager.gameObject, InWaveManager));

		if (WaitForVO)
		{
			while (VOIsPlaying) { yield return 0; }
		}
	}

	public FloatRange GetSpawnCooldownTimeRange()
	{ return SpawnCooldownTimeRange; }
}

public abstract class WaveManager : Singleton<WaveManager>
{
	[SerializeField] private Enemy RaptorPrefab;
	[SerializeField] private Enemy CompePrefab;
	[SerializeField] private Enemy PteroPrefab;
	[SerializeField] private Enemy TrexPrefab;
	[SerializeField] private Enemy IrexPrefab;

	/// <summary>
	/// Index of the next wave to spawn, advanced by subclasses in SpawnNextWave.
	/// </summary>
	protected int CurrentWave;

	public abstract WaveData[] GetWaveData();
	protected abstract void ClearWaveData();
	public abstract void SpawnNextWave();

	[SerializeField] protected LayerMask GroundStickLayer;
	/// <summary>
	/// Shared raycast output that subclasses reuse when snapping enemies to the ground.
	/// </summary>
	protected RaycastHit GroundStickRayHitInfo;
	protected List<SpawnPoint> SpawnPoints = new List<SpawnPoint>();

	/// <summary>
	/// Subscription waits until the game state manager has a current state, since there is nothing
	/// to hook before that.
	/// </summary>
	void OnEnable()
	{ StartCoroutine(this.SubscribeToStateCallbacksWhenReady()); }

	void OnDisable()
	{ UnsubscribeFromStateCallbacks(); }

	private IEnumerator SubscribeToStateCallbacksWhenReady()
	{
		yield return new WaitUntil(() => GameStateManager.GetCurrentState() != null);
		SubscribeToStateCallbacks();
	}

	private void SubscribeToStateCallbacks()
	{
		GameStateBase State = GameStateManager.GetCurrentState();
		State.SignalFailState += OnFail;
		State.SignalSucceedState += OnSucceed;
	}

	private void UnsubscribeFromStateCallbacks()
	{
		GameStateBase State = GameStateManager.GetCurrentState();
		if (State == null) { return; }
		State.SignalFailState -= OnFail;
		State.SignalSucceedState -= OnSucceed;
	}

	/// <summary>
	/// Failing empties the wave list, so later SpawnNextWave calls find no waves.
	/// </summary>
	protected virtual void OnFail()
	{ this.ClearWaveData(); }

	protected virtual void OnSucceed()
	{}

	public virtual float GetAggressionLevel()
	{ return 0f; }

	/// <summary>
	/// Unlisted types return null.
	/// </summary>
	protected virtual Enemy GetWaveEnemyPrefab(WaveEnemyType InWaveEnemyType)
	{
		switch (InWaveEnemyType)
		{
			case WaveEnemyType.Raptor:
				return RaptorPrefab;
			case WaveEnemyType.Compe:
				return CompePrefab;
			case WaveEnemyType.Ptero:
				return PteroPrefab;
			case WaveEnemyType.TRex:
				return TrexPrefab;
			case WaveEnemyType.IRex:
				return IrexPrefab;
			default:
				return null;
		}
	}

	public List<SpawnPoint> GetSpawnPoints()
	{ return SpawnPoints; }

	public static void RegisterSpawn(SpawnPoint InSpawnPoint)
	{
		// Duplicates are skipped. Unlike DeregisterSpawn, this uses Instance without checking that
		// a manager exists.
		if (!Instance.SpawnPoints.Contains(InSpawnPoint))
		{ Instance.SpawnPoints.Add(InSpawnPoint); }
	}

	public static void DeregisterSpawn(SpawnPoint InSpawnPoint)
	{
		// Removal is skipped when no manager exists, for example when spawn points are torn down
		// after it.
		if (Singleton<WaveManager>.DoesExist())
		{ Instance.SpawnPoints.Remove(InSpawnPoint); }
	}
}
