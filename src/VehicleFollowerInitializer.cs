/*
 * On Start, adds a FollowDummy to the camera's object and points its dummy at this object's
 * transform.
 */
using UnityEngine;

public class VehicleFollowerInitializer : MonoBehaviour
{
    Vector3 initialLocal;

	void Start() 
    {
        // Each Start call adds another FollowDummy component to the camera.
        FollowDummy follower = GameController.GetCamTransform().gameObject.AddComponent<FollowDummy>();
        follower.dummy = gameObject.transform;
	}
}
