// Replacement for LeanTween: tweens that move, scale and fade over the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    public int id;
    public float delay;
    internal float time, passed;
    internal Vector3? from;
    internal Vector3 to;
    internal Func<Vector3> get;
    internal Action<Vector3> set;
    internal Component target;

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }
}

public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int lastId;

    static LTDescr Add(Component target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float time)
    {
        LTDescr tween = new LTDescr { id = ++lastId, target = target, get = get, set = set, to = to, time = time };
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr scale(RectTransform r, Vector3 to, float time) => Add(r, () => r.localScale, v => r.localScale = v, to, time);

    // A RectTransform moves by its anchored position.
    public static LTDescr move(RectTransform r, Vector3 to, float time) => Add(r, () => r.anchoredPosition, v => r.anchoredPosition = v, to, time);

    public static LTDescr alphaCanvas(CanvasGroup c, float to, float time) => Add(c, () => new Vector3(c.alpha, 0, 0), v => c.alpha = v.x, new Vector3(to, 0, 0), time);

    public static LTDescr LeanScale(this RectTransform r, Vector3 to, float time) => scale(r, to, time);

    public static bool isTweening(int id) => tweens.Exists(t => t.id == id);

    // The start value is read when the delay is over; the tween ends on its target value.
    internal static void Update()
    {
        foreach (LTDescr t in tweens.ToArray())
        {
            t.passed += Time.deltaTime;
            if (!t.target)
                tweens.Remove(t);
            else if (t.passed >= t.delay)
            {
                t.from ??= t.get();
                float k = Math.Min(1, (t.passed - t.delay) / t.time);
                t.set(Vector3.Lerp(t.from.Value, t.to, k));
                if (k >= 1)
                    tweens.Remove(t);
            }
        }
    }
}
