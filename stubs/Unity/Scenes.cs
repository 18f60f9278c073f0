/*
 * Stand-in for the Unity engine: SceneManager over scenes the host registers by name (build index
 * in registration order, each laid out in code by the host), async loads honouring
 * allowSceneActivation, DontDestroyOnLoad, and Resources over what the host registers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// SceneManager calls hand a build index to Scenes.Request, which loads at once outside a frame
    /// or queues the load. ProcessLoads takes the first queued load once a later frame has begun
    /// and, for async loads, once activation is allowed. Load destroys every root not kept by
    /// DontDestroyOnLoad, runs the registered layout under a fresh handle, wakes the new scene and
    /// raises the unload and load events.
    /// </summary>
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return handle != 0; } }
        public bool IsValid() { return handle != 0; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return Engine.gameObjects.Where(g => g.transform.parent == null && g.sceneHandle == h).ToArray();
        }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        /// <summary>
        /// At most one scene counts here, since each load replaces the active scene; Unity counts
        /// every loaded scene, additive ones included.
        /// </summary>
        public static int sceneCount { get { return Scenes.active.isLoaded ? 1 : 0; } }
        public static int sceneCountInBuildSettings { get { return Scenes.registered.Count; } }

        public static Scene GetActiveScene() { return Scenes.active; }
        public static void LoadScene(string sceneName) { Scenes.Request(Scenes.Find(sceneName), null); }
        public static void LoadScene(int sceneBuildIndex) { Scenes.Request(sceneBuildIndex, null); }
        /// <summary>
        /// The mode is ignored, so an additive load still destroys the old scene's roots and
        /// sceneLoaded always reports Single, unlike Unity.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Scenes.Request(Scenes.Find(sceneName), new AsyncOperation()); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Scenes.Request(sceneBuildIndex, new AsyncOperation()); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(sceneName); }

        internal static void RaiseLoaded(Scene s)
        {
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try { handler(s, LoadSceneMode.Single); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
        internal static void RaiseUnloaded(Scene s) { sceneUnloaded?.Invoke(s); }
        internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; }
    }
}

namespace UnityEngine
{
    using UnityEngine.SceneManagement;

    internal static class Scenes
    {
        internal const int DontDestroyHandle = -1;
        internal static readonly List<KeyValuePair<string, Action>> registered = new List<KeyValuePair<string, Action>>();
        internal static Scene active;
        static int loadingHandle, lastHandle;
        static readonly List<KeyValuePair<int, AsyncOperation>> pending = new List<KeyValuePair<int, AsyncOperation>>();
        static int pendingSince;

        internal static int CreationScene { get { return loadingHandle != 0 ? loadingHandle : active.handle; } }

        internal static void Reset()
        {
            registered.Clear(); pending.Clear();
            active = default(Scene); loadingHandle = 0;
            SceneManager.ClearEvents();
        }

        internal static void Register(string name, Action layout)
        {
            registered.RemoveAll(p => p.Key == name);
            registered.Add(new KeyValuePair<string, Action>(name, layout));
        }

        internal static int Find(string name)
        {
            int index = registered.FindIndex(p => p.Key == name);
            if (index < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return index;
        }

        internal static Scene SceneOf(GameObject go)
        {
            if (go.sceneHandle == DontDestroyHandle) return new Scene { handle = DontDestroyHandle, name = "DontDestroyOnLoad", buildIndex = -1 };
            return go.sceneHandle == active.handle ? active : new Scene { handle = go.sceneHandle, name = "", buildIndex = -1 };
        }

        internal static void SetScene(GameObject go, int handle)
        {
            go.sceneHandle = handle;
            foreach (Transform child in go.transform.children) SetScene(child.gameObject, handle);
        }

        internal static void MoveToDontDestroy(GameObject root) { SetScene(root, DontDestroyHandle); }

        /// <summary>A load asked outside the player loop happens at once; inside it, at the end of a frame.</summary>
        internal static AsyncOperation Request(int index, AsyncOperation op)
        {
            if (index < 0 || index >= registered.Count) { if (index >= 0) Debug.LogError("Scene with build index " + index + " couldn't be loaded."); return op; }
            if (op == null && !Engine.inFrame) { Load(index); return null; }
            if (pending.Count == 0) pendingSince = Time.frameCount;
            pending.Add(new KeyValuePair<int, AsyncOperation>(index, op));
            return op;
        }

        internal static void ProcessLoads()
        {
            if (pending.Count == 0) return;
            KeyValuePair<int, AsyncOperation> next = pending[0];
            AsyncOperation op = next.Value;
            if (op != null)
            {
                op.progress = 0.9f;
                if (Time.frameCount <= pendingSince || !op.allowSceneActivation) return;
            }
            pending.RemoveAt(0);
            pendingSince = Time.frameCount;
            Load(next.Key);
            op?.Complete();
        }

        static void Load(int index)
        {
            Scene old = active;
            foreach (GameObject go in Engine.gameObjects.ToArray())
                if (!go.destroyed && go.transform.parent == null && go.sceneHandle != DontDestroyHandle) Engine.DestroyNow(go);
            if (old.isLoaded) SceneManager.RaiseUnloaded(old);
            int handle = ++lastHandle;
            active = new Scene { handle = handle, name = registered[index].Key, buildIndex = index };
            loadingHandle = handle;
            Engine.layingOut = true;
            try { registered[index].Value?.Invoke(); }
            finally { Engine.layingOut = false; loadingHandle = 0; }
            Time.levelLoadTime = Time.timeValue;
            Engine.WakeScene(handle);
            SceneManager.RaiseLoaded(active);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Sprite> placeholders = new Dictionary<string, Sprite>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// <summary>What the host registered under the path; a Sprite nobody registered is a blank placeholder.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (StandIn.resources.TryGetValue(path, out Object asset))
            {
                if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            }
            if (systemTypeInstance != typeof(Sprite)) return null;
            if (!placeholders.TryGetValue(path, out Sprite sprite))
                placeholders[path] = sprite = Sprite.Placeholder(path.Substring(path.LastIndexOf('/') + 1));
            return sprite;
        }
        /// <summary>
        /// Unity returns an AsyncOperation here, while this stub does nothing and returns nothing.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }
}
