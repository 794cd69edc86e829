// Stand-in for Unity's navigation, plain: there is no baked mesh; the walkable ground is the top of the colliders on static
// objects, and an agent moves its transform straight toward its destination at its speed.
using System;

namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public bool hit { get; set; }
    }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The point of the walkable ground nearest sourcePosition within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            float best = float.PositiveInfinity;
            foreach (Collider ground in Physics.Walkable())
            {
                Bounds b = ground.bounds;
                Vector3 p = new Vector3(Mathf.Clamp(sourcePosition.x, b.min.x, b.max.x), b.max.y, Mathf.Clamp(sourcePosition.z, b.min.z, b.max.z));
                float d = (p - sourcePosition).magnitude;
                if (d <= maxDistance && d < best)
                {
                    best = d;
                    hit = new NavMeshHit { position = p, hit = true };
                }
            }
            return hit.hit;
        }
    }

    /// <summary>Moves straight toward its destination at its speed, on the walkable ground, and turns toward where it
    /// goes at its angular speed while updateRotation is set.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        private const float AngularSpeed = 120f;
        public bool updateRotation { get; set; } = true;
        [NonSerialized]
        private Vector3? Destination;
        [NonSerialized]
        private Vector3 Velocity;
        [NonSerialized]
        private readonly NavMeshPath Path = new NavMeshPath();

        public Vector3 velocity => enabled ? Velocity : Vector3.zero;
        public NavMeshPath path => Path;

        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy && NavMesh.SamplePosition(transform.position, out _, 0.5f, NavMesh.AllAreas);

        /// <summary>Setting it moves the agent, and its transform, to that point.</summary>
        public Vector3 nextPosition
        {
            get => transform.position;
            set => transform.position = value;
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            Destination = NavMesh.SamplePosition(target, out NavMeshHit hit, float.PositiveInfinity, NavMesh.AllAreas) ? hit.position : target;
            Path.corners = new[] { transform.position, Destination.Value };
            return true;
        }

        internal override void OnEnabledSet()
        {
            if (!enabled)
            {
                Destination = null;
                Velocity = Vector3.zero;
            }
        }

        internal override void EngineUpdate()
        {
            Velocity = Vector3.zero;
            if (!Destination.HasValue) return;
            Vector3 from = transform.position;
            Vector3 left = Destination.Value - from;
            float step = speed * Time.deltaTime;
            Vector3 to = left.magnitude <= step ? Destination.Value : from + left.normalized * step;
            if (NavMesh.SamplePosition(to, out NavMeshHit ground, 1f, NavMesh.AllAreas)) to.y = ground.position.y;
            transform.position = to;
            if (Time.deltaTime > 0f) Velocity = (to - from) / Time.deltaTime;
            Path.corners = (to - Destination.Value).sqrMagnitude > 1E-8f ? new[] { to, Destination.Value } : new Vector3[0];
            Vector3 flat = new Vector3(Velocity.x, 0f, Velocity.z);
            if (updateRotation && flat.sqrMagnitude > 1E-6f)
            {
                Quaternion look = Quaternion.LookRotation(flat);
                float angle = Quaternion.Angle(transform.rotation, look);
                float turn = AngularSpeed * Time.deltaTime;
                transform.rotation = angle <= turn ? look : Quaternion.Slerp(transform.rotation, look, turn / angle);
            }
        }
    }
}
