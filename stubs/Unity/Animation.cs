/*
 * Stand-in for the Unity engine: Animator as a parameter store (no state machine: Play sets the
 * state that GetCurrentAnimatorStateInfo reports), legacy Animation recording its clips,
 * AnimationCurve, PlayableDirector playing from 0 to its duration, and audio sources that keep
 * what they played, with an AudioMixer that stores its values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }
    public class AnimationClip : Object { public float length = 1f; }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        /// <summary>
        /// Unlike Unity, where the full path hash includes the layer name, both hashes here are of
        /// the bare state name.
        /// </summary>
        public int fullPathHash { get { return Animator.StringToHash(state ?? ""); } }
        public int shortNameHash { get { return fullPathHash; } }
        public bool IsName(string name) { return state != null && (state == name || "Base Layer." + state == name); }
    }

    public struct AnimatorTransitionInfo
    {
        /// <summary>No state machine runs here, so no transition is ever under way.</summary>
        public bool IsName(string name) { return false; }
        public float normalizedTime { get { return 0f; } }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public bool applyRootMotion;
        /// <summary>No clip moves anything here: root motion is always zero.</summary>
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Dictionary<int, object> parameters = new Dictionary<int, object>();
        public string state;
        public float stateLength = 1f;
        [NonSerialized] readonly Dictionary<Type, StateMachineBehaviour> behaviours = new Dictionary<Type, StateMachineBehaviour>();

        /// <summary>A stable hash of the name (FNV-1a), the same in every run.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        T Get<T>(int id) { return parameters.TryGetValue(id, out object v) && v is T t ? t : default(T); }
        /// <summary>
        /// The trigger stays true until ResetTrigger or Rebind; in Unity, a transition that
        /// consumes it resets it.
        /// </summary>
        public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
        public void SetTrigger(int id) { parameters[id] = true; }
        public void ResetTrigger(string name) { parameters[StringToHash(name)] = false; }
        public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { parameters[id] = value; }
        /// <summary>Moves the parameter towards the value, a dampTime-th of the way per second.</summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float current = Get<float>(id);
            parameters[id] = dampTime <= 0f ? value : current + (value - current) * Mathf.Clamp01(deltaTime / dampTime);
        }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { parameters[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        /// <summary>
        /// Layer and normalizedTime are ignored and the state changes at once; Unity starts the
        /// state from that time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
        public void Rebind() { parameters.Clear(); state = null; }
        /// <summary>
        /// The layer is ignored, normalizedTime is always 0 and the length comes from stateLength,
        /// not from a clip as in Unity.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state, length = stateLength }; }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            // Unity gives null when the controller has no such behaviour; here one is created on
            // first request and kept.
            if (!behaviours.TryGetValue(typeof(T), out StateMachineBehaviour b)) behaviours[typeof(T)] = b = (T)Activator.CreateInstance(typeof(T), true);
            return (T)b;
        }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public List<string> played = new List<string>();
        public bool isPlaying { get; private set; }
        public bool Play() { return Play(clip != null ? clip.name : ""); }
        /// <summary>
        /// Always true and recorded, even for an unknown name, where Unity returns false.
        /// </summary>
        public bool Play(string animation) { played.Add(animation); isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
        public void Stop(string name) { isPlaying = false; }
        public bool IsPlaying(string name) { return isPlaying && played.LastOrDefault() == name; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public int length { get { return keys.Length; } }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
        /// <summary>Cubic Hermite between the keys, clamped to the first and last key.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 0;
            while (keys[i + 1].time < time) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * a.outTangent * dt + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * b.inTangent * dt;
        }
    }

    public class AudioClip : Object { public float length = 1f; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        /// <summary>Every clip this source played, in order (Play and PlayOneShot).</summary>
        public List<AudioClip> played = new List<AudioClip>();
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop or Pause; in Unity it turns false when a non-looping
        /// clip ends.
        /// </summary>
        public void Play() { if (clip != null) { played.Add(clip); isPlaying = true; } }
        public void PlayOneShot(AudioClip c) { if (c != null) played.Add(c); }
        /// <summary>
        /// volumeScale is ignored; Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
    public class AudioMixer : Object
    {
        public Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Always true; Unity returns false for a parameter the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }

    /// <summary>A timeline with no tracks: it plays from 0 to its duration on scaled time, then pauses.</summary>
    public class PlayableDirector : MonoBehaviour
    {
        public double duration = 1.0;
        public double time;
        public bool playOnAwake;
        public PlayState state { get; private set; } = PlayState.Paused;
        void Awake() { if (playOnAwake) Play(); }
        public void Play() { time = 0; state = PlayState.Playing; }
        public void Pause() { state = PlayState.Paused; }
        public void Stop() { time = 0; state = PlayState.Paused; }
        void Update()
        {
            if (state != PlayState.Playing) return;
            time += Time.deltaTime;
            if (time >= duration) { time = duration; state = PlayState.Paused; }
        }
    }
}
