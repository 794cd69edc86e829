using UnityEngine;

/// <summary>
/// Keeps this object on the dummy transform (a seat on a vehicle) every frame, after the dummy has
/// moved.
/// </summary>
public class FollowDummy : MonoBehaviour
{
    public Transform dummy;

    void LateUpdate()
    {
        if (dummy == null)
        {
            return;
        }

        transform.position = dummy.position;
        transform.rotation = dummy.rotation;
    }
}
