// Stand-in for the LeanTween tween library: tweens advanced once a frame by the engine stand-in, with ids, cancel,
// loops, ease, on-update and on-complete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType { notUsed, linear, easeShake }

public class LTDescr
{
    internal GameObject target;
    internal float from, to, duration, elapsed;
    internal Action<float> apply;
    internal Action<float> onUpdate;
    internal Action onComplete;
    internal int loops = 1;
    internal bool pingPong;
    internal LeanTweenType ease = LeanTweenType.linear;
    public int uniqueId { get; internal set; }

    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setLoopPingPong() { pingPong = true; loops = -1; return this; }
    public LTDescr setLoopCount(int count) { loops = count; return this; }
    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    /// <summary>
    /// The argument is ignored, and every tween in this stub advances by the scaled Time.deltaTime.
    /// In LeanTween, passing true makes the tween run on unscaled time.
    /// </summary>
    public LTDescr setIgnoreTimeScale(bool ignore) { return this; }

    internal float Value(float t)
    {
        if (ease == LeanTweenType.easeShake) return from + (to - from) * (float)(Math.Sin(t * Math.PI * 6) * (1 - t));
        return from + (to - from) * t;
    }

    /// <summary>Advances one frame; false once finished.</summary>
    internal bool Step(float dt)
    {
        elapsed += dt;
        float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
        float v = Value(t);
        apply?.Invoke(v);
        onUpdate?.Invoke(v);
        if (t < 1) return true;
        if (loops > 1 || loops < 0)
        {
            if (loops > 0) loops--;
            elapsed = 0;
            if (pingPong) (from, to) = (to, from);
            return true;
        }
        onComplete?.Invoke();
        return false;
    }
}

public class LeanTween
{
    static List<LTDescr> tweens = new List<LTDescr>();
    static int nextId = 1;

    static LeanTween() { Runtime.frameEnd += Update; }

    static void Update()
    {
        foreach (LTDescr d in tweens.ToList())
        {
            if (!tweens.Contains(d)) continue;
            if ((object)d.target != null && d.target == null) { tweens.Remove(d); continue; }
            if (!d.Step(Time.deltaTime)) tweens.Remove(d);
        }
    }

    static LTDescr Add(GameObject target, float from, float to, float time, Action<float> apply)
    {
        LTDescr d = new LTDescr { target = target, from = from, to = to, duration = time, apply = apply, uniqueId = nextId++ };
        tweens.Add(d);
        return d;
    }

    public static LTDescr value(float from, float to, float time) { return Add(null, from, to, time, null); }
    public static LTDescr value(GameObject gameObject, float from, float to, float time) { return Add(gameObject, from, to, time, null); }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 start = gameObject.transform.position;
        return Add(gameObject, 0, 1, time, t => gameObject.transform.position = start + (to - start) * t);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 start = gameObject.transform.localPosition;
        return Add(gameObject, 0, 1, time, t => gameObject.transform.localPosition = start + (to - start) * t);
    }

    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        Quaternion start = gameObject.transform.rotation;
        return Add(gameObject, 0, add, time, a => gameObject.transform.rotation = Quaternion.AngleAxis(a, axis) * start);
    }

    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        Quaternion start = gameObject.transform.localRotation;
        return Add(gameObject, 0, add, time, a => gameObject.transform.localRotation = start * Quaternion.AngleAxis(a, axis));
    }

    public static void cancel(int uniqueId) { tweens.RemoveAll(d => d.uniqueId == uniqueId); }
}
