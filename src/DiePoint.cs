using UnityEngine;

/// <summary>
/// A point a beaten dino runs off to before it fades. It is in the lane manager's list while
/// enabled.
/// </summary>
public class DiePoint : MonoBehaviour
{
    private void OnEnable()
    {
        LaneManager.RegisterDie(this);
    }

    private void OnDisable()
    {
        LaneManager.DeregisterDie(this);
    }
}
