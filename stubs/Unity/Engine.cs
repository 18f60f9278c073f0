/*
 * Stand-in for the Unity engine: the player loop (Start, FixedUpdate, Update, Invoke, coroutines,
 * LeanTween, LateUpdate, OnGUI, end of frame, destroys), lifecycle messages found by reflection, scaled
 * and unscaled time, coroutines and yield instructions, and the host API StandIn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeValue, unscaledValue, fixedTimeValue, levelLoadTime;
        internal static float deltaValue;
        internal static bool inFixedStep;
        static float timeScaleValue = 1f;

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : deltaValue; } }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// In this stub, smoothDeltaTime just returns deltaTime. Unity instead returns a smoothed
        /// average of recent frame times, so values that read it change by exactly the frame step
        /// here.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get { return inFixedStep ? (float)fixedTimeValue : (float)timeValue; } }
        public static float fixedTime { get { return (float)fixedTimeValue; } }
        public static float unscaledTime { get { return (float)unscaledValue; } }
        /// <summary>
        /// Here realtimeSinceStartup moves only when a frame is stepped, the same as unscaledTime.
        /// In Unity it reads the real clock, so it also advances within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledValue; } }
        public static float timeSinceLevelLoad { get { return (float)(timeValue - levelLoadTime); } }
        public static float timeScale { get { return timeScaleValue; } set { timeScaleValue = Math.Max(0f, value); } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Frame never reads maximumDeltaTime in this stub. A long FrameTime is not capped, and the
        /// fixed-step loop runs as many FixedUpdate steps as the scaled time allows. Unity caps
        /// deltaTime at this value.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; internal set; }
        public static int renderedFrameCount { get { return frameCount; } }

        internal static void Reset()
        {
            timeValue = unscaledValue = fixedTimeValue = levelLoadTime = 0;
            deltaValue = 0f; unscaledDeltaTime = 0f; inFixedStep = false;
            timeScaleValue = 1f; fixedDeltaTime = 0.02f; frameCount = 0;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float seconds;
        double until = -1;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.unscaledValue + seconds;
                if (Time.unscaledValue < until) return true;
                until = -1;
                return false;
            }
        }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public virtual bool isDone { get { return done; } }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { done = true; progress = 1f; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator Root;
        internal string methodName;
        internal object wait;
        internal int waitFrame, waitFixedStep;
        internal double waitUntil;
        internal bool done;
    }

    internal static class Coroutines
    {
        internal enum Phase { Fixed, Normal, EndOfFrame }
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        internal static int fixedSteps;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, Root = routine, methodName = name };
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            all.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            c.owner?.coroutines.Remove(c);
            all.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(c); return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.waitFrame = Time.frameCount;
                c.waitFixedStep = fixedSteps;
                if (y is WaitForSeconds w) c.waitUntil = Time.timeValue + w.seconds;
                return;
            }
            Stop(c);
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            switch (c.wait)
            {
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Phase.Fixed && fixedSteps > c.waitFixedStep;
                case WaitForSeconds _: return phase == Phase.Normal && Time.frameCount > c.waitFrame && Time.timeValue >= c.waitUntil - 1e-6;
                case Coroutine other: return phase == Phase.Normal && other.done;
                case AsyncOperation op: return phase == Phase.Normal && op.isDone;
                default: return phase == Phase.Normal && Time.frameCount > c.waitFrame;
            }
        }

        internal static void Resume(Phase phase)
        {
            foreach (Coroutine c in all.ToArray())
                if (!c.done && Ready(c, phase)) Advance(c);
        }
    }

    internal static class Engine
    {
        internal class Invocation { public MonoBehaviour target; public string method; public double due; public float repeat; }

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> delayedDestroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool layingOut, inFrame;

        internal static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray()) if (!go.destroyed) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            gameObjects.Clear(); components.Clear(); invokes.Clear(); destroyQueue.Clear(); delayedDestroys.Clear();
            Coroutines.all.Clear(); Coroutines.fixedSteps = 0;
            layingOut = inFrame = false;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args = null)
        {
            object result = null;
            try { result = m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            if (result is IEnumerator routine) return mb.StartCoroutine(routine);
            return result;
        }

        internal static void Message(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null) Call(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
        }

        static bool Has(MonoBehaviour mb, string name) { return FindMethod(mb.GetType(), name) != null; }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject root)
        {
            foreach (Component c in root.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) yield return mb;
            foreach (Transform child in root.transform.children.ToArray())
                foreach (MonoBehaviour mb in Behaviours(child.gameObject)) yield return mb;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.onEnabled = true; Message(mb, "OnEnable"); }
        }

        internal static void Added(Component c)
        {
            if (!layingOut && c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void Activate(GameObject go)
        {
            if (layingOut) return;
            foreach (MonoBehaviour mb in Behaviours(go)) Wake(mb);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in Behaviours(go))
            {
                foreach (Coroutine c in mb.coroutines.ToArray()) Coroutines.Stop(c);
                if (mb.onEnabled && !mb.gameObject.activeInHierarchy) { mb.onEnabled = false; Message(mb, "OnDisable"); }
            }
        }

        internal static void Enable(MonoBehaviour mb) { if (!mb.onEnabled) { mb.onEnabled = true; Message(mb, "OnEnable"); } }
        internal static void Disable(MonoBehaviour mb) { if (mb.onEnabled) { mb.onEnabled = false; Message(mb, "OnDisable"); } }

        /// <summary>Wakes what a scene layout created, in creation order, once the layout is wired.</summary>
        internal static void WakeScene(int handle)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.awoken && mb.gameObject != null && mb.gameObject.sceneHandle == handle) Wake(mb);
        }

        internal static void QueueDestroy(Object obj) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }
        internal static void DestroyLater(Object obj, double when) { delayedDestroys.Add(new KeyValuePair<Object, double>(obj, when)); }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var behaviours = Behaviours(go).ToList();
                foreach (MonoBehaviour mb in behaviours) if (mb.onEnabled) { mb.onEnabled = false; Message(mb, "OnDisable"); }
                foreach (MonoBehaviour mb in behaviours) if (mb.awoken && !mb.destroyed) Message(mb, "OnDestroy");
                go.transform.Detach();
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component."); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnabled) { mb.onEnabled = false; Message(mb, "OnDisable"); }
                    if (mb.awoken) Message(mb, "OnDestroy");
                }
                Forget(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components) Forget(c);
            go.destroyed = true;
            gameObjects.Remove(go);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            components.Remove(c);
            if (c is MonoBehaviour mb)
            {
                foreach (Coroutine co in mb.coroutines.ToArray()) Coroutines.Stop(co);
                invokes.RemoveAll(i => i.target == (object)mb);
            }
        }

        static void EnsureStarted(MonoBehaviour mb)
        {
            if (mb.started || !mb.awoken) return;
            mb.started = true;
            Message(mb, "Start");
        }

        static void Run(string name)
        {
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.awoken || !mb.isActiveAndEnabled) continue;
                EnsureStarted(mb);
                if (name != null && !mb.destroyed && mb.isActiveAndEnabled && Has(mb, name)) Message(mb, name);
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.OrderBy(i => i.due).ToArray())
            {
                if (inv.due > Time.timeValue + 1e-6 || !invokes.Contains(inv)) continue;
                if (inv.repeat > 0) inv.due += inv.repeat; else invokes.Remove(inv);
                if (!inv.target) continue;
                MethodInfo m = FindMethod(inv.target.GetType(), inv.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.target, m);
            }
        }

        static void RunDestroys()
        {
            foreach (var pair in delayedDestroys.ToArray())
                if (pair.Value <= Time.timeValue + 1e-6) { delayedDestroys.Remove(pair); QueueDestroy(pair.Key); }
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void Frame()
        {
            inFrame = true;
            try
            {
                Networking.UnityWebRequest.WaitForPending();
                Time.frameCount++;
                float dt = StandIn.FrameTime;
                Time.unscaledDeltaTime = dt;
                Time.unscaledValue += dt;
                Time.deltaValue = dt * Time.timeScale;
                Time.timeValue += Time.deltaValue;
                Input.BeginFrame();
                Run(null);
                while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue + 1e-6)
                {
                    Time.fixedTimeValue += Time.fixedDeltaTime;
                    Time.inFixedStep = true;
                    try { Run("FixedUpdate"); Coroutines.fixedSteps++; Coroutines.Resume(Coroutines.Phase.Fixed); }
                    finally { Time.inFixedStep = false; }
                }
                Run("Update");
                RunInvokes();
                Coroutines.Resume(Coroutines.Phase.Normal);
                LeanTween.update();
                Run("LateUpdate");
                // OnGUI runs once a frame here. Unity calls it at least twice per frame, for a
                // Layout and a Repaint event, and again for each input event.
                Run("OnGUI");
                Coroutines.Resume(Coroutines.Phase.EndOfFrame);
                RunDestroys();
                Scenes.ProcessLoads();
            }
            finally { inFrame = false; }
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Message(mb, message, arg);
        }
    }

    /// <summary>The host API of this stand-in (not Unity's): the example, tests and checks drive the engine with it.</summary>
    public static class StandIn
    {
        /// <summary>Unscaled seconds of one frame.</summary>
        public static float FrameTime = 0.02f;
        internal static readonly List<string> logs = new List<string>();
        internal static readonly List<string> urls = new List<string>();
        internal static readonly Dictionary<string, string> remote = new Dictionary<string, string>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();

        public static IReadOnlyList<string> Logs { get { return logs; } }
        public static IReadOnlyList<string> OpenedUrls { get { return urls; } }
        /// <summary>Overrides of RemoteSettings values (else the environment variable of that name).</summary>
        public static IDictionary<string, string> RemoteSettings { get { return remote; } }
        public static bool InternetReachable { get; set; } = true;
        /// <summary>Echo Debug logs on the console.</summary>
        public static bool Echo { get; set; } = true;
        /// <summary>The project's layer names by number, as a Unity project's settings keep them.</summary>
        public static readonly string[] Layers = new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" }.Concat(new string[26]).ToArray();

        /// <summary>Everything back to a fresh start; PlayerPrefs in a new temp folder.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Scenes.Reset();
            Time.Reset();
            Random.Reset();
            Input.Reset();
            LeanTween.reset();
            PlayerPrefs.Reset();
            logs.Clear(); urls.Clear(); remote.Clear(); resources.Clear();
            InternetReachable = true;
            FrameTime = 0.02f;
            Application.quitRequested = false;
            OneSignal.Reset();
        }

        public static void AddScene(string name, Action layout) { Scenes.Register(name, layout); }
        /// <summary>Registers what Resources.Load answers for a path.</summary>
        public static void AddResource(string path, Object asset) { resources[path] = asset; }

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Engine.Frame(); }
        public static void RunFor(float seconds)
        {
            double end = Time.unscaledValue + seconds - 1e-6;
            while (Time.unscaledValue < end) Engine.Frame();
        }
        /// <summary>Runs frames until the condition holds or maxSeconds of unscaled time pass; answers the condition.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = Time.unscaledValue + maxSeconds;
            while (!condition())
            {
                if (Time.unscaledValue >= end) return false;
                Engine.Frame();
            }
            return true;
        }

        /// <summary>A touch that Input reports on the next frame.</summary>
        public static void Touch(Vector2 position, TouchPhase phase) { Input.Queue(new Touch { position = position, phase = phase }); }
        /// <summary>A tap: Began, then Ended, on the next two frames.</summary>
        public static void Tap(Vector2 position) { Touch(position, TouchPhase.Began); Touch(position, TouchPhase.Ended); }
        /// <summary>A drag from one point to another over the next four frames: Began, Moved, Moved, Ended.</summary>
        public static void Swipe(Vector2 from, Vector2 to)
        {
            Touch(from, TouchPhase.Began);
            Touch(Vector2.Lerp(from, to, 0.5f), TouchPhase.Moved);
            Touch(to, TouchPhase.Moved);
            Touch(to, TouchPhase.Ended);
        }
        /// <summary>GetKeyDown answers true for this key on the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.QueueKey(key); }
        /// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause.</summary>
        public static void ApplicationPause(bool paused) { Engine.SendToAll("OnApplicationPause", paused); }
    }
}
