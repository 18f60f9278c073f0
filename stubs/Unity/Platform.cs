/*
 * Stand-in for the Unity engine: Application, Debug, PlayerPrefs (saved as JSON under
 * persistentDataPath), Screen, Input fed by the host, JsonUtility over public fields,
 * RemoteSettings from the environment, Analytics events kept, QualitySettings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum RuntimePlatform { LinuxPlayer = 13, Android = 11, IPhonePlayer = 8 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always true in this stub, even though platform reports LinuxPlayer; Unity's property is
        /// false on desktop Linux players.
        /// </summary>
        public static bool isMobilePlatform { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static NetworkReachability internetReachability { get { return StandIn.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; } }
        /// <summary>The game's shipped data files, copied beside the build (Assets/).</summary>
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }
        public static string persistentDataPath { get { return PlayerPrefs.folder; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool quitRequested { get; internal set; }
        /// <summary>
        /// Only records the URL in StandIn.urls and prints it; Unity hands the URL to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url) { StandIn.urls.Add(url); Console.WriteLine("[OpenURL] " + url); }
        /// <summary>
        /// Only sets quitRequested and prints a line; Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() { quitRequested = true; Console.WriteLine("[Quit]"); }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        /// <summary>
        /// Both draw nothing in this stub; Unity shows the line or ray in the editor's scene view
        /// for the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
        static void Write(string kind, object message)
        {
            string line = kind + (message == null ? "Null" : message.ToString());
            StandIn.logs.Add(line);
            if (StandIn.Echo) Console.WriteLine(line);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        internal static string folder;

        static PlayerPrefs() { Reset(); }

        internal static void Reset()
        {
            // Each Reset picks a fresh temporary folder, so saved prefs and persistentDataPath
            // start empty; in Unity persistentDataPath stays the same across runs and saved prefs
            // carry over.
            folder = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            values = null;
        }

        static string FilePath { get { return Path.Combine(folder, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(FilePath)).RootElement.EnumerateObject())
                    {
                        JsonElement v = p.Value;
                        values[p.Name] = v.ValueKind == JsonValueKind.String ? v.GetString()
                            : v.TryGetInt32(out int i) && !v.GetRawText().Contains('.') ? (object)i : (object)v.GetSingle();
                    }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue ?? ""; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        /// <summary>
        /// Nothing reaches disk unless Save is called: Unity also writes prefs when the application
        /// quits, and Quit in this stub does not.
        /// </summary>
        public static void Save()
        {
            var json = new StringBuilder("{");
            foreach (KeyValuePair<string, object> p in Values)
            {
                if (json.Length > 1) json.Append(',');
                string v = p.Value is string s ? JsonSerializer.Serialize(s) : p.Value is float f ? f.ToString("0.0######", CultureInfo.InvariantCulture) : p.Value.ToString();
                json.Append(JsonSerializer.Serialize(p.Key)).Append(':').Append(v);
            }
            File.WriteAllText(FilePath, json.Append('}').ToString());
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here and start at these fixed values; in Unity they are
        /// read-only and come from the device's screen.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 320f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        static readonly Queue<Touch> queued = new Queue<Touch>();
        static readonly Queue<KeyCode> keys = new Queue<KeyCode>();
        static Touch[] current = new Touch[0];
        static KeyCode keyDown;
        static Vector2 lastPosition;

        internal static void Reset() { queued.Clear(); keys.Clear(); current = new Touch[0]; keyDown = KeyCode.None; }
        internal static void Queue(Touch t) { queued.Enqueue(t); }
        internal static void QueueKey(KeyCode k) { keys.Enqueue(k); }
        internal static void BeginFrame()
        {
            if (queued.Count > 0)
            {
                Touch t = queued.Dequeue();
                t.deltaPosition = t.phase == TouchPhase.Began ? Vector2.zero : t.position - lastPosition;
                // Every touch reports a tap count of 1 in this stub; Unity counts quick repeated
                // taps.
                t.tapCount = 1;
                lastPosition = t.position;
                current = new[] { t };
            }
            else current = new Touch[0];
            keyDown = keys.Count > 0 ? keys.Dequeue() : KeyCode.None;
        }

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
        /// <summary>
        /// True only in the frame a queued key is dequeued, the same as GetKeyDown; Unity's GetKey
        /// stays true for every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return keyDown == key; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Began; }
        public static bool GetMouseButton(int button) { return button == 0 && current.Length > 0 && current[0].phase != TouchPhase.Ended; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Ended; }
        public static Vector3 mousePosition { get { return current.Length > 0 ? (Vector3)current[0].position : (Vector3)lastPosition; } }
    }

    /// <summary>JSON over the public (and [SerializeField]) fields, case-sensitive; missing keys keep defaults.</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement, type);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) Fill(doc.RootElement, objectToOverwrite);
        }
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint })) Write(writer, obj, obj.GetType());
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        static IEnumerable<FieldInfo> Fields(Type t) { return Serialization.Fields(t).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)); }

        static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : (t == typeof(string) ? null : null);
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsEnum) return Enum.ToObject(t, e.ValueKind == JsonValueKind.Number ? e.GetInt64() : 0);
            if (t.IsPrimitive)
            {
                double d = e.ValueKind == JsonValueKind.Number ? e.GetDouble()
                    : e.ValueKind == JsonValueKind.String && double.TryParse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double s) ? s : 0;
                return Convert.ChangeType(t == typeof(float) || t == typeof(double) ? d : Math.Truncate(d), t, CultureInfo.InvariantCulture);
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var values = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => Read(x, item)).ToList() : new List<object>();
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(item, values.Count);
                    for (int i = 0; i < values.Count; i++) a.SetValue(values[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object v in values) list.Add(v);
                return list;
            }
            if (e.ValueKind != JsonValueKind.Object) return t.IsValueType ? Activator.CreateInstance(t) : null;
            object obj = Activator.CreateInstance(t, true);
            return Fill(e, obj);
        }

        static object Fill(JsonElement e, object obj)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(obj, Read(v, f.FieldType));
            return obj;
        }

        static void Write(Utf8JsonWriter w, object value, Type t)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)value ?? ""); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue((bool)value); return; }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(value)); return; }
            if (t == typeof(float)) { w.WriteNumberValue((float)value); return; }
            if (t == typeof(double)) { w.WriteNumberValue((double)value); return; }
            if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(value)); return; }
            if (value is IList list)
            {
                Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                foreach (object v in list) Write(w, v, item);
                w.WriteEndArray();
                return;
            }
            w.WriteStartObject();
            if (value != null)
                foreach (FieldInfo f in Fields(t))
                {
                    w.WritePropertyName(f.Name);
                    object v = f.GetValue(value);
                    if (v == null && f.FieldType != typeof(string) && !(f.FieldType.IsArray || f.FieldType.IsGenericType)) { w.WriteStartObject(); w.WriteEndObject(); }
                    else if (v == null && f.FieldType != typeof(string)) { w.WriteStartArray(); w.WriteEndArray(); }
                    else Write(w, v, f.FieldType);
                }
            w.WriteEndObject();
        }
    }

    public static class RemoteSettings
    {
        /// <summary>The host's override, else the environment variable of that name, else the default.</summary>
        public static string GetString(string key, string defaultValue = "")
        {
            if (StandIn.remote.TryGetValue(key, out string v)) return v;
            return Environment.GetEnvironmentVariable(key) ?? defaultValue;
        }
        public static int GetInt(string key, int defaultValue = 0) { return int.TryParse(GetString(key, null), out int i) ? i : defaultValue; }
        public static bool HasKey(string key) { return GetString(key, null) != null; }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform { }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0 }

    public static class Analytics
    {
        internal static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();
        public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }
        /// <summary>
        /// Events are only kept in the events list, nothing is sent, and the result is always Ok;
        /// Unity sends them to its analytics service and can return other AnalyticsResult values.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            return AnalyticsResult.Ok;
        }
        public static AnalyticsResult FlushEvents() { return AnalyticsResult.Ok; }
    }
}
