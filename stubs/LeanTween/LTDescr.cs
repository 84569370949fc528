// Stand-in for LeanTween's LTDescr (Dented Pixel LeanTween, not available here): one running tween.
using System;
using UnityEngine;

public class LTDescr
{
    public Action onComplete;

    internal GameObject target;
    internal bool hasTarget, started, fromSet, done, useEstimatedTime, pingPong;
    internal float delay, time, passed;
    internal int loopCount; // legs to run: 0 or 1 = once, n = n legs, < 0 = forever
    internal Vector3 from, to;
    internal Func<Vector3> read;
    internal Action<Vector3> apply;
    internal LeanTweenType ease;
    internal AnimationCurve curve;
    internal Action<Vector3> onUpdate;
    internal Action<object> onCompleteObject;
    internal object onCompleteParam;

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEase(LeanTweenType ease) { this.ease = ease; curve = null; return this; }
    public LTDescr setEase(AnimationCurve curve) { this.curve = curve; return this; }
    public LTDescr setFrom(Vector3 from) { this.from = from; fromSet = true; return this; }
    public LTDescr setLoopCount(int count) { loopCount = count; return this; }
    public LTDescr setRepeat(int count) { loopCount = count; return this; }
    public LTDescr setUseEstimatedTime(bool use) { useEstimatedTime = use; return this; }
    public LTDescr setOnUpdate(Action<Vector3> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    // The optional parameter keeps `setOnComplete(delegate { ... })` bound to the Action overload.
    public LTDescr setOnComplete(Action<object> onComplete, object param = null)
    {
        onCompleteObject = onComplete;
        onCompleteParam = param;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        if (loopCount == 0)
        {
            loopCount = -1;
        }
        return this;
    }

    // Advances by dt seconds; true when the tween has finished.
    internal bool Step(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return false;
            }
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            if (!fromSet && read != null)
            {
                from = read();
            }
        }
        passed += dt;
        float r = time > 0f ? Math.Min(passed / time, 1f) : 1f;
        Vector3 v = from + (to - from) * Ease(r);
        if (apply != null)
        {
            apply(v);
        }
        if (onUpdate != null)
        {
            onUpdate(v);
        }
        if (r < 1f)
        {
            return false;
        }
        if (loopCount > 1 || loopCount < 0)
        {
            if (loopCount > 0)
            {
                loopCount--;
            }
            passed = time > 0f ? passed - time : 0f;
            if (pingPong)
            {
                Vector3 f = from;
                from = to;
                to = f;
            }
            return false;
        }
        return true;
    }

    float Ease(float r)
    {
        if (curve != null)
        {
            return curve.Evaluate(r);
        }
        if (r >= 1f || ease == LeanTweenType.linear)
        {
            return r;
        }
        int family = ((int)ease - 1) / 3;
        switch (((int)ease - 1) % 3)
        {
            case 0: return EaseIn(family, r);
            case 1: return 1f - EaseIn(family, 1f - r);
            default: return r < 0.5f ? EaseIn(family, 2f * r) / 2f : 1f - EaseIn(family, 2f - 2f * r) / 2f;
        }
    }

    static float EaseIn(int family, float t)
    {
        switch (family)
        {
            case 0: return t * t;
            case 1: return t * t * t;
            case 2: return t * t * t * t;
            case 3: return t * t * t * t * t;
            case 4: return 1f - MathF.Cos(t * MathF.PI / 2f);
            case 5: return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
            case 6: return 1f - MathF.Sqrt(1f - t * t);
            case 7: return t * t * (2.70158f * t - 1.70158f);
            case 8: return t <= 0f ? 0f : -MathF.Pow(2f, 10f * (t - 1f)) * MathF.Sin((t - 1.075f) * 2f * MathF.PI / 0.3f);
            default: return 1f - BounceOut(1f - t);
        }
    }

    static float BounceOut(float t)
    {
        if (t < 1f / 2.75f)
        {
            return 7.5625f * t * t;
        }
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return 7.5625f * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return 7.5625f * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
