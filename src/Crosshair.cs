/*
 * Keeps this object facing the lead camera and smoothly following HitFollower, capped at
 * MaxCrosshairDistance from the camera.
 */
using UnityEngine;

public class Crosshair : MonoBehaviour 
{
  [SerializeField]
  private Transform HitFollower;
  
  Vector3	 SmoothVelocity;
  /// <summary>
  /// Roughly the time SmoothDamp takes to reach the target.
  /// </summary>
  float		 SmoothTime = 0.075f;
  
  private Vector3 HitFollowerDirection = Vector3.zero;

  [SerializeField]
  private float MaxCrosshairDistance = 30.0f;
  
	// Update is called once per frame
	void Update () 
  {
    if (HitFollower && Singleton<GameController>.DoesExist())
    {
      Transform CameraPos = GameController.GetLeadCamera().transform;

      HitFollowerDirection = HitFollower.position - CameraPos.position;
      Vector3 BestHitPosition;
      BestHitPosition = new Vector3();

      // Example: a follower 50 units away with the default cap of 30 is replaced by the point 30
      // units along the same direction.
      if (HitFollowerDirection.magnitude > MaxCrosshairDistance)
      {
        BestHitPosition = CameraPos.position + HitFollowerDirection.normalized * MaxCrosshairDistance;
      }
      else
      {
        BestHitPosition = HitFollower.position;
      }

      transform.position = Vector3.SmoothDamp(
        transform.position,
        BestHitPosition,
        ref SmoothVelocity,
        SmoothTime);
      transform.LookAt(CameraPos);
    }
	}
}
