using UnityEngine;

/// <summary>
/// A spawn point as the scenario lays it out: where it will be once its stage is snapped in place,
/// and the spawn point's own transform.
/// </summary>
public struct ScenarioSpawnPoint
{
    public Vector3 Position;
    public Transform Object;
}
