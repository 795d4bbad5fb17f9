// Stand-in for Unity's physics: axis-aligned colliders, rigidbodies with gravity and forces, push-out, contact
// (enter and exit) and trigger messages, and the queries OverlapSphere, Raycast and Linecast.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112, FreezeAll = 126 }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        protected abstract Vector3 Size { get; }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var abs = new Vector3(MathF.Abs(s.x), MathF.Abs(s.y), MathF.Abs(s.z));
                // The size is scaled but never rotated, so a rotated collider keeps its unrotated
                // extent, whereas Unity's bounds grow to enclose the rotated shape.
                return new Bounds(transform.position + transform.rotation * Vector3.Scale(center, s), Vector3.Scale(abs, Size));
            }
        }

        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 Size => size;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// A sphere is tested as its enclosing cube in this stub, where Unity tests a true sphere;
        /// capsules are boxes here too.
        /// </summary>
        protected override Vector3 Size => Vector3.one * (2 * radius);
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        protected override Vector3 Size => new Vector3(2 * radius, height, 2 * radius);
    }

    public class MeshCollider : Collider
    {
        public bool convex;
        public Vector3 size = Vector3.one;
        protected override Vector3 Size => size;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;
        /// <summary>
        /// Constraints are stored but nothing in this stub reads them, whereas Unity freezes the
        /// chosen axes.
        /// </summary>
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            velocity += mode switch
            {
                ForceMode.Force => force * (Time.fixedDeltaTime / mass),
                ForceMode.Acceleration => force * Time.fixedDeltaTime,
                ForceMode.Impulse => force / mass,
                _ => force,
            };
        }

        /// <summary>
        /// Torque is ignored here; Unity changes the body's angular velocity.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }

        /// <summary>
        /// The position is ignored, so no spin results, unlike Unity, which adds torque for a force
        /// off the centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);

        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            float distance = Vector3.Distance(transform.position, position);
            // A radius of zero makes this return or divide by zero, whereas Unity applies the full
            // force at any distance when radius is zero.
            if (distance > radius) return;
            var from = transform.position - (position - new Vector3(0, upwardsModifier, 0));
            var dir = from.magnitude > 1e-4f ? from.normalized : Vector3.up;
            AddForce(dir * (force * (1 - distance / radius)), mode);
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Vector3 impulse { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        internal ContactPoint contact;
        /// <summary>
        /// The index is ignored and the one stored contact comes back, where Unity indexes a list
        /// of contact points.
        /// </summary>
        public ContactPoint GetContact(int index) => contact;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public static class Physics
    {
        public const float Gravity = -9.81f;
        const float Friction = 0.8f;
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders(int mask) => EngineLoop.All<Collider>()
            .Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0);

        static int DefaultMask => ~LayerMask.GetMask("Ignore Raycast");

        /// <summary>
        /// Layers named Ignore Raycast are left out here, while Unity's OverlapSphere defaults to
        /// all layers.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders(DefaultMask).Where(c => Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius).ToArray();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = -5) =>
            Cast(origin, direction.normalized, maxDistance, layerMask == -5 ? DefaultMask : layerMask, out hit);

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = -5) => Linecast(start, end, out _, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = -5) =>
            Raycast(start, end - start, out hit, Vector3.Distance(start, end), layerMask);

        static bool Cast(Vector3 origin, Vector3 dir, float max, int mask, out RaycastHit hit)
        {
            hit = default;
            hit.distance = float.PositiveInfinity;
            foreach (var c in Colliders(mask))
            {
                var b = c.bounds;
                if (b.Contains(origin)) continue;
                float near = 0, far = max;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (MathF.Abs(dir[i]) < 1e-8f) { miss = origin[i] < b.min[i] || origin[i] > b.max[i]; continue; }
                    float t1 = (b.min[i] - origin[i]) / dir[i], t2 = (b.max[i] - origin[i]) / dir[i];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > near) { near = t1; axis = i; }
                    far = MathF.Min(far, t2);
                    miss = near > far;
                }
                if (miss || axis < 0 || near >= hit.distance) continue;
                var normal = Vector3.zero;
                normal[axis] = -MathF.Sign(dir[axis]);
                hit = new RaycastHit { point = origin + dir * near, normal = normal, distance = near, collider = c };
            }
            return hit.collider != null;
        }

        static bool IsPartOf(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }

        static void Send(Collider to, string message, object arg)
        {
            var rb = to.attachedRigidbody;
            var targets = new List<GameObject> { to.gameObject };
            if (rb && rb.gameObject != to.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var b in go.components.OfType<Behaviour>().ToArray())
                    if (b.enabled) EngineLoop.Send(b, message, arg);
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var colliders = EngineLoop.All<Collider>().Where(c => c.enabled).ToList();
            var touching = new HashSet<(Collider, Collider)>();
            foreach (var body in EngineLoop.All<Rigidbody>().Where(r => !r.isKinematic).ToList())
            {
                if (!body) continue;
                if (body.useGravity) body.velocity += new Vector3(0, Gravity * dt, 0);
                body.transform.position += body.velocity * dt;
                var own = colliders.Where(c => c.attachedRigidbody == body).ToList();
                foreach (var other in colliders)
                {
                    if (!other || IsPartOf(other.transform, body.transform) || other.attachedRigidbody == body) continue;
                    foreach (var mine in own)
                    {
                        if (!mine || !mine.bounds.Intersects(other.bounds, 0.01f)) continue;
                        var pair = (mine, other);
                        bool first = !contacts.Contains(pair) && !touching.Contains(pair);
                        touching.Add(pair);
                        touching.Add((other, mine));
                        if (mine.isTrigger || other.isTrigger)
                        {
                            if (first) { Send(mine, "OnTriggerEnter", other); Send(other, "OnTriggerEnter", mine); }
                            continue;
                        }
                        Collide(body, mine, other, first);
                    }
                }
            }
            // No OnTriggerExit, OnTriggerStay or OnCollisionStay is ever sent, unlike Unity, which
            // sends all three.
            foreach (var (mine, other) in contacts.Except(touching).ToList())
                if (mine && other && !mine.isTrigger && !other.isTrigger) Send(mine, "OnCollisionExit", new Collision { collider = other });
            contacts = touching;
        }

        static void Collide(Rigidbody body, Collider mine, Collider other, bool first)
        {
            Bounds a = mine.bounds, b = other.bounds;
            int axis = 0;
            float push = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float p = a.center[i] < b.center[i] ? MathF.Min(b.min[i] - a.max[i], 0) : MathF.Max(b.max[i] - a.min[i], 0);
                if (MathF.Abs(p) < MathF.Abs(push)) { push = p; axis = i; }
            }
            var normal = Vector3.zero;
            normal[axis] = push < 0 || (push == 0 && a.center[axis] < b.center[axis]) ? -1 : 1;
            var offset = Vector3.zero;
            offset[axis] = push;
            body.transform.position += offset;
            var otherBody = other.attachedRigidbody;
            var relative = body.velocity - (otherBody ? otherBody.velocity : Vector3.zero);
            var v = body.velocity;
            if (v[axis] * normal[axis] < 0) v[axis] = 0;
            float along = v[axis];
            v = v * Friction;
            v[axis] = along;
            if (first)
            {
                var impulse = (v - body.velocity) * body.mass;
                var point = b.ClosestPoint(a.center);
                var toMine = new Collision { collider = other, impulse = impulse, relativeVelocity = relative, contact = new ContactPoint { point = point, normal = normal } };
                var toOther = new Collision { collider = mine, impulse = impulse, relativeVelocity = -relative, contact = new ContactPoint { point = point, normal = -normal } };
                Send(mine, "OnCollisionEnter", toMine);
                Send(other, "OnCollisionEnter", toOther);
            }
            if (body) body.velocity = v;
        }
    }
}
