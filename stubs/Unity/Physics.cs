/*
 * Stand-in for the Unity engine: physics components as plain data. Rigidbody keeps its velocity
 * and applies AddForce by ForceMode to it, but nothing moves the transform; raycasts and overlaps
 * test the enabled colliders of active objects, taken as their world bounds, on the layers of the
 * mask (layer names are the host's StandIn.Layers); the host sends trigger and collision messages
 * itself (Collision can be built).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1 }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(StandIn.Layers, layerName); }
        public static int GetMask(params string[] layerNames) { return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l); }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.GetComponent<Rigidbody>() : null; } }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(new Ray(origin, direction), out _, float.PositiveInfinity, -5); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(new Ray(origin, direction), out _, maxDistance, -5); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out _, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return Raycast(ray, out _, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, -5); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, -5); }
        /// <summary>The nearest collider the ray enters within maxDistance; one that holds the origin is not hit, as in Unity.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
                if (c.bounds.IntersectRay(ray, out float distance) && distance >= 0f && distance <= maxDistance)
                    hits.Add(new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = c });
            // This stub sorts the hits nearest first; Unity does not guarantee any order for
            // RaycastAll results.
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0);
        }
    }

    /// <summary>An axis-aligned box in world space: what colliders are taken as here.</summary>
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 min { get { return center - size / 2f; } }
        public Vector3 max { get { return center + size / 2f; } }
        public bool Intersects(Bounds o) { return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z; }
        /// <summary>The distance along the ray where it enters the box (negative when it starts inside).</summary>
        public bool IntersectRay(Ray ray, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = min[i], hi = max[i];
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            distance = near;
            return near <= far && far >= 0f;
        }
        public float SqrDistance(Vector3 point)
        {
            Vector3 outside = Vector3.zero;
            for (int i = 0; i < 3; i++) outside[i] = Mathf.Max(Mathf.Max(min[i] - point[i], point[i] - max[i]), 0f);
            return outside.sqrMagnitude;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        /// <summary>
        /// The empty body ignores the torque and leaves angularVelocity unchanged, whereas Unity
        /// applies torque to the body's spin.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 dir = position - explosionPosition;
            float d = dir.magnitude;
            // This stub applies the push as an Impulse, whereas Unity's three-argument overload
            // uses ForceMode.Force. A radius of zero pushes nothing here, whereas Unity then
            // applies the full force at any distance.
            if (d < explosionRadius) AddForce(dir.normalized * explosionForce * (1f - d / explosionRadius), ForceMode.Impulse);
        }
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }
        public void Sleep() { velocity = Vector3.zero; }
        public void WakeUp() { }
    }

    public class Collider : Component
    {
        bool enabledValue = true;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        /// <summary>
        /// The base collider is a zero-size point at the transform, and MeshCollider keeps it.
        /// Unity instead uses the mesh's bounds, so a ray or sphere must touch that exact point to
        /// hit a MeshCollider here.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        /// <summary>
        /// The box is upright whatever the direction is, and the transform's scale is ignored,
        /// whereas Unity lays the capsule along the chosen axis and scales it.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), new Vector3(radius * 2f, height, radius * 2f)); } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        /// <summary>
        /// This stub scales the radius by lossyScale.x only, whereas Unity scales a sphere by its
        /// largest scale axis.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * radius * 2f * transform.lossyScale.x); } }
    }
    public class MeshCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }

    /// <summary>What the host hands to OnCollisionEnter: the other collider, its objects.</summary>
    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collision(GameObject other) : this(other.GetComponent<Collider>()) { gameObjectValue = other; }
        readonly GameObject gameObjectValue;
        public Collider collider { get; }
        public GameObject gameObject { get { return gameObjectValue ?? collider?.gameObject; } }
        public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }
        public Rigidbody rigidbody { get { return gameObject != null ? gameObject.GetComponent<Rigidbody>() : null; } }
        public Vector3 relativeVelocity { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
    }
}
