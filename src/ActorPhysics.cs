/*
 * Decides whether the actor stands on something, first with a downward ray and then with a sphere
 * overlap, and records the ground transform and, for ray hits only, the ground normal. Two states
 * override the physics tests: a running ground-check delay coroutine forces an airborne result,
 * and a non-null LateJumpRoutine forces a grounded one. OnGroundedCallback fires only on the
 * change from airborne to grounded.
 */
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;

public abstract class ActorPhysics : CacheBehaviour
{
    protected Actor MyActor;

    [SerializeField]
    private ActorSettings ActorPhysicsSettings;

    /// <summary>
    /// Starts as a no-op lambda so CheckIsGrounded can invoke it without a null check.
    /// </summary>
    public System.Action<ActorPhysics> OnGroundedCallback = (a) => { };

    // Misc vars
    protected Ray GroundCheckRay = new Ray();
    /// <summary>
    /// Fixed ten-slot buffers for the non-allocating queries; hits beyond the buffer length are not
    /// reported.
    /// </summary>
    protected RaycastHit[] RayHitResults = new RaycastHit[10];
    protected Collider[] SphereHitColliders = new Collider[10];
    protected Coroutine ActiveGroundCheckDelayRoutine;
    private Vector3 LastPos = Vector3.zero;

    public Actor GetActor()
    {
        // Fetches the Actor on the same object on first use; Unity's bool conversion also treats a
        // destroyed Actor as missing, so it is fetched again.
        if (!MyActor)
        {
            MyActor = GetComponent<Actor>();

        }
        return MyActor;
    }

    public ActorPhysics GetActorPhysics()
    {
        return this;
    }

    public float GetMagnitude()
    {
        return (transform.position - LastPos).magnitude;
    }

    public virtual ActorSettings GetActorSettings()
    {
        return ActorPhysicsSettings;
    }

    public bool GetIsGrounded()
    {
        // JustJumped masks the stored flag, so right after a jump this reports airborne even if
        // the last CheckIsGrounded found ground.
        return IsGrounded && !JustJumped;
    }

    public Coroutine GetLateJumpRoutine()
    {
        return LateJumpRoutine;
    }

    public Transform GetGroundTransform()
    {
        return GroundTransform;
    }

    public Vector3? GetGroundNormal()
    {
        return GroundNormal;
    }

    public virtual void AddInvoluntaryForce(Vector3 involuntaryForce)
    {
        // Adds the force straight to velocity, so it acts as an instant velocity change with no
        // mass scaling.
        rigidbody.velocity = rigidbody.velocity + involuntaryForce;
    }

    public virtual bool CheckIsGrounded()
    {
        // Don't count as grounded if we should wait.
        if (ActiveGroundCheckDelayRoutine != null)
        {
            IsGrounded = false;
            GroundTransform = null;
            return false;
        }

        // During the late-jump window the actor counts as grounded without a probe, and the ground
        // references and callback are left untouched.
        if (LateJumpRoutine != null)
        {
            IsGrounded = true;
            return true;
        }

        // Check if we're grounded through ray cast.
        GroundCheckRay.origin = transform.position + (Vector3.up * GetActorSettings().GroundCheckOriginHeightOffset);
        GroundCheckRay.direction = Vector3.down;

        int RaycastHits = Physics.RaycastNonAlloc(GroundCheckRay, RayHitResults, GetActorSettings().GroundCheckDistance, GetActorSettings().GroundCheckRayLayer,
                                                  QueryTriggerInteraction.Ignore);

        // The debug ray is drawn at unit length for 0.05 s, not at the cast distance.
        Debug.DrawRay(GroundCheckRay.origin, GroundCheckRay.direction, Color.red, 0.05f, true);
        // Takes the first hit in buffer order that is neither this transform nor one of its
        // children, so the actor's own colliders never count as ground.
        for (int HitCounter = 0; HitCounter < RaycastHits; ++HitCounter)
        {
            if (!RayHitResults[HitCounter].transform.IsChildOf(transform) && transform != RayHitResults[HitCounter].transform)
            {
                // The callback fires only on the transition from not grounded, not on every
                // grounded frame.
                if (IsGrounded == false)
                {
                    OnGroundedCallback.Invoke(this);
                }

                IsGrounded = true;
                GroundNormal = RayHitResults[HitCounter].normal;
                GroundTransform = RayHitResults[HitCounter].transform;
                return true;
            }
        }

        // Only reached when no ray hit qualified; the overlap below yields no normal, so
        // GroundNormalDotUp returns null while grounded by the sphere.
        GroundNormal = null;

        // Check if we're grounded through a sphere overlap (we can rest on Enemies in this case)
        int NumResults = Physics.OverlapSphereNonAlloc(transform.position, GetActorSettings().GroundCheckRadius, SphereHitColliders,
                                                       GetActorSettings().GroundCheckSphereLayer, QueryTriggerInteraction.Ignore);

        // Fallback test: any non-self collider within GroundCheckRadius on the sphere layer counts
        // as ground, using a separate mask from the ray.
        for (int HitCounter = 0; HitCounter < NumResults; ++HitCounter)
        {
            if (SphereHitColliders[HitCounter].transform != transform && !SphereHitColliders[HitCounter].transform.IsChildOf(transform))
            {
                if (IsGrounded == false)
                {
                    OnGroundedCallback.Invoke(this);
                }

                IsGrounded = true;
                GroundTransform = SphereHitColliders[HitCounter].transform;
                return true;
            }
        }

        // Neither test matched, so both the flag and the ground transform are cleared.
        IsGrounded = false;
        GroundTransform = null;
        return false;
    }

    /// <summary>
    /// Returns 1 on flat ground and about 0.707 on a 45 degree slope, and null when the last check
    /// had no ray hit.
    /// </summary>
    public float? GroundNormalDotUp()
    {
        if (GroundNormal != null)
        {
            return Vector3.Dot(GroundNormal.Value, Vector3.up);
        }

        return null;
    }

    /// <summary>
    /// Restarts the delay instead of stacking a second timer.
    /// </summary>
    protected void StartGroundCheckDelay()
    {
        if (ActiveGroundCheckDelayRoutine != null)
        {
            StopCoroutine(ActiveGroundCheckDelayRoutine);
        }
        ActiveGroundCheckDelayRoutine = StartCoroutine(GroundCheckDelayRoutine());
    }

    private IEnumerator GroundCheckDelayRoutine()
    {
        // The wait length is read once when the coroutine starts.
        float waitTime = GetActorSettings().GroundCheckDelayTime.Random;
        float waitTimer = 0.0f;

        // Counts in physics steps: a 0.1 s wait with a 0.02 s fixed step lasts five steps.
        while (waitTimer < waitTime)
        {
            waitTimer += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // Clearing the handle lets CheckIsGrounded run the ray and sphere tests again.
        ActiveGroundCheckDelayRoutine = null;
    }

    protected Coroutine LateJumpRoutine;
    protected Transform GroundTransform = null;
    protected Vector3? GroundNormal = null;
    protected bool JustJumped = false;
    protected bool IsGrounded = false;
}
