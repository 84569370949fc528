// Stand-in for Dented Pixel's LeanTween (not available here): tweens run each frame by a hidden
// "~LeanTween" object, on Time.deltaTime (or unscaledDeltaTime with setUseEstimatedTime).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    static readonly List<LTDescr> s_tweens = new List<LTDescr>();
    static LeanTweenRunner s_runner;

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, to, () => go.transform.position, v => go.transform.position = v);
    }

    // Cubic bezier path in groups of four points: start, end control, start control, end.
    public static LTDescr move(GameObject go, Vector3[] path, float time)
    {
        return Add(go, time, Vector3.right, null, v => go.transform.position = Bezier(path, v.x));
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, to, () => go.transform.localPosition, v => go.transform.localPosition = v);
    }

    public static LTDescr moveY(GameObject go, float to, float time)
    {
        return Add(go, time, new Vector3(to, 0f, 0f), () => new Vector3(go.transform.position.y, 0f, 0f), v =>
        {
            Vector3 p = go.transform.position;
            p.y = v.x;
            go.transform.position = p;
        });
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        return Add(go, time, new Vector3(to, 0f, 0f), () => new Vector3(go.transform.localPosition.y, 0f, 0f), v =>
        {
            Vector3 p = go.transform.localPosition;
            p.y = v.x;
            go.transform.localPosition = p;
        });
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, to, () => go.transform.localScale, v => go.transform.localScale = v);
    }

    public static LTDescr alpha(GameObject go, float to, float time)
    {
        return Add(go, time, new Vector3(to, 0f, 0f), () => new Vector3(GetAlpha(go), 0f, 0f), v => SetAlpha(go, v.x));
    }

    public static LTDescr value(GameObject go, Action<float> onValue, float from, float to, float time)
    {
        return Add(go, time, new Vector3(to, 0f, 0f), null, v => onValue(v.x)).setFrom(new Vector3(from, 0f, 0f));
    }

    public static LTDescr value(GameObject go, Action<Vector3> onValue, Vector3 from, Vector3 to, float time)
    {
        return Add(go, time, to, null, onValue).setFrom(from);
    }

    public static LTDescr delayedCall(float delay, Action onComplete)
    {
        return Add(null, delay, Vector3.zero, null, null).setOnComplete(onComplete);
    }

    // The optional parameter keeps `delayedCall(t, delegate { ... })` bound to the Action overload.
    public static LTDescr delayedCall(float delay, Action<object> onComplete, object param = null)
    {
        return Add(null, delay, Vector3.zero, null, null).setOnComplete(onComplete, param);
    }

    public static LTDescr delayedCall(GameObject go, float delay, Action onComplete)
    {
        return Add(go, delay, Vector3.zero, null, null).setOnComplete(onComplete);
    }

    public static void cancel(GameObject go)
    {
        for (int i = s_tweens.Count - 1; i >= 0; i--)
        {
            LTDescr t = s_tweens[i];
            if (t.hasTarget && (t.target == go || t.target == null))
            {
                t.done = true;
                s_tweens.RemoveAt(i);
            }
        }
    }

    static LTDescr Add(GameObject go, float time, Vector3 to, Func<Vector3> read, Action<Vector3> apply)
    {
        if (s_runner == null)
        {
            s_tweens.Clear(); // the runner only dies with an engine reset: drop what ran before it
            GameObject runner = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(runner);
            s_runner = runner.AddComponent<LeanTweenRunner>();
        }
        LTDescr t = new LTDescr { target = go, hasTarget = go != null, time = time, to = to, read = read, apply = apply };
        s_tweens.Add(t);
        return t;
    }

    internal static void Update()
    {
        foreach (LTDescr t in s_tweens.ToArray())
        {
            if (t.done)
            {
                continue;
            }
            if (t.hasTarget && t.target == null)
            {
                t.done = true;
                s_tweens.Remove(t);
                continue;
            }
            if (t.Step(t.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime))
            {
                t.done = true;
                s_tweens.Remove(t);
                if (t.onComplete != null)
                {
                    t.onComplete();
                }
                if (t.onCompleteObject != null)
                {
                    t.onCompleteObject(t.onCompleteParam);
                }
            }
        }
    }

    static Vector3 Bezier(Vector3[] p, float k)
    {
        int n = p.Length / 4;
        if (n == 0)
        {
            return p[p.Length - 1];
        }
        k = Math.Clamp(k, 0f, 1f) * n;
        int i = Math.Min((int)k, n - 1) * 4;
        float t = k - i / 4, u = 1f - t;
        return p[i] * (u * u * u) + p[i + 2] * (3f * u * u * t) + p[i + 1] * (3f * u * t * t) + p[i + 3] * (t * t * t);
    }

    static float GetAlpha(GameObject go)
    {
        SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null)
        {
            return sprite.color.a;
        }
        Renderer r = go.GetComponent<Renderer>();
        return r != null && r.material != null ? r.material.color.a : 1f;
    }

    static void SetAlpha(GameObject go, float a)
    {
        SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
        Renderer r = go.GetComponent<Renderer>();
        if (sprite != null)
        {
            Color c = sprite.color;
            c.a = a;
            sprite.color = c;
        }
        else if (r != null && r.material != null)
        {
            Color c = r.material.color;
            c.a = a;
            r.material.color = c;
        }
    }
}

internal class LeanTweenRunner : MonoBehaviour
{
    void Update()
    {
        LeanTween.Update();
    }
}
