/*
 * Stand-in for the LeanTween tweening plugin: value, move, moveLocal, moveLocalX, moveX, moveY and
 * rotateAroundLocal tweens that really run on scaled time, each frame of the player loop, with the
 * LTDescr setters the game chains (eases, delay, loops, repeat, setTo, callbacks), cancel and
 * isTweening. LTSpline only keeps its points (it is drawn in the editor only).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType { notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeOutQuart, easeInSine, easeOutSine, easeShake }

public class LTDescr
{
    internal enum Kind { Value, Move, MoveToTransform, MoveLocal, MoveLocalX, MoveAnchoredX, MoveAnchoredY, RotateAroundLocal }

    internal Kind kind;
    internal GameObject target;
    internal Transform followed;
    internal Vector3 from, to, axis;
    internal float time, passed, delay, lastAngle;
    internal int loopCount, direction = 1;
    internal bool started, pingPong, hasTarget;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action<float> onUpdate;
    internal Action onComplete, onStart;
    internal Quaternion startRotation;

    public int id { get; internal set; }
    /// <summary>
    /// Here simply equal to id; LeanTween packs a reuse counter into the upper bits, so an old id
    /// cannot match a recycled tween.
    /// </summary>
    public int uniqueId { get { return id; } }

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setEaseInSine() { return setEase(LeanTweenType.easeInSine); }
    public LTDescr setEaseOutQuad() { return setEase(LeanTweenType.easeOutQuad); }
    public LTDescr setDelay(float seconds) { delay = seconds; return this; }
    public LTDescr setRepeat(int repeat) { loopCount = repeat; return this; }
    public LTDescr setLoopClamp() { pingPong = false; if (loopCount == 0) loopCount = -1; return this; }
    public LTDescr setLoopPingPong() { return setLoopPingPong(-1); }
    public LTDescr setLoopPingPong(int loops) { pingPong = true; loopCount = loops == -1 ? -1 : loops * 2; return this; }
    public LTDescr setTo(Vector3 value) { to = value; return this; }
    public LTDescr setOnUpdate(Action<float> callback) { onUpdate = callback; return this; }
    public LTDescr setOnComplete(Action callback) { onComplete = callback; return this; }
    public LTDescr setOnStart(Action callback) { onStart = callback; return this; }

    internal void Begin()
    {
        started = true;
        Transform t = hasTarget ? target.transform : null;
        switch (kind)
        {
            case Kind.Move: case Kind.MoveToTransform: from = t.position; break;
            case Kind.MoveLocal: from = t.localPosition; break;
            case Kind.MoveLocalX: from = new Vector3(t.localPosition.x, 0, 0); break;
            case Kind.MoveAnchoredX: from = new Vector3(((RectTransform)t).anchoredPosition.x, 0, 0); break;
            case Kind.MoveAnchoredY: from = new Vector3(((RectTransform)t).anchoredPosition.y, 0, 0); break;
            case Kind.RotateAroundLocal: startRotation = t.localRotation; lastAngle = 0f; break;
        }
        onStart?.Invoke();
    }

    internal void Apply(float ratio)
    {
        float e = LeanTween.Ease(ease, ratio);
        Transform t = hasTarget ? target.transform : null;
        float x = from.x + (to.x - from.x) * e;
        switch (kind)
        {
            case Kind.Value: onUpdate?.Invoke(x); return;
            case Kind.Move: t.position = Vector3.LerpUnclamped(from, to, e); break;
            case Kind.MoveToTransform: t.position = Vector3.LerpUnclamped(from, followed.position, e); break;
            case Kind.MoveLocal: t.localPosition = Vector3.LerpUnclamped(from, to, e); break;
            case Kind.MoveLocalX: t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z); break;
            case Kind.MoveAnchoredX: { var r = (RectTransform)t; r.anchoredPosition = new Vector2(x, r.anchoredPosition.y); break; }
            case Kind.MoveAnchoredY: { var r = (RectTransform)t; r.anchoredPosition = new Vector2(r.anchoredPosition.x, x); break; }
            case Kind.RotateAroundLocal:
                x = to.magnitude * e;
                t.localRotation = startRotation * Quaternion.AngleAxis(x, axis);
                break;
        }
        onUpdate?.Invoke(kind == Kind.Move || kind == Kind.MoveLocal || kind == Kind.MoveToTransform ? e : x);
    }
}

public class LTSpline
{
    public Vector3[] pts;
    public LTSpline(params Vector3[] pts) { this.pts = pts; }
    /// <summary>Draws in the editor's scene view only: nothing to draw here.</summary>
    public void gizmoDraw(float t = -1f) { }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int lastId;

    static LTDescr Add(LTDescr d)
    {
        d.id = ++lastId;
        d.hasTarget = !ReferenceEquals(d.target, null);
        tweens.Add(d);
        return d;
    }

    public static LTDescr value(float from, float to, float time) { return Add(new LTDescr { kind = LTDescr.Kind.Value, from = new Vector3(from, 0, 0), to = new Vector3(to, 0, 0), time = time }); }
    public static LTDescr value(GameObject gameObject, float from, float to, float time) { var d = value(from, to, time); d.target = gameObject; d.hasTarget = true; return d; }
    public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return Add(new LTDescr { kind = LTDescr.Kind.Move, target = gameObject, to = to, time = time }); }
    public static LTDescr move(GameObject gameObject, Transform to, float time) { return Add(new LTDescr { kind = LTDescr.Kind.MoveToTransform, target = gameObject, followed = to, time = time }); }
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { return Add(new LTDescr { kind = LTDescr.Kind.MoveLocal, target = gameObject, to = to, time = time }); }
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return Add(new LTDescr { kind = LTDescr.Kind.MoveLocalX, target = gameObject, to = new Vector3(to, 0, 0), time = time }); }
    public static LTDescr moveX(RectTransform rectTrans, float to, float time) { return Add(new LTDescr { kind = LTDescr.Kind.MoveAnchoredX, target = rectTrans.gameObject, to = new Vector3(to, 0, 0), time = time }); }
    public static LTDescr moveY(RectTransform rectTrans, float to, float time) { return Add(new LTDescr { kind = LTDescr.Kind.MoveAnchoredY, target = rectTrans.gameObject, to = new Vector3(to, 0, 0), time = time }); }
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time) { return Add(new LTDescr { kind = LTDescr.Kind.RotateAroundLocal, target = gameObject, axis = axis, to = new Vector3(add, 0, 0), time = time }); }

    public static bool isTweening(int uniqueId) { return tweens.Any(t => t.id == uniqueId); }
    public static bool isTweening(GameObject gameObject) { return tweens.Any(t => t.hasTarget && t.target == gameObject); }
    public static void cancel(int uniqueId) { tweens.RemoveAll(t => t.id == uniqueId); }
    public static void cancel(GameObject gameObject) { tweens.RemoveAll(t => t.hasTarget && ReferenceEquals(t.target, gameObject)); }
    /// <summary>
    /// Matches by id alone and ignores gameObject; LeanTween also requires the tween to be on that
    /// object before cancelling it.
    /// </summary>
    public static void cancel(GameObject gameObject, int uniqueId) { tweens.RemoveAll(t => t.id == uniqueId); }
    public static void cancelAll() { tweens.Clear(); }
    public static void reset() { tweens.Clear(); lastId = 0; }

    /// <summary>Advances every tween by the frame's scaled time; the player loop calls it.</summary>
    public static void update()
    {
        float dt = Time.deltaTime;
        foreach (LTDescr d in tweens.ToArray())
        {
            if (!tweens.Contains(d)) continue;
            if (d.hasTarget && !d.target) { tweens.Remove(d); continue; }
            if (d.delay > 0f) { d.delay -= dt; if (d.delay > 0f) continue; dt = -d.delay; d.delay = 0f; }
            if (!d.started) d.Begin();
            d.passed += dt;
            float ratio = d.time <= 0f ? 1f : Mathf.Clamp01(d.passed / d.time);
            // A throwing ease or callback is logged and its tween dropped, so other tweens keep
            // running; LeanTween does not catch these exceptions, and they escape its update.
            try { d.Apply(d.direction > 0 ? ratio : 1f - ratio); }
            catch (Exception e) { Debug.LogException(e); tweens.Remove(d); continue; }
            dt = Time.deltaTime;
            if (ratio < 1f) continue;
            if (d.loopCount != 0)
            {
                if (d.loopCount > 0) d.loopCount--;
                d.passed = 0f;
                if (d.pingPong) d.direction = -d.direction;
                if (d.loopCount != 0) continue;
            }
            tweens.Remove(d);
            try { d.onComplete?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeOutQuad: return -t * (t - 2f);
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case LeanTweenType.easeOutQuart: { float u = 1f - t; return 1f - u * u * u * u; }
            case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
            case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
            case LeanTweenType.easeShake: return Mathf.Sin(t * Mathf.PI * 4f) * (1f - t);
            default: return t;
        }
    }
}
