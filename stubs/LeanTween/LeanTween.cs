// Stand-in for LeanTween, the third-party tweening library (not served by NuGet): a small working replacement driven by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    // Called by the engine's frame loop once per frame, after scripts and coroutines ran.
    internal static void Update()
    {
        if (tweens.Count == 0) return;
        float dt = Time.deltaTime;
        LTDescr[] copy = tweens.ToArray();
        for (int i = 0; i < copy.Length; i++)
        {
            if (!copy[i].removed) copy[i].Step(dt);
        }
    }

    internal static void Remove(LTDescr tween)
    {
        tween.removed = true;
        tweens.Remove(tween);
    }

    private static LTDescr Add(GameObject go, float time, Action begin, Func<float, float> apply)
    {
        LTDescr tween = new LTDescr(go, time, begin, apply);
        tweens.Add(tween);
        return tween;
    }

    private static float Lerp(float from, float to, float t)
    {
        return from + (to - from) * t;
    }

    // Target angle equivalent to 'to' that lies within 180 degrees of 'from' (avoids spinning the long way round).
    private static float ClosestAngle(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        else if (d < -180f) d += 360f;
        return from + d;
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = null;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => { tr = gameObject.transform; from = tr.position; },
            e => { tr.position = Vector3.LerpUnclamped(from, to, e); return e; });
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform tr = null;
        float from = 0f;
        return Add(gameObject, time, () => { tr = gameObject.transform; from = tr.position.x; },
            e => { float v = Lerp(from, to, e); Vector3 p = tr.position; tr.position = new Vector3(v, p.y, p.z); return v; });
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Transform tr = null;
        float from = 0f;
        return Add(gameObject, time, () => { tr = gameObject.transform; from = tr.position.y; },
            e => { float v = Lerp(from, to, e); Vector3 p = tr.position; tr.position = new Vector3(p.x, v, p.z); return v; });
    }

    public static LTDescr moveZ(GameObject gameObject, float to, float time)
    {
        Transform tr = null;
        float from = 0f;
        return Add(gameObject, time, () => { tr = gameObject.transform; from = tr.position.z; },
            e => { float v = Lerp(from, to, e); Vector3 p = tr.position; tr.position = new Vector3(p.x, p.y, v); return v; });
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = null;
        Vector3 from = Vector3.zero, target = to;
        return Add(gameObject, time, () =>
            {
                tr = gameObject.transform;
                from = tr.eulerAngles;
                target = new Vector3(ClosestAngle(from.x, to.x), ClosestAngle(from.y, to.y), ClosestAngle(from.z, to.z));
            },
            e => { tr.eulerAngles = Vector3.LerpUnclamped(from, target, e); return e; });
    }

    public static LTDescr rotateX(GameObject gameObject, float to, float time)
    {
        Transform tr = null;
        float from = 0f, target = to;
        return Add(gameObject, time, () => { tr = gameObject.transform; from = tr.localEulerAngles.x; target = ClosestAngle(from, to); },
            e =>
            {
                float v = Lerp(from, target, e);
                Vector3 le = tr.localEulerAngles;
                tr.localEulerAngles = new Vector3(v, le.y, le.z);
                return v;
            });
    }

    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float degrees, float time)
    {
        Transform tr = null;
        Quaternion from = Quaternion.identity;
        return Add(gameObject, time, () => { tr = gameObject.transform; from = tr.localRotation; },
            e => { float deg = degrees * e; tr.localRotation = Quaternion.AngleAxis(deg, axis) * from; return deg; });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = null;
        Vector3 from = Vector3.one;
        return Add(gameObject, time, () => { tr = gameObject.transform; from = tr.localScale; },
            e => { tr.localScale = Vector3.LerpUnclamped(from, to, e); return e; });
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
    {
        Vector3 from = Vector3.one;
        return Add(rectTransform == null ? null : rectTransform.gameObject, time, () => { from = rectTransform.localScale; },
            e => { rectTransform.localScale = Vector3.LerpUnclamped(from, to, e); return e; });
    }

    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        Image image = null;
        float from = 0f;
        return Add(rectTransform == null ? null : rectTransform.gameObject, time, () =>
            {
                image = rectTransform.gameObject.GetComponent<Image>();
                if (image != null) from = image.color.a;
            },
            e =>
            {
                float v = Lerp(from, to, e);
                if (image != null)
                {
                    Color c = image.color;
                    image.color = new Color(c.r, c.g, c.b, v);
                }
                return v;
            });
    }

    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        Renderer renderer = null;
        Color from = to;
        return Add(gameObject, time, () =>
            {
                renderer = gameObject.GetComponent<Renderer>();
                if (renderer != null) from = renderer.material.color;
            },
            e =>
            {
                if (renderer != null) renderer.material.color = Color.LerpUnclamped(from, to, e);
                return e;
            });
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(gameObject, time, null, e => Lerp(from, to, e));
    }

    public static void cancel(GameObject gameObject)
    {
        if ((object)gameObject == null) return;
        for (int i = tweens.Count - 1; i >= 0; i--)
        {
            LTDescr t = tweens[i];
            if (ReferenceEquals(t.go, gameObject))
            {
                t.removed = true;
                tweens.RemoveAt(i);
            }
        }
    }
}

public static class LeanTweenExtensions
{
    public static LTDescr LeanScale(this Transform transform, Vector3 to, float time)
    {
        return LeanTween.scale(transform == null ? null : transform.gameObject, to, time);
    }
}

public class LTDescr
{
    private enum Loop { None, PingPong, Clamp }
    private const float Epsilon = 1e-5f; // absorbs float drift of summed deltaTimes, so e.g. 10 frames of 0.1s finish a 1s tween

    internal readonly GameObject go;
    internal bool removed;
    private readonly float time;
    private readonly Action begin;
    private readonly Func<float, float> apply; // takes the eased ratio, applies it, returns the float for onUpdate
    private float delay, elapsed;
    private bool started, reversed;
    private Loop loop = Loop.None;
    private int legsLeft = -1; // ping-pong legs (half trips) still to run; -1 = for ever
    private Func<float, float> ease = t => t;
    private Action onStart, onComplete;
    private Action<float> onUpdate;

    internal LTDescr(GameObject go, float time, Action begin, Func<float, float> apply)
    {
        this.go = go;
        this.time = time;
        this.begin = begin;
        this.apply = apply;
    }

    internal void Step(float dt)
    {
        if (go == null) { LeanTween.Remove(this); return; }
        if (!started)
        {
            delay -= dt;
            if (delay > Epsilon) return;
            dt = Math.Max(0f, -delay);
            delay = 0f;
            started = true;
            if (begin != null) begin();
            if (onStart != null) onStart();
            if (removed) return;
            if (go == null) { LeanTween.Remove(this); return; }
        }
        if (time <= 0f) { Finish(1f); return; }
        elapsed += dt;
        if (elapsed < time - Epsilon) { Apply(elapsed / time); return; }
        if (loop == Loop.None) { Finish(1f); return; }
        Apply(1f); // end of this leg
        if (removed) return;
        if (loop == Loop.PingPong)
        {
            reversed = !reversed;
            if (legsLeft > 0 && --legsLeft == 0)
            {
                LeanTween.Remove(this);
                if (onComplete != null) onComplete();
                return;
            }
        }
        elapsed = Math.Max(0f, elapsed - time);
        if (elapsed >= time) elapsed = 0f;
    }

    private void Apply(float progress)
    {
        float r = reversed ? 1f - progress : progress;
        float v = apply(ease(r));
        if (onUpdate != null) onUpdate(v);
    }

    private void Finish(float progress)
    {
        LeanTween.Remove(this);
        Apply(progress);
        if (onComplete != null) onComplete();
    }

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setLoopPingPong() { loop = Loop.PingPong; legsLeft = -1; return this; }
    public LTDescr setLoopPingPong(int count) { loop = Loop.PingPong; legsLeft = count > 0 ? count * 2 : -1; return this; }
    public LTDescr setLoopClamp() { loop = Loop.Clamp; return this; }

    private const float BackC1 = 1.70158f, BackC3 = BackC1 + 1f;

    public LTDescr setEaseInOutSine() { ease = t => -(MathF.Cos(MathF.PI * t) - 1f) / 2f; return this; }
    public LTDescr setEaseInCubic() { ease = t => t * t * t; return this; }
    public LTDescr setEaseOutCubic() { ease = t => { float u = 1f - t; return 1f - u * u * u; }; return this; }
    public LTDescr setEaseInBack() { ease = t => BackC3 * t * t * t - BackC1 * t * t; return this; }
    public LTDescr setEaseOutBack() { ease = t => { float u = t - 1f; return 1f + BackC3 * u * u * u + BackC1 * u * u; }; return this; }
    public LTDescr setEaseShake() { ease = t => MathF.Sin(t * MathF.PI * 4f) * (1f - t); return this; }
}
