// Stand-in for the Unity engine's physics: a Rigidbody integrates its velocity under gravity and drag;
// raycasts, overlaps and trigger contacts are computed only against the sphere and box colliders that
// exist; a moving sphere (the ball) is pushed out of the solid boxes it meets and loses the velocity
// into them (OnCollisionEnter/Stay/Exit), with no friction but the body's drag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public partial class PhysicMaterial : Object
    {
        public float bounciness { get; set; }
        public float dynamicFriction { get; set; }
        public float staticFriction { get; set; }
    }

    public partial class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public float maxAngularVelocity { get; set; } = 7f;
        public float sleepThreshold { get; set; } = 0.005f;
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 centerOfMass { get; set; }
        bool sleeping;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? torque / (mode == ForceMode.Impulse ? mass : 1f) : torque * Time.fixedDeltaTime; }
        public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }
        public void AddExplosionForce(float force, Vector3 position, float radius) { }
        public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }

        internal void Integrate(float dt)
        {
            if (isKinematic || sleeping || !gameObject.activeInHierarchy) return;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            transform.position += velocity * dt;
            if (angularVelocity.sqrMagnitude > 0f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get { return material; } set { material = value; } }
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        internal virtual bool Raycast(Ray ray, float max, out float distance, out Vector3 normal) { distance = 0; normal = Vector3.up; return false; }
        internal virtual bool Overlaps(Vector3 center, float radius) { return false; }
        public virtual Vector3 ClosestPoint(Vector3 p) { return bounds.ClosestPoint(p); }
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            float d; Vector3 n;
            hit = new RaycastHit();
            if (!Raycast(ray, maxDistance, out d, out n)) return false;
            hit = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = this };
            return true;
        }
    }

    public partial class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f); } }
        internal override bool Overlaps(Vector3 c, float r) { return (c - WorldCenter).sqrMagnitude <= (r + WorldRadius) * (r + WorldRadius); }
        internal override bool Raycast(Ray ray, float max, out float distance, out Vector3 normal)
        {
            Vector3 oc = ray.origin - WorldCenter;
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - WorldRadius * WorldRadius, disc = b * b - c;
            distance = 0; normal = Vector3.up;
            if (disc < 0f) return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f) t = -b + Mathf.Sqrt(disc);
            if (t < 0f || t > max) return false;
            distance = t; normal = (ray.GetPoint(t) - WorldCenter).normalized;
            return true;
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
        internal override bool Overlaps(Vector3 c, float r) { return (ClosestPoint(c) - c).sqrMagnitude <= r * r; }
        public override Vector3 ClosestPoint(Vector3 c)
        {
            Vector3 local = transform.InverseTransformPoint(c) - center, h = size * 0.5f;
            return transform.TransformPoint(new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z)) + center);
        }
        internal override bool Raycast(Ray ray, float max, out float distance, out Vector3 normal)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center, d = transform.InverseTransformDirection(ray.direction);
            Vector3 s = transform.lossyScale, h = size * 0.5f;
            d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0;
            distance = 0; normal = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1E-9f) { if (o[i] < -h[i] || o[i] > h[i]) return false; continue; }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Mathf.Min(tmax, t2);
            }
            if (tmin > tmax || tmax < 0f) return false;
            float t = tmin >= 0f ? tmin : tmax;
            Vector3 n = Vector3.zero; n[axis] = -Mathf.Sign(d[axis]);
            float world = (transform.TransformPoint(o + d * t + center) - ray.origin).magnitude;
            if (world > max) return false;
            distance = world; normal = transform.TransformDirection(n).normalized;
            return true;
        }
    }

    public partial class CapsuleCollider : SphereCollider { public float height { get; set; } = 2f; }
    public partial class MeshCollider : Collider { public Mesh sharedMesh { get; set; } public bool convex { get; set; } }

    public partial struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public partial struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider otherCollider { get; set; }
    }

    public partial class Collision
    {
        public Collider collider { get; set; }
        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public Vector3 relativeVelocity { get; set; }
        public Vector3 impulse { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public int contactCount { get { return contacts.Length; } }
        public ContactPoint GetContact(int index) { return contacts[index]; }
    }

    public static partial class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static bool autoSimulation { get; set; } = true;
        static readonly Dictionary<Collider, HashSet<Collider>> touching = new Dictionary<Collider, HashSet<Collider>>();

        static IEnumerable<Collider> Colliders(int mask, QueryTriggerInteraction q)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore));
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return RaycastAll(ray, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask, q))
            {
                RaycastHit h;
                // As in Unity, a collider the ray starts inside is not met.
                if (!c.Overlaps(ray.origin, 0f) && c.Raycast(ray, out h, maxDistance)) hits.Add(h);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return RaycastAll(new Ray(origin, direction), maxDistance, layerMask); }

        public static bool Raycast(Ray ray) { RaycastHit h; return Raycast(ray, out h); }
        public static bool Raycast(Ray ray, float maxDistance) { RaycastHit h; return Raycast(ray, out h, maxDistance); }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { return Raycast(ray, out hit, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask, q);
            hit = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(new Ray(origin, direction)); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(new Ray(origin, direction), maxDistance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(new Ray(origin, direction), out hit); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { return Raycast(new Ray(origin, direction), out hit, maxDistance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction q) { return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask, q); }
        public static bool Linecast(Vector3 start, Vector3 end) { return Raycast(start, end - start, (end - start).magnitude); }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) { return Raycast(start, end - start, (end - start).magnitude, layerMask); }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit) { return Raycast(start, end - start, out hit, (end - start).magnitude); }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            return Raycast(ray, out hit, maxDistance + radius, layerMask, q);
        }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hit, maxDistance + radius);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers, QueryTriggerInteraction.UseGlobal); }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return OverlapSphere(position, radius, layerMask, QueryTriggerInteraction.UseGlobal); }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction q)
        {
            return Colliders(layerMask, q).Where(c => c.Overlaps(position, radius)).ToArray();
        }
        public static bool CheckSphere(Vector3 position, float radius) { return OverlapSphere(position, radius).Length > 0; }
        public static void IgnoreCollision(Collider a, Collider b) { }
        public static void IgnoreCollision(Collider a, Collider b, bool ignore) { }
        public static void IgnoreLayerCollision(int a, int b, bool ignore) { }

        /// <summary>Moves the rigidbodies and sends trigger enter/exit to the objects of a sphere that meets a trigger.</summary>
        public static void Simulate(float dt)
        {
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (Rigidbody rb in bodies) rb.Integrate(dt);
            Collide(bodies);
            Collider[] triggers = Object.FindObjectsOfType<Collider>().Where(c => c.isTrigger && c.enabled).ToArray();
            if (triggers.Length == 0 && touching.Count == 0) return;
            foreach (Rigidbody rb in bodies)
            {
                SphereCollider sphere = rb.GetComponent<SphereCollider>();
                if (sphere == null || !sphere.enabled) continue;
                HashSet<Collider> now = new HashSet<Collider>(triggers.Where(t => t != sphere && t.Overlaps(sphere.bounds.center, sphere.bounds.extents.x)));
                HashSet<Collider> before;
                if (!touching.TryGetValue(sphere, out before)) before = new HashSet<Collider>();
                foreach (Collider t in now.Where(t => !before.Contains(t)))
                {
                    Send(rb.gameObject, "OnTriggerEnter", t);
                    Send(t.gameObject, "OnTriggerEnter", sphere);
                }
                foreach (Collider t in before.Where(t => !now.Contains(t)))
                {
                    Send(rb.gameObject, "OnTriggerExit", t);
                    if (t != null) Send(t.gameObject, "OnTriggerExit", sphere);
                }
                touching[sphere] = now;
            }
        }

        static readonly Dictionary<Collider, HashSet<Collider>> colliding = new Dictionary<Collider, HashSet<Collider>>();

        static void Collide(Rigidbody[] bodies)
        {
            BoxCollider[] solids = Object.FindObjectsOfType<BoxCollider>().Where(c => !c.isTrigger && c.enabled && c.attachedRigidbody == null).ToArray();
            foreach (Rigidbody rb in bodies)
            {
                SphereCollider sphere = rb.GetComponent<SphereCollider>();
                if (sphere == null || !sphere.enabled || sphere.isTrigger || rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
                HashSet<Collider> before, now = new HashSet<Collider>();
                if (!colliding.TryGetValue(sphere, out before)) before = new HashSet<Collider>();
                foreach (BoxCollider box in solids)
                {
                    Vector3 c = sphere.bounds.center, closest = box.ClosestPoint(c);
                    float r = sphere.bounds.extents.x, distance = (c - closest).magnitude;
                    if (distance > r) continue;
                    Vector3 normal = distance > 1E-6f ? (c - closest) / distance : box.transform.up;
                    rb.transform.position += normal * (r - distance);
                    Vector3 velocity = rb.velocity;
                    float into = Vector3.Dot(velocity, normal);
                    float bounce = sphere.material != null ? sphere.material.bounciness : 0f;
                    Vector3 change = into < 0f ? -(1f + bounce) * into * normal : Vector3.zero;
                    rb.velocity = velocity + change;
                    Collision collision = new Collision { collider = box, relativeVelocity = velocity, impulse = change * rb.mass,
                        contacts = new[] { new ContactPoint { point = c - normal * r, normal = normal, otherCollider = box } } };
                    now.Add(box);
                    Send(rb.gameObject, before.Contains(box) ? "OnCollisionStay" : "OnCollisionEnter", collision);
                }
                foreach (Collider gone in before.Where(b => !now.Contains(b)))
                    Send(rb.gameObject, "OnCollisionExit", new Collision { collider = gone });
                colliding[sphere] = now;
            }
        }

        static void Send(GameObject go, string message, object other)
        {
            if (go == null) return;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) PlayerLoop.Call(mb, message, other);
        }
    }
}
