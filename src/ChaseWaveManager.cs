using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;



/// <summary>
/// Slot layout: the first ReserveSlots.Length indices are reserved, one each for TRex and IRex. The
/// next MaxSpawned indices hold everything else. With the defaults that is 2 + 10 = 12 slots.
/// </summary>
public class ChaseWaveManager : WaveManager
{
    const int SpawnPointBufferSize = 10;

    Enemy[] SpawnSlots;
    WaveEnemyType[] SpawnSlotTypes;
    int WaveIndex = 0;

    Coroutine ActiveSpawnWaveRoutine = null;
    Queue<ChaseWaveEnemyData> ActiveSpawnQueue = null;
    int AdvanceWaveCount = 0;

    [Tooltip("Wave manager will never spawn more than this number of dinos (excluding T-Rex/I-Rex)")]
    [SerializeField] int MaxSpawned = 10;
    [Tooltip("Range of units behind the chase vehicle to spawn dinos")]
    [SerializeField] FloatRange SpawnRange = new FloatRange(10.0f, 60.0f);
    [Tooltip("At this distance enemies will be destroyed")]
    [SerializeField] float CullDistance = 200.0f;
    [Tooltip("Cycle through this number of waves at the end of the wave list")]
    [SerializeField] int EndlessWaveCycle = 3;

    /// <summary>
    /// Position here is the reserve slot index in SpawnSlots.
    /// </summary>
    WaveEnemyType[] ReserveSlots = {
        WaveEnemyType.TRex,             // always limited to 1
        WaveEnemyType.IRex              // always limited to 1
    };
    [SerializeField] ChaseWaveData[] Waves = new ChaseWaveData[0];

    // lazy written circular buffer used to allow us to randomly pick the next scenario spawn point.
    ScenarioSpawnPoint[] SpawnPointBuffer = new ScenarioSpawnPoint[SpawnPointBufferSize];

    public override WaveData[] GetWaveData()
    {
        return Waves;
    }

    /// <summary>
    /// For a non-clearing wave, each entry tries to claim one living enemy of the same type in a
    /// general slot. Matches are swapped forward to PlacementSlotIndex, and only unmatched entries
    /// are queued. Reserve slots are never searched, so TRex/IRex entries always queue.
    /// </summary>
    Queue<ChaseWaveEnemyData> GetWaveSpawnQueue(ChaseWaveData InWave)
    {
        WaveEnemyData[] WaveEnemies = InWave.GetWaveEnemyData();

        Queue<ChaseWaveEnemyData> EnemyQueue = new Queue<ChaseWaveEnemyData>(WaveEnemies.Length);

        // If we're clearing the previous wave, just send these in the order they exist
        if (InWave.ClearPreviousWave)
        {
            for (int InputIndex = 0; InputIndex < WaveEnemies.Length; ++InputIndex)
            {
                ChaseWaveEnemyData WaveEnemy = WaveEnemies[InputIndex] as ChaseWaveEnemyData;
                EnemyQueue.Enqueue(WaveEnemy);
            }
            return EnemyQueue;
        }

        // Find us some pre-spawned dinos to use
        int PlacementSlotIndex = ReserveSlots.Length; // Start after the reserve slot range
        for (int InputIndex = 0; InputIndex < WaveEnemies.Length; ++InputIndex)
        {
            ChaseWaveEnemyData WaveEnemy = WaveEnemies[InputIndex] as ChaseWaveEnemyData;
            bool bFoundMatchingEnemy = false;
            // The search starts at PlacementSlotIndex, so an enemy already claimed is never
            // claimed again.
            for (int SlotIndex = PlacementSlotIndex; !bFoundMatchingEnemy && SlotIndex < SpawnSlots.Length; ++SlotIndex)
            {
                Enemy SlotEnemy = SpawnSlots[SlotIndex];
                if (SlotEnemy == null)
                {
                    continue;
                }
                WaveEnemyType SlotType = SpawnSlotTypes[SlotIndex];
                if (SlotType == WaveEnemy.EnemyType)
                {
                    bFoundMatchingEnemy = true;

                    Enemy OldEnemy = SpawnSlots[PlacementSlotIndex];
                    WaveEnemyType OldType = SpawnSlotTypes[PlacementSlotIndex];

                    SpawnSlots[PlacementSlotIndex] = SpawnSlots[SlotIndex];
                    SpawnSlotTypes[PlacementSlotIndex] = SpawnSlotTypes[SlotIndex];

                    SpawnSlots[SlotIndex] = OldEnemy;
                    SpawnSlotTypes[SlotIndex] = OldType;

                    ++PlacementSlotIndex;   // we just consumed a pre-spawned dino...
                    break;
                }
            }
            if (!bFoundMatchingEnemy)
            {
                EnemyQueue.Enqueue(WaveEnemy);  // we couldn't find one available, add this to our queue
            }
        }

        return EnemyQueue;
    }

    int WaitForSlotResult = -1;
    /// <summary>
    /// Coroutines can't return values, so the chosen slot goes in WaitForSlotResult. It stays -1 if
    /// the loop stops because a new wave is pending or the queue is empty.
    /// </summary>
    IEnumerator WaitForSlot(Queue<ChaseWaveEnemyData> InQueue)
    {
        WaitForSlotResult = -1;
        while (!IsBlockingNextWave() && InQueue.Count > 0)
        {
            // Culling each frame frees slots from enemies left far behind.
            CullDistantEnemies();

            ChaseWaveEnemyData Candidate = InQueue.Peek();

            WaitForSlotResult = GetAvailableSlot(Candidate.EnemyType);
            if (WaitForSlotResult >= 0)
            {
                break;
            }

            yield return null; // wait until there's an opening for this candidate
        }
    }

    protected override void ClearWaveData()
    {
        Waves = new ChaseWaveData[0];
    }

    /// <summary>
    /// SlotIndex must come from GetAvailableSlot, because this overwrites the slot. A StartHealth
    /// of 0 or less keeps the prefab's health.
    /// </summary>
    void SpawnEnemy(ChaseWaveEnemyData InEnemy, int SlotIndex)
    {
        ScenarioSpawnPoint ChosenSpawn = GetRandomSpawnPoint(SpawnRange.min, SpawnRange.max);
        Vector3 SpawnPos = ChosenSpawn.Position;

        Enemy EnemyPrefab = GetWaveEnemyPrefab(InEnemy.EnemyType);
        Enemy NewEnemy = Instantiate(EnemyPrefab);

        if (InEnemy.StartHealth > 0)
        {
            NewEnemy.SetHealth(InEnemy.StartHealth);
        }

        NewEnemy.transform.position = SpawnPos;

        // Rotate the enemy towards the player
        Vector3 ToCamera = GameController.GetLeadCamera().transform.position - SpawnPos;
        // Flattening to the ground plane keeps the enemy upright and turns it only about Y.
        ToCamera.y = 0.0f;
        ToCamera.Normalize();
        NewEnemy.transform.rotation = Quaternion.LookRotation(ToCamera);

        // The death callback frees the slot again through CleanUpEnemy.
        NewEnemy.OnDeath += CleanUpEnemy;

        // Override the slot related data
        SpawnSlots[SlotIndex] = NewEnemy;
        SpawnSlotTypes[SlotIndex] = InEnemy.EnemyType;

        if (NewEnemy is ChaseRunner)
        {
            ChaseRunner Runner = (ChaseRunner)NewEnemy;
            ChaseVehicle Vehicle = ChaseVehicle.Instance;
            Runner.SetChaseVehicle(Vehicle);
        }
    }

    public void CleanUpEnemy(Enemy InEnemy)
    {
        // Clears only the slot's enemy. SpawnSlotTypes keeps the old type, but a null enemy
        // already means the slot is free.
        for (int SlotIndex = 0; SlotIndex < SpawnSlots.Length; ++SlotIndex)
        {
            Enemy SlotEnemy = SpawnSlots[SlotIndex];
            if (SlotEnemy == InEnemy)
            {
                SpawnSlots[SlotIndex] = null;
                break;
            }
        }
    }

    /// <summary>
    /// Only ChaseRunners get retreat orders. They keep their slots until their death callback runs,
    /// so IsWaveComplete still waits for them.
    /// </summary>
    void ClearPreviousWave()
    {
        for (int SlotIndex = 0; SlotIndex < SpawnSlots.Length; ++SlotIndex)
        {
            Enemy SlotEnemy = SpawnSlots[SlotIndex];
            if (SlotEnemy == null)
            {
                continue;
            }
            if (SlotEnemy is ChaseRunner)
            {
                ChaseRunner Runner = SlotEnemy as ChaseRunner;
                ScenarioSpawnPoint RetreatPoint = GetRandomRetreatPoint();
                Runner.OnClearWave(RetreatPoint);
            }
        }
    }

    void CullDistantEnemies()
    {
        Camera LeadCamera = GameController.GetLeadCamera();
        Transform LeadCamTrans = LeadCamera.transform;
        Vector3 LeadCamPos = LeadCamTrans.position;

        // Reserve slots are skipped, so TRex and IRex are never culled by distance.
        int StartCullSlot = ReserveSlots.Length;
        for (int SlotIndex = StartCullSlot; SlotIndex < SpawnSlots.Length; ++SlotIndex)
        {
            Enemy SlotEnemy = SpawnSlots[SlotIndex];
            if (SlotEnemy == null)
            {
                continue;
            }

            Transform EnemyTrans = SlotEnemy.transform;
            Vector3 EnemyPos = EnemyTrans.position;

            Vector3 Dist = LeadCamPos - EnemyPos;
            float Mag = Dist.magnitude;
            if (Mag >= CullDistance)
            {
                Destroy(SlotEnemy.gameObject);  // Destroy requests the death callbacks that will clear these.
            }
        }
    }

    // return -1 if there is none available
    int GetAvailableSlot(WaveEnemyType InType)
    {
        // if one of our reserved slots matches, produce it first
        bool bMatchingReserve = false;
        int Slot = 0;
        for (; Slot < ReserveSlots.Length; ++Slot)
        {
            WaveEnemyType SlotType = ReserveSlots[Slot];
            if (SlotType == InType)
            {
                bMatchingReserve = true;
                Enemy SlotEnemy = SpawnSlots[Slot];
                if (SlotEnemy == null)
                {
                    return Slot;
                }
            }
        }
        if (bMatchingReserve)
        {
            // We wanted a reserve slot, but there isn't one available
            return -1;
        }

        // Try to find another slot
        for (; Slot < SpawnSlots.Length; ++Slot)
        {
            Enemy Open = SpawnSlots[Slot];
            if (Open == null)
            {
                return Slot;
            }
        }
        return -1;
    }

    /// <summary>
    /// Min and Max are offsets along world Z from the vehicle. Example: vehicle at z=100 with range
    /// 10–60 searches z 110–160.
    /// </summary>
    ScenarioSpawnPoint GetRandomSpawnPoint(float Min, float Max)
    {
        // Spawn in a random spot between the min and the max distance behind the player vehicle.
        ChaseScenario CurrentScenario = ChaseScenario.Instance;
        ChaseVehicle Vehicle = ChaseVehicle.Instance;
        Vector3 VehiclePos = Vehicle.transform.position;
        float MinDist = VehiclePos.z + Min;
        float MaxDist = VehiclePos.z + Max;

        int AvailSpawns = CurrentScenario.GetSpawnPointsInRange(SpawnPointBuffer, MinDist, MaxDist);
        int Choice = UnityEngine.Random.Range(0, AvailSpawns);
        return SpawnPointBuffer[Choice];
    }

    public ScenarioSpawnPoint GetRandomRetreatPoint()
    {
        return GetRandomSpawnPoint(-20.0f, -70.0f);
    }

    public override void SpawnNextWave()
    {
        // Slots are allocated on the first call only. Changing MaxSpawned afterwards has no
        // effect.
        if (SpawnSlots == null)
        {
            // init our static spawn spots
            int TotalSlots = ReserveSlots.Length + MaxSpawned;
            SpawnSlots = new Enemy[TotalSlots];
            SpawnSlotTypes = new WaveEnemyType[TotalSlots];
        }

        GameStateBase State = GameStateManager.GetCurrentState();
        if (WaveIndex >= Waves.Length && State.IsEndless())
        {
            // cycle waves if we are in endless mode.
            WaveIndex = Mathf.Max(0, Waves.Length - EndlessWaveCycle);
        }

        bool bCanFail = State.CanFail();                    // if we can fail, we check to see how many times we'll advance the wave
        // AdvanceWaveCount counts requests waiting behind the running wave. Requests are capped at
        // the number of waves remaining.
        bool bCanAdvance = AdvanceWaveCount + WaveIndex < Waves.Length;  // if we cant advance, then don't worry about it        
        if (bCanFail && bCanAdvance)
        {
            AdvanceWave();
        }
    }

    /// <summary>
    /// A pending request makes IsBlockingNextWave true, which ends the running wave's spawn and
    /// clear loops early.
    /// </summary>
    private void AdvanceWave()
    {
        // Kick off the next wave routine or increase the queue in case we need to start one after the current finishes
        if (ActiveSpawnWaveRoutine == null && WaveIndex < Waves.Length)
        {
            ChaseWaveData NewWave = Waves[WaveIndex];
            ++WaveIndex;
            if (AdvanceWaveCount > 0)
            {
                --AdvanceWaveCount;
            }
            // The counter drops by one when a queued request is what starts this wave.
            ActiveSpawnWaveRoutine = StartCoroutine(SpawnWaveRoutine(NewWave));
        }
        else
        {
            ++AdvanceWaveCount; // wait for current wave to either spawn all or clear screen
        }
    }

    bool IsDoneSpawningWave()
    {
        return ActiveSpawnQueue != null && ActiveSpawnQueue.Count == 0;
    }

    bool IsBlockingNextWave()
    {
        return AdvanceWaveCount > 0;
    }

    bool IsWaveComplete()
    {
        bool bIsWaveComplete = true;
        for (int SlotIndex = 0; bIsWaveComplete && SlotIndex < SpawnSlots.Length; ++SlotIndex)
        {
            Enemy SlotEnemy = SpawnSlots[SlotIndex];
            bIsWaveComplete = SlotEnemy == null;
        }
        return bIsWaveComplete;
    }

    IEnumerator SpawnWaveRoutine(ChaseWaveData Wave)
    {
        if (Wave.ClearPreviousWave)
        {
            ClearPreviousWave();
        }

        yield return Wave.DoStartEvent(this);

        // sort by reserve slots, then move on to normal slots
        ActiveSpawnQueue = GetWaveSpawnQueue(Wave);

        while (!IsBlockingNextWave() && !IsDoneSpawningWave())
        {
            yield return WaitForSlot(ActiveSpawnQueue);

            // This can be -1 when WaitForSlot stopped because another wave was requested.
            int SlotIndex = WaitForSlotResult;
            if (SlotIndex >= 0)
            {
                ChaseWaveEnemyData EnemyToSpawn = ActiveSpawnQueue.Dequeue();
                SpawnEnemy(EnemyToSpawn, SlotIndex);
                WaitForSlotResult = -1;

                // Wait between enemy spawns
                if (ActiveSpawnQueue.Count > 0)
                {
                    FloatRange CooldownRange = Wave.GetSpawnCooldownTimeRange();
                    float CooldownTime = CooldownRange.Random;
                    yield return new WaitForSeconds(CooldownTime);
                }
            }
        }

        // Clear the screen to start next wave
        while (!IsBlockingNextWave() && !IsWaveComplete())
        {
            CullDistantEnemies();
            yield return null;
        }

        yield return Wave.DoEndEvent(this);

        // Cleared before AdvanceWave so it starts a new routine instead of only incrementing the
        // counter.
        ActiveSpawnWaveRoutine = null;

        if (AdvanceWaveCount > 0 || Wave.AutoStartNextWave)
        {
            AdvanceWave();
        }
    }
}
