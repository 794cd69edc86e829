using UnityEngine;

/// <summary>
/// Runs along the ground toward Target at MoveSpeed, turning to face it while LookAt is on. With no
/// target it stands where it is.
/// </summary>
public class FollowTarget : MonoBehaviour
{
    [SerializeField] private Transform _Target;
    private Transform LastTarget;

    public float MoveSpeed = 8.0f;
    [SerializeField] private float MaxRunSpeed = 12.0f;
    [SerializeField] private float TurnSpeed = 8.0f;
    private bool LookAt = true;

    /// <summary>
    /// Setting another target remembers the one before, for GatherLastTarget.
    /// </summary>
    public Transform Target
    {
        get { return _Target; }
        set
        {
            if (value != _Target)
            {
                LastTarget = _Target;
                _Target = value;
            }
        }
    }

    public float GetMaxRunSpeed()
    {
        return MaxRunSpeed;
    }

    public void SetLookAt(bool InLookAt)
    {
        LookAt = InLookAt;
    }

    /// <summary>
    /// Goes back to the target followed before the current one.
    /// </summary>
    public void GatherLastTarget()
    {
        Target = LastTarget;
    }

    void Update()
    {
        if (Target == null)
        {
            return;
        }

        // Only the ground plane counts: the follower keeps its own height.
        Vector3 ToTarget = Target.position - transform.position;
        ToTarget.y = 0.0f;
        float Distance = ToTarget.magnitude;
        if (Distance < 0.0001f)
        {
            return;
        }

        float Step = Mathf.Min(MoveSpeed * Time.deltaTime, Distance);
        transform.position += ToTarget / Distance * Step;

        if (LookAt)
        {
            Quaternion Facing = Quaternion.LookRotation(ToTarget);
            transform.rotation = Quaternion.Slerp(transform.rotation, Facing, TurnSpeed * Time.deltaTime);
        }
    }
}
