using UnityEngine;

/// <summary>
/// Something that takes part in the lanes around a LaneManager and knows the lane it is in.
/// </summary>
public class LaneInteractable : MonoBehaviour
{
    protected int LaneNum;
}
