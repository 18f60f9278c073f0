/*
 * Stand-in for the Unity engine: its object model. Object with Unity's null (a destroyed object
 * equals null), GameObject, Component, Behaviour and MonoBehaviour, Instantiate cloning a whole
 * hierarchy with references remapped inside the clone, and the serialized-field defaults.
 * No rendering and no physics: see README.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Only None is defined here, unlike Unity's HideFlags, which also has values such as
    /// HideInHierarchy and DontSave.
    /// </summary>
    public enum HideFlags { None = 0 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
    }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }

    public class Object
    {
        static int nextId;
        internal bool destroyed;
        readonly int id = ++nextId;
        string _name = "";
        public HideFlags hideFlags;

        public virtual string name { get { return _name; } set { _name = value; } }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override int GetHashCode() { return id; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, null, null, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, null, null, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, position, rotation, false); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, position, rotation, false); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (t > 0f) Engine.DestroyLater(obj, Time.time + t);
            else Engine.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) Scenes.MoveToDontDestroy(go.transform.root.gameObject);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return Engine.gameObjects.Where(g => !g.destroyed && g.activeInHierarchy).ToArray();
            return Engine.gameObjects.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Creates the object with new T() and calls no Awake or OnEnable on it. Unity runs Awake
        /// and OnEnable on a new ScriptableObject, and Unity's CreateInstance has no new()
        /// constraint.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal int sceneHandle;
        Transform _transform;
        string _tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            sceneHandle = Scenes.CreationScene;
            Engine.gameObjects.Add(this);
            _transform = new Transform();
            Attach(_transform);
            foreach (Type t in types) AddComponent(t);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get { return _tag; } set { _tag = value; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return !destroyed && activeSelfValue && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); } }
        public bool isStatic { get; set; }
        public Scene scene { get { return Scenes.SceneOf(this); } }
        public bool CompareTag(string t) { return _tag == t; }

        internal void Attach(Component c)
        {
            c.gameObjectValue = this;
            components.Add(c);
            Engine.components.Add(c);
        }

        internal void ReplaceTransform(RectTransform rect)
        {
            Transform old = _transform;
            rect.CopyHierarchyFrom(old);
            components[components.IndexOf(old)] = rect;
            rect.gameObjectValue = this;
            Engine.components.Add(rect);
            old.destroyed = true;
            _transform = rect;
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (typeof(RectTransform).IsAssignableFrom(type))
            {
                if (!(_transform is RectTransform)) ReplaceTransform(new RectTransform());
                return _transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Serialization.FillDefaults(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var result = new List<Component>();
            Collect(this, type, includeInactive, result);
            return result.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            result.AddRange(go.GetComponents(type));
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, type, includeInactive, result);
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null && t.gameObject.activeInHierarchy) return c;
            }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        /// <summary>
        /// Checks no activeInHierarchy, so the MonoBehaviours of an inactive GameObject still get
        /// the call. In Unity, messages are not sent to inactive objects.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour mb)) continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                received = true;
                Engine.Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.gameObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (name.Contains('/'))
                {
                    string[] parts = name.TrimStart('/').Split('/');
                    if (go.transform.parent != null || go.name != parts[0]) continue;
                    Transform found = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                else if (go.name == name) return go;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.gameObjects.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray(); }
        /// <summary>
        /// Adds only a MeshFilter and a MeshRenderer, with no mesh assigned. Unity also gives the
        /// primitive the mesh of its shape and a matching collider, such as a BoxCollider for a
        /// Cube.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) { var go = new GameObject(type.ToString()); go.AddComponent<MeshFilter>(); go.AddComponent<MeshRenderer>(); return go; }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectValue;
        public GameObject gameObject { get { return gameObjectValue; } }
        public Transform transform { get { return gameObjectValue?.transform; } }
        public override string name { get { return gameObjectValue != null ? gameObjectValue.name : base.name; } set { if (gameObjectValue != null) gameObjectValue.name = value; else base.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy && mb.awoken)
                {
                    if (value) Engine.Enable(mb); else Engine.Disable(mb);
                }
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnabled;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        public bool useGUILayout = true;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Coroutines.Start(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
        }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == methodName) Coroutines.Stop(c); }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.ToArray()) if (c.Root == routine) Coroutines.Stop(c); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(routine); }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) Coroutines.Stop(c); }

        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time, repeat = -1 }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time, repeat = repeatRate }); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.target == (object)this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName); }
        public bool IsInvoking(string methodName) { return Engine.invokes.Any(i => i.target == (object)this && i.method == methodName); }
        public bool IsInvoking() { return Engine.invokes.Any(i => i.target == (object)this); }
    }

    /// <summary>Serialized-field rules: which fields Unity keeps, their non-null defaults.</summary>
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        /// <summary>Fields Unity serializes: public or [SerializeField], of a serializable type. Engine
        /// stand-in classes keep all their own state.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    if (IsEngineType(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))) list.Add(f);
                }
            return cache[type] = list.ToArray();
        }

        internal static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(t);
        }

        /// <summary>A new component's serialized strings, arrays, lists and serializable classes are never null.</summary>
        internal static void FillDefaults(object obj, int depth = 0)
        {
            if (depth > 6) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (IsEngineType(f.DeclaringType) || f.GetValue(obj) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(obj, "");
                else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(t));
                else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object inner = Activator.CreateInstance(t);
                    FillDefaults(inner, depth + 1);
                    f.SetValue(obj, inner);
                }
            }
        }
    }

    /// <summary>Instantiate: new GameObjects and components, serialized fields copied, references
    /// into the original hierarchy pointed at the matching clones.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                var plain = new Dictionary<object, object>();
                CopyFields(original, copy, plain);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneObjects(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component c && c.GetType() != typeof(Transform)) CopyFields(c, pair.Value, map);
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            if (root.activeInHierarchy) Engine.Activate(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneObjects(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelfValue;
            map[source] = go;
            foreach (Component c in source.components)
            {
                if (c.destroyed) continue;
                if (c is Transform t)
                {
                    if (t is RectTransform) go.ReplaceTransform(new RectTransform());
                    go.transform.localPosition = t.localPosition;
                    go.transform.localRotation = t.localRotation;
                    go.transform.localScale = t.localScale;
                    map[c] = go.transform;
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                if (child.gameObject.destroyed) continue;
                GameObject childCopy = CloneObjects(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Serialization.Fields(from.GetType()))
            {
                if (f.DeclaringType == typeof(Transform)) continue;
                f.SetValue(to, Copy(f.GetValue(from), map, 0));
            }
        }

        static object Copy(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value is Delegate) return value;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out object clone) ? clone : value;
            if (depth > 8) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy[Copy(e.Key, map, depth + 1)] = Copy(e.Value, map, depth + 1);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(Copy(item, map, depth + 1));
                return copy;
            }
            if (t.IsValueType && (t.IsPrimitive || Serialization.IsEngineType(t) && t.Namespace == "UnityEngine" && t.GetFields().All(f => f.FieldType.IsPrimitive))) return value;
            if (!t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return value;
            object result = t.IsValueType ? value : Activator.CreateInstance(t, true);
            foreach (FieldInfo f in Serialization.Fields(t)) f.SetValue(result, Copy(f.GetValue(value), map, depth + 1));
            return result;
        }
    }
}
