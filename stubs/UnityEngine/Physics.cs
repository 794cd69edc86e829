// Stand-in for Unity's physics, plain: rigidbodies integrate their velocity with no collision response; queries and
// trigger/collision messages come from the overlaps of box, sphere and capsule colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore
    }

    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionY = 4,
        FreezeRotation = 112
    }

    [Serializable]
    public struct LayerMask
    {
        /// <summary>
        /// Layer names come only from this fixed table, while Unity reads them from the project's
        /// tag and layer settings; a name not in the table gives -1 from NameToLayer and adds no
        /// bit in GetMask.
        /// </summary>
        private static readonly string[] LayerNames = new string[32];
        private int m_Mask;

        static LayerMask()
        {
            LayerNames[0] = "Default";
            LayerNames[1] = "TransparentFX";
            LayerNames[2] = "Ignore Raycast";
            LayerNames[4] = "Water";
            LayerNames[5] = "UI";
            LayerNames[8] = "Ground";
            LayerNames[11] = "DeadDino";
        }

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName) => Array.IndexOf(LayerNames, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public class PhysicMaterial : Object
    {
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public struct ContactPoint
    {
        public Vector3 normal { get; internal set; }
    }

    /// <summary>
    /// Each message carries a single contact, whose normal comes from the overlap test; Unity's
    /// Collision also offers members such as gameObject, rigidbody and relativeVelocity, which this
    /// class lacks.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
    }

    /// <summary>Integrates its velocity, and gravity when useGravity, each fixed step; nothing pushes back.
    /// Unity's defaults hold: mass 1, no drag.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        [NonSerialized]
        private Vector3 AngularVelocity;
        [NonSerialized]
        private Vector3 PendingVelocityChange;
        [NonSerialized]
        private Vector3 PendingAngularChange;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) PendingVelocityChange += Change(force, mode);
        }

        /// <summary>
        /// The torque goes straight into angular velocity, scaled only by the fixed step for Force
        /// and Acceleration, whereas Unity applies it through the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (!isKinematic) PendingAngularChange += Change(torque, mode);
        }

        private static Vector3 Change(Vector3 amount, ForceMode mode) =>
            mode == ForceMode.Force || mode == ForceMode.Acceleration ? amount * Time.fixedDeltaTime : amount;

        internal override void EngineFixedUpdate()
        {
            Vector3 v = velocity + PendingVelocityChange;
            Vector3 w = AngularVelocity + PendingAngularChange;
            PendingVelocityChange = Vector3.zero;
            PendingAngularChange = Vector3.zero;
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            if (useGravity) v += Physics.gravity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation) w = Vector3.zero;
            velocity = v;
            AngularVelocity = w;
            transform.position += v * dt;
            if (w.sqrMagnitude > 0f) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }

        protected Collider() { Physics.Register(this); }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 e = WorldExtents();
                return new Bounds(WorldCenter(), e * 2f);
            }
        }

        internal abstract Vector3 WorldCenter();
        internal abstract Vector3 WorldExtents();

        /// <summary>The point of the collider nearest to p (p itself when inside).</summary>
        public abstract Vector3 ClosestPoint(Vector3 p);

        /// <summary>The first hit of a ray, inflated by a radius for sphere casts.</summary>
        internal abstract bool Cast(Ray ray, float inflate, float maxDistance, out float distance, out Vector3 normal);

        internal bool IsActive => enabled && !IsDestroyed && gameObject != null && gameObject.IsLive && gameObject.activeInHierarchy;

        protected static float MaxAbs(Vector3 s) => Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));

        protected static bool RaySphere(Ray ray, Vector3 center, float radius, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 m = ray.origin - center;
            float b = Vector3.Dot(m, ray.direction);
            float c = Vector3.Dot(m, m) - radius * radius;
            if (c > 0f && b > 0f) return false;
            float disc = b * b - c;
            if (disc < 0f) return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f) t = 0f;
            if (t > maxDistance) return false;
            distance = t;
            normal = (ray.GetPoint(t) - center).normalized;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Vector3 WorldCenter() => transform.TransformPoint(center);
        internal override Vector3 WorldExtents() => Vector3.one * WorldRadius;
        private float WorldRadius => radius * MaxAbs(transform.lossyScale);

        public override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 c = WorldCenter();
            Vector3 d = p - c;
            return d.magnitude <= WorldRadius ? p : c + d.normalized * WorldRadius;
        }

        internal override bool Cast(Ray ray, float inflate, float maxDistance, out float distance, out Vector3 normal) =>
            RaySphere(ray, WorldCenter(), WorldRadius + inflate, maxDistance, out distance, out normal);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 WorldCenter() => transform.TransformPoint(center);

        private Vector3 HalfExtents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
            }
        }

        internal override Vector3 WorldExtents()
        {
            Vector3 h = HalfExtents;
            Quaternion r = transform.rotation;
            Vector3 ax = r * Vector3.right * h.x, ay = r * Vector3.up * h.y, az = r * Vector3.forward * h.z;
            return new Vector3(
                Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
        }

        public override Vector3 ClosestPoint(Vector3 p)
        {
            Quaternion r = transform.rotation;
            Vector3 local = Quaternion.Inverse(r) * (p - WorldCenter());
            Vector3 h = HalfExtents;
            local = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
            return WorldCenter() + r * local;
        }

        internal override bool Cast(Ray ray, float inflate, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Quaternion r = transform.rotation;
            Quaternion inv = Quaternion.Inverse(r);
            Vector3 o = inv * (ray.origin - WorldCenter());
            Vector3 d = inv * ray.direction;
            Vector3 h = HalfExtents + Vector3.one * inflate;
            float tMin = 0f, tMax = maxDistance;
            int axisHit = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1E-8f)
                {
                    if (o[i] < -h[i] || o[i] > h[i]) return false;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i];
                float t2 = (h[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                    s = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axisHit = i;
                    sign = s;
                }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            distance = tMin;
            Vector3 localNormal = Vector3.zero;
            if (axisHit >= 0) localNormal[axisHit] = sign;
            else localNormal = -d;
            normal = (r * localNormal).normalized;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Vector3 WorldCenter() => transform.TransformPoint(center);
        /// <summary>
        /// The bounds are a cube with half the scaled height on every axis, whatever the direction
        /// or radius, unlike Unity, whose capsule bounds follow its shape along the axis and across
        /// it.
        /// </summary>
        internal override Vector3 WorldExtents() => Vector3.one * (height * 0.5f * MaxAbs(transform.lossyScale));
        private float WorldRadius => radius * MaxAbs(transform.lossyScale);

        private void Segment(out Vector3 a, out Vector3 b)
        {
            Vector3 axis = Vector3.zero;
            axis[direction] = 1f;
            float half = Mathf.Max(0f, height * 0.5f - radius);
            a = transform.TransformPoint(center + axis * half);
            b = transform.TransformPoint(center - axis * half);
        }

        internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = Vector3.Dot(ab, ab);
            float t = len > 0f ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / len) : 0f;
            return a + ab * t;
        }

        public override Vector3 ClosestPoint(Vector3 p)
        {
            Segment(out Vector3 a, out Vector3 b);
            Vector3 c = ClosestOnSegment(a, b, p);
            Vector3 d = p - c;
            return d.magnitude <= WorldRadius ? p : c + d.normalized * WorldRadius;
        }

        internal override bool Cast(Ray ray, float inflate, float maxDistance, out float distance, out Vector3 normal)
        {
            Segment(out Vector3 a, out Vector3 b);
            float r = WorldRadius + inflate;
            // March along the ray to the first point within r of the axis, then refine.
            distance = 0f;
            normal = Vector3.zero;
            float step = Mathf.Max(0.01f, r * 0.25f);
            float prev = 0f;
            for (float t = 0f; t <= maxDistance + step; t += step)
            {
                float tt = Mathf.Min(t, maxDistance);
                Vector3 p = ray.GetPoint(tt);
                if ((p - ClosestOnSegment(a, b, p)).magnitude <= r)
                {
                    float lo = prev, hi = tt;
                    for (int i = 0; i < 20 && tt > 0f; i++)
                    {
                        float mid = (lo + hi) * 0.5f;
                        Vector3 q = ray.GetPoint(mid);
                        if ((q - ClosestOnSegment(a, b, q)).magnitude <= r) hi = mid;
                        else lo = mid;
                    }
                    distance = tt > 0f ? hi : 0f;
                    Vector3 hit = ray.GetPoint(distance);
                    normal = (hit - ClosestOnSegment(a, b, hit)).normalized;
                    return true;
                }
                prev = tt;
                if (tt >= maxDistance) break;
            }
            return false;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        private static readonly List<Collider> Colliders = new List<Collider>();
        private static readonly HashSet<(Collider, Collider)> Touching = new HashSet<(Collider, Collider)>();

        internal static void Register(Collider c) => Colliders.Add(c);

        private static IEnumerable<Collider> Active(int layerMask, QueryTriggerInteraction triggers)
        {
            Colliders.RemoveAll(c => c.IsDestroyed);
            // UseGlobal always lets queries hit triggers here, with no global switch consulted,
            // whereas Unity decides UseGlobal by Physics.queriesHitTriggers; Unity's third value,
            // Collide, is also absent from the enum.
            bool hitTriggers = triggers != QueryTriggerInteraction.Ignore;
            foreach (Collider c in Colliders.ToArray())
            {
                if (!c.IsActive) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !hitTriggers) continue;
                yield return c;
            }
        }

        /// <summary>The ground a navigation mesh would be baked from: the solid colliders of static objects.</summary>
        internal static IEnumerable<Collider> Walkable()
        {
            foreach (Collider c in Active(AllLayers, QueryTriggerInteraction.Ignore))
            {
                if (c.gameObject.isStatic) yield return c;
            }
        }

        private static List<RaycastHit> CastAll(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Active(layerMask, q))
            {
                // A cast that starts inside a collider hits it here at distance 0, because the
                // sphere and box tests clamp the entry to 0 and the capsule march stops at its
                // first point; Unity's raycasts and sphere casts do not report colliders they
                // start inside.
                if (c.Cast(ray, radius, maxDistance, out float d, out Vector3 n))
                {
                    Vector3 point = ray.GetPoint(d) - n * radius;
                    hits.Add(new RaycastHit { point = point, normal = n, distance = d, collider = c });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            SphereCast(ray, 0f, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = CastAll(ray, 0f, maxDistance, layerMask, queryTriggerInteraction);
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++) results[i] = hits[i];
            return count;
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = CastAll(ray, radius, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Active(layerMask, queryTriggerInteraction))
            {
                if ((c.ClosestPoint(position) - position).magnitude <= radius) found.Add(c);
            }
            return found.ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Collider[] found = OverlapSphere(position, radius, layerMask, queryTriggerInteraction);
            int count = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, count);
            return count;
        }

        /// <summary>Overlap of two colliders, from each one's point nearest the other's.</summary>
        private static bool Overlaps(Collider a, Collider b, out Vector3 normal)
        {
            Vector3 ca = a.WorldCenter();
            Vector3 onB = b.ClosestPoint(ca);
            Vector3 onA = a.ClosestPoint(onB);
            for (int i = 0; i < 4; i++)
            {
                onB = b.ClosestPoint(onA);
                onA = a.ClosestPoint(onB);
            }
            normal = (ca - onB).sqrMagnitude > 1E-10f ? (ca - onB).normalized : (ca - b.WorldCenter()).normalized;
            return (onA - onB).magnitude <= 1E-3f;
        }

        /// <summary>One fixed step of contact detection: enter, stay and exit messages.</summary>
        internal static void Simulate()
        {
            List<Collider> active = new List<Collider>(Active(AllLayers, QueryTriggerInteraction.UseGlobal));
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < active.Count; i++)
            {
                for (int j = i + 1; j < active.Count; j++)
                {
                    Collider a = active[i], b = active[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb) continue;
                    if (!Overlaps(a, b, out Vector3 normal)) continue;
                    (Collider, Collider) pair = a.InstanceId < b.InstanceId ? (a, b) : (b, a);
                    now.Add(pair);
                    bool entered = !Touching.Contains(pair);
                    Notify(a, b, entered ? "Enter" : "Stay", normal);
                }
            }
            foreach ((Collider, Collider) pair in Touching)
            {
                if (!now.Contains(pair) && !pair.Item1.IsDestroyed && !pair.Item2.IsDestroyed)
                {
                    Notify(pair.Item1, pair.Item2, "Exit", Vector3.zero);
                }
            }
            Touching.Clear();
            Touching.UnionWith(now);
        }

        private static void Notify(Collider a, Collider b, string phase, Vector3 normal)
        {
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if (a.isTrigger || b.isTrigger)
            {
                Send(a, ra, "OnTrigger" + phase, b);
                Send(b, rb, "OnTrigger" + phase, a);
                return;
            }
            bool dynamicA = ra != null && !ra.isKinematic, dynamicB = rb != null && !rb.isKinematic;
            if (!dynamicA && !dynamicB) return;
            Send(a, ra, "OnCollision" + phase, MakeCollision(b, normal));
            Send(b, rb, "OnCollision" + phase, MakeCollision(a, -normal));
        }

        private static Collision MakeCollision(Collider other, Vector3 normal) =>
            new Collision { collider = other, contacts = new[] { new ContactPoint { normal = normal } } };

        private static void Send(Collider self, Rigidbody body, string message, object arg)
        {
            if (self.IsDestroyed || self.gameObject == null) return;
            Engine.Broadcast(self.gameObject, message, arg);
            if (body != null && body.gameObject != self.gameObject && !body.IsDestroyed) Engine.Broadcast(body.gameObject, message, arg);
        }

        internal static void Reset()
        {
            Colliders.Clear();
            Touching.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }
    }
}
