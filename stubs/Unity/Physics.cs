/*
 * Stand-in for the Unity engine: physics components as plain data. Rigidbody keeps its velocity
 * and applies AddForce by ForceMode to it, but nothing moves the transform; raycasts and overlaps
 * find nothing; the host sends trigger and collision messages itself (Collision can be built).
 */
using System;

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
        /// <summary>Layer names are not configured here: every name but "Default" is unknown (-1).</summary>
        public static int NameToLayer(string layerName) { return layerName == "Default" ? 0 : -1; }
        public static int GetMask(params string[] layerNames) { return 0; }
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
        public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5) { hitInfo = default(RaycastHit); return false; }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default(RaycastHit); return false; }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = -5) { return new RaycastHit[0]; }
        public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return new Collider[0]; }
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
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 dir = position - explosionPosition;
            float d = dir.magnitude;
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
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
    }
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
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
