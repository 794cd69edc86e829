/*
 * Gizmo preview of a throw: OnDrawGizmos tilts this transform to the angle from GetThrowAngle,
 * then draws the predicted arc toward TargetPosOffset and a blue straight line to that target.
 */
using UnityEngine;

public class TestThrow : CacheBehaviour 
{

  [SerializeField]
  private Vector3 TargetPosOffset = new Vector3(0, -2.0f, 10.0f);

  [SerializeField]
  private float ThrowSpeed = 25.0f;
  [SerializeField]
  private float TimeToTarget = 1.5f;

	void OnDrawGizmos() 
  {
    float ThrowAngle = GetThrowAngle(this.transform.position + TargetPosOffset, TimeToTarget, ThrowSpeed);
    // Negated because a positive X rotation in Unity pitches the forward axis downward.
    this.transform.rotation = Quaternion.Euler(this.transform.eulerAngles.SetX(-ThrowAngle));
    Debug.Log(-ThrowAngle);
    Vector3 LastPos = Vector3.zero;
    float LastY = transform.position.y;

    // Example: with a 0.02 s fixed step and TimeToTarget 1.5, Increments is 75 line segments.
    float Increments = 1.0f / Time.fixedDeltaTime * TimeToTarget;

    for (int i = 0; i < Increments; i++)
    {
      // Horizontal position moves linearly toward the offset while height follows y = ½gt² + v_y·t
      // + y0, so the drawn arc mixes both.
      Vector3 TargetMinusSelf = TargetPosOffset * (i / Increments);
      Vector3 Velocity = transform.forward * ThrowSpeed;

      float trajectoryTime = i * Time.fixedDeltaTime;
      float yValue = (0.5f * Physics.gravity.y * Mathf.Pow(trajectoryTime, 2.0f)) + (Velocity.y * trajectoryTime) + transform.position.y;

      Vector3 fromPos = transform.position + (LastPos);
      fromPos.y = LastY;
      Vector3 toPos = transform.position + (TargetMinusSelf);
      toPos.y = yValue;

      Gizmos.DrawLine(fromPos, toPos);

      LastPos = TargetMinusSelf;
      LastY = yValue;
    }
    
    Gizmos.color = Color.blue;
    Gizmos.DrawLine(transform.position, transform.position + TargetPosOffset);
	}

  /// <summary>
  /// SpeedOvert is the vertical speed needed to reach the target height in Time, divided by Speed:
  /// the sine of the launch angle. Example: g = -9.81, Time = 1.5 and a target 2 lower give
  /// a = -11.04, c = 2, and 9.04 / 37.5 ≈ 0.241, about 13.9 degrees.
  /// </summary>
  private float GetThrowAngle(Vector3 TargetPosition, float Time, float Speed)
  {
    float a = 0.5f * Physics.gravity.y * Mathf.Pow(Time, 2.0f);
    float c = this.transform.position.y - TargetPosition.y;
    float SpeedOvert = -((a) + (c)) / (Speed * Time);

    // Atan2(s, sqrt(1 - s²)) equals asin(s); it needs |SpeedOvert| ≤ 1, since a larger value makes
    // the square root NaN.
    return Mathf.Atan2(SpeedOvert, Mathf.Sqrt(1.0f - SpeedOvert * SpeedOvert)) * Mathf.Rad2Deg;
  }
}
