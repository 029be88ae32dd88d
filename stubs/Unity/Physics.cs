// Stand-in for the Unity engine (not Unity's code): plain physics with axis-aligned boxes, rigidbodies, triggers
// and raycasts, and a navigation agent that walks straight to its destination.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal abstract (Vector3 min, Vector3 max) Bounds();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// Returns the axis-aligned box that encloses the turned box, so a rotated box collides and
        /// is hit by rays as that larger box. Unity tests the oriented box itself.
        /// </summary>
        internal override (Vector3, Vector3) Bounds()
        {
            Vector3 mid = transform.TransformPoint(center), half = Vector3.Scale(transform.lossyScale, size) / 2;
            Quaternion q = transform.rotation;
            Vector3 ax = Abs(q * Vector3.right) * Math.Abs(half.x), ay = Abs(q * Vector3.up) * Math.Abs(half.y), az = Abs(q * Vector3.forward) * Math.Abs(half.z);
            Vector3 ext = ax + ay + az;
            return (mid - ext, mid + ext);
        }
        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 linearVelocity;
        public Vector3 angularVelocity;
        public RigidbodyConstraints constraints;
        internal Vector3 pendingAcceleration, pendingVelocity;
        internal bool grounded;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / mass; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: pendingVelocity += force / mass; break;
                case ForceMode.VelocityChange: pendingVelocity += force; break;
            }
        }
        /// <summary>
        /// Adds straight to angularVelocity, which Step never reads, so bodies don't turn. Unity
        /// divides torque by the inertia tensor and applies Force mode over the time step.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += mode == ForceMode.VelocityChange ? torque : torque / mass;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const float Gravity = -9.81f, Friction = 0.6f;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Clear() => touching.Clear();

        static List<Collider> Colliders() => Object.FindObjectsByType<Collider>().Where(c => c.enabled).ToList();

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;

        // The volume two boxes share: a body is pushed out of the box it overlaps most first, so boxes side by side hold it as one wall.
        static float Shared((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            Math.Max(0, Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x)) * Math.Max(0, Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y))
            * Math.Max(0, Math.Min(a.max.z, b.max.z) - Math.Max(a.min.z, b.min.z));

        internal static void Step(float dt)
        {
            var colliders = Colliders();
            // Only enabled solid colliders with no rigidbody above them push bodies out. Unlike
            // Unity, bodies pass through one another and no OnCollision messages are sent.
            var walls = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null).Select(c => c.Bounds()).ToList();
            foreach (Rigidbody body in Object.FindObjectsByType<Rigidbody>())
            {
                if (body.destroyed || body.isKinematic) continue;
                Vector3 v = body.linearVelocity + body.pendingVelocity + body.pendingAcceleration * dt;
                body.pendingVelocity = body.pendingAcceleration = Vector3.zero;
                if (body.useGravity) v.y += Gravity * dt;
                if (body.grounded)
                {
                    Vector3 flat = new Vector3(v.x, 0, v.z);
                    // Friction is one fixed coefficient for every surface, taking Friction × 9.81
                    // × dt off the flat speed while grounded. For example, 0.6 × 9.81 × 0.02 ≈
                    // 0.118 per step. Unity takes friction from physic materials.
                    float speed = flat.magnitude, slowed = Math.Max(0, speed - Friction * -Gravity * dt);
                    if (speed > 0) { v.x *= slowed / speed; v.z *= slowed / speed; }
                }
                body.transform.position += v * dt;
                body.grounded = false;
                foreach (Collider own in body.gameObject.components.OfType<Collider>().Where(c => c.enabled && !c.isTrigger))
                {
                    var start = own.Bounds();
                    foreach (var b in walls.OrderByDescending(b => Shared(start, b)))
                    {
                        var a = own.Bounds();
                        if (!Overlap(a, b)) continue;
                        float[] push = { b.max.x - a.min.x, a.max.x - b.min.x, b.max.y - a.min.y, a.max.y - b.min.y, b.max.z - a.min.z, a.max.z - b.min.z };
                        int axis = Array.IndexOf(push, push.Min());
                        Vector3 dir = axis switch { 0 => Vector3.right, 1 => Vector3.left, 2 => Vector3.up, 3 => Vector3.down, 4 => Vector3.forward, _ => -Vector3.forward };
                        body.transform.position += dir * push[axis];
                        float into = Vector3.Dot(v, dir);
                        if (into < 0) v -= dir * into;
                        if (axis == 2) body.grounded = true;
                    }
                }
                body.linearVelocity = v;
            }
            Triggers(colliders);
        }

        static void Triggers(List<Collider> colliders)
        {
            var bounds = colliders.Select(c => c.Bounds()).ToList();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || (bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j]) continue;
                    if (Overlap(bounds[i], bounds[j])) now.Add((a, b));
                }
            foreach (var (a, b) in now) Tell(a, b, touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToList()) if (a && b) Tell(a, b, "OnTriggerExit");
            touching = now;
        }

        static void Tell(Collider a, Collider b, string message)
        {
            foreach (Behaviour s in a.gameObject.components.OfType<Behaviour>().Where(s => s.awoken).ToList()) if (a && b) Engine.Send(s, message, b);
            foreach (Behaviour s in b.gameObject.components.OfType<Behaviour>().Where(s => s.awoken).ToList()) if (a && b) Engine.Send(s, message, a);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (Collider c in Colliders().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0))
            {
                var (min, max) = c.Bounds();
                float near = 0, far = float.PositiveInfinity;
                bool inside = true, miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                    float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                    float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z, hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                    if (o < lo || o > hi) inside = false;
                    if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) miss = true; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (miss || inside || near > far || near > best) continue;
                best = near;
                hitInfo = new RaycastHit { point = ray.GetPoint(near), distance = near, collider = c };
            }
            return hitInfo.collider != null;
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks its object straight to the destination at speed, on the ground plane, turning it that way.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3? target;
        public Vector3 velocity { get; private set; }
        public bool hasPath => target.HasValue;
        public Vector3 destination
        {
            get => target ?? transform.position;
            set { if (enabled && gameObject.activeInHierarchy) target = value; }
        }

        void Update()
        {
            if (!target.HasValue) return;
            Vector3 to = target.Value - transform.position;
            to.y = 0;
            float step = speed * Time.deltaTime;
            if (to.magnitude <= step || to.magnitude < 0.01f)
            {
                transform.position += to;
                target = null;
                velocity = Vector3.zero;
                return;
            }
            // The agent moves at full speed from the first frame and turns instantly. A Unity
            // agent accelerates and turns at its set rates and paths around obstacles.
            velocity = to.normalized * speed;
            transform.position += to.normalized * step;
            transform.rotation = Quaternion.LookRotation(to);
        }

        void OnDisable()
        {
            target = null;
            velocity = Vector3.zero;
        }
    }
}

namespace Unity.AI.Navigation
{
    /// <summary>The navigation mesh: nothing to bake here, the agents walk straight.</summary>
    public class NavMeshSurface : UnityEngine.Behaviour
    {
        public int builds;
        public void BuildNavMesh() => builds++;
    }
}
