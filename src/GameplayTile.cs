/*
 * An endless-mode tile that holds an ordered list of path node transforms and the SpawnPoint
 * children found under it. FillSpawnPoints copies each spawn point's position, shifted by the
 * tile's snap offset, into a caller-supplied array. In the editor, gizmos draw the path and colour
 * each node by its height above the Ground layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class GameplayTile : EndlessTile
{
    [SerializeField]
    [FormerlySerializedAs("Path")]
    List<Transform> _Path = null;

    public Transform StartNodeOverride;

    SpawnPoint[] _ChunkSpawnPoints = null;

    private SpawnPoint[] ChunkSpawnPoints
    {
        get
        {
            if (_ChunkSpawnPoints == null)
            {
                // Includes inactive children. The result is cached after the first access, so
                // spawn points added later are not seen.
                _ChunkSpawnPoints = GetComponentsInChildren<SpawnPoint>(true);
            }

            return _ChunkSpawnPoints;
        }
    }

    public List<Transform> Path
    {
        get
        {
            return _Path;
        }
    }

    public int InitialIndex
    {
        get
        {
            //Makes sure the start node is positive, start node won't always
            //be within,the tile list so have it at 0 since we start at index 1.
            return Mathf.Max(Path.IndexOf(StartNodeOverride), 0);
        }
    }

    private Vector3[] SpawnPositionBuffer;

    public int SpawnPointCount
    {
        get
        {
            if (ChunkSpawnPoints != null)
                return ChunkSpawnPoints.Length;

            return 0;
        }
    }

    /// <summary>
    /// Data must have room at indices Offset through Offset + SpawnPointCount - 1. For example, if
    /// the tile's start is at (10,0,0) and SnapStart is (30,0,0), a point at world position
    /// (12,0,5) is stored as (32,0,5).
    /// </summary>
    public void FillSpawnPoints(Vector3 SnapStart, ScenarioSpawnPoint[] Data, int Offset)
    {
        Vector3 SnapCurrent = GetSelection(SnapSelection.Start);
        Vector3 WorldOffset = SnapStart - SnapCurrent;

        for (int i = 0; i < ChunkSpawnPoints.Length; ++i)
        {
            SpawnPoint Point = ChunkSpawnPoints[i];

            // This is the point's world position, which the snap offset then shifts.
            Vector3 LocalPosition = Point.transform.position;

            ScenarioSpawnPoint Ret;
            Ret.Position = WorldOffset + LocalPosition;
            Ret.Object = Point.transform;
            Data[Offset + i] = Ret;
        }
    }

    private void OnDrawGizmos()
    {
        Color StoreColor = Gizmos.color;
        if (Path != null)
        {
            int GroundLayer = LayerMask.NameToLayer("Ground");
            for (int i = 0; i < Path.Count; i++)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(Path[i].position, 1f);
                RaycastHit HitInfo;
                if (Physics.Raycast(Path[i].position, Vector3.down, out HitInfo, Mathf.Infinity, 1 << GroundLayer))
                {
                    Gizmos.color = Color.white;
                    Gizmos.DrawLine(Path[i].position, HitInfo.point);
                    // A node is green when the ground lies 1 to 2 units below it, red when closer
                    // or farther, and magenta when no Ground-layer hit is found beneath it.
                    if (HitInfo.distance > 2 || HitInfo.distance < 1)
                    { Gizmos.color = Color.red; }
                    else { Gizmos.color = Color.green; }
                    Gizmos.DrawWireCube(Path[i].position, Vector3.one);
                }
                else
                {
                    Gizmos.color = Color.magenta;
                    Gizmos.DrawWireCube(Path[i].position, Vector3.one);
                }
            }

            Gizmos.color = Color.white;
            for (int i = 1; i < Path.Count; i++)
            {
                Gizmos.DrawLine(Path[i - 1].position, Path[i].position);
            }
        }

        Gizmos.color = StoreColor;
    }
}
