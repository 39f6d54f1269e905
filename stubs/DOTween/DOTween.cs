// Stand-in for DOTween (DG.Tweening core: DOTween, Tween, Tweener, Sequence): headless stand-in written for this project, not Demigiant's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, OutQuad, InExpo, OutBounce }

    /// <summary>
    /// Tween engine driven by the host: every live tween advances in ManualUpdate, in creation order.
    /// Tweens created during an update start on the next one. Finished and killed tweens are dropped.
    /// </summary>
    public static class DOTween
    {
        static readonly List<Tween> sTweens = new List<Tween>();

        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in sTweens.ToArray())
            {
                if (!t.active)
                {
                    continue;
                }
                if (t.TargetGone())
                {
                    t.active = false;
                    continue;
                }
                t.Advance(deltaTime);
            }
            sTweens.RemoveAll(t => !t.active);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Make(null, getter, setter, endValue, duration, (a, b, f, tw) => a + (b - a) * f);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Tweener.Make(null, getter, setter, endValue, duration, (a, b, f, tw) => a + (b - a) * f);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Tweener.Make(null, getter, setter, endValue, duration, (a, b, f, tw) =>
            {
                float alpha = a.a + (b.a - a.a) * f;
                if (tw.alphaOnly)
                {
                    Color c = getter();
                    return new Color(c.r, c.g, c.b, alpha);
                }
                return new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, alpha);
            });
        }

        public static DG.Tweening.Sequence Sequence()
        {
            return Add(new DG.Tweening.Sequence());
        }

        /// <summary>Kills the live top-level tweens whose target is targetOrId; complete first jumps them to their end (OnComplete fires).</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in sTweens.ToArray())
            {
                if (t.active && t.target != null && ReferenceEquals(t.target, targetOrId))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (var t in sTweens.ToArray())
            {
                if (t.active)
                {
                    t.Kill(complete);
                    n++;
                }
            }
            sTweens.Clear();
            return n;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            sTweens.Add(t);
            return t;
        }

        internal static void Nest(Tween t)
        {
            sTweens.Remove(t);
        }

        internal static float Evaluate(Ease ease, float f)
        {
            switch (ease)
            {
                case Ease.Linear: return f;
                case Ease.InExpo: return f <= 0 ? 0 : (float)Math.Pow(2, 10 * (f - 1));
                case Ease.OutBounce:
                    if (f < 1 / 2.75f) return 7.5625f * f * f;
                    if (f < 2 / 2.75f) { f -= 1.5f / 2.75f; return 7.5625f * f * f + 0.75f; }
                    if (f < 2.5f / 2.75f) { f -= 2.25f / 2.75f; return 7.5625f * f * f + 0.9375f; }
                    f -= 2.625f / 2.75f;
                    return 7.5625f * f * f + 0.984375f;
                default: return f * (2 - f); // Unset and OutQuad: DOTween's default ease
            }
        }

        internal static void Call(TweenCallback cb)
        {
            if (cb == null)
            {
                return;
            }
            try
            {
                cb();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// A timed animation of duration seconds.
    /// Start values are read when it starts (for nested tweens: when the Sequence reaches them).
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration, position;
        internal Ease ease = Ease.Unset;
        internal TweenCallback onComplete;
        internal bool active = true, started, done;

        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                Complete();
            }
            active = false;
        }

        /// <summary>Jumps to the end and fires OnComplete.</summary>
        public void Complete()
        {
            if (active && !done)
            {
                Advance(float.PositiveInfinity);
            }
        }

        internal virtual bool TargetGone()
        {
            var o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        internal void Advance(float dt)
        {
            if (!active || done)
            {
                return;
            }
            position += dt;
            double t = position;
            if (!started)
            {
                started = true;
                if (!Guard(Startup))
                {
                    return;
                }
            }
            if (duration <= 0 || t >= duration)
            {
                if (Guard(() => RenderLoop(duration, true)))
                {
                    done = true;
                    active = false;
                    DOTween.Call(onComplete);
                }
                return;
            }
            Guard(() => RenderLoop((float)t, false));
        }

        // A getter/setter that throws (its object is gone) kills the tween, as DOTween's safe mode does.
        bool Guard(Action a)
        {
            try
            {
                a();
                return true;
            }
            catch (Exception e)
            {
                active = false;
                Debug.LogWarning("DOTween: tween killed after an error in its target: " + e.Message);
                return false;
            }
        }

        internal abstract void Startup();
        internal abstract void RenderLoop(float time, bool final);
    }

    /// <summary>A tween of one value from its start (read at startup) to an end value.</summary>
    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;
        internal bool alphaOnly;

        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, Tweener, T> lerp)
        {
            T start = default(T);
            Tweener tw = null;
            tw = Custom(target, duration, () => start = getter(), f => setter(lerp(start, endValue, f, tw)));
            return tw;
        }

        /// <summary>A tween whose startup reads its start state and whose apply renders an eased fraction 0..1.</summary>
        internal static Tweener Custom(object target, float duration, Action startup, Action<float> apply)
        {
            return DOTween.Add(new Tweener { target = target, duration = duration, startup = startup, apply = apply });
        }

        internal override void Startup()
        {
            startup();
        }

        internal override void RenderLoop(float time, bool final)
        {
            float f = duration > 0 ? Mathf.Clamp01(time / duration) : 1;
            apply(DOTween.Evaluate(ease, f));
        }
    }

    /// <summary>
    /// A timeline of nested tweens. Each runs when the sequence time reaches its insert
    /// time; a nested tween fires its own OnComplete, the sequence fires its OnComplete after all of them.
    /// </summary>
    public sealed class Sequence : Tween
    {
        class Item
        {
            public float at;
            public Tween tween;
        }

        readonly List<Item> items = new List<Item>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Nest(t);
            items.Add(new Item { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }

        internal override bool TargetGone()
        {
            return items.Exists(i => !i.tween.done && i.tween.TargetGone());
        }

        internal override void Startup()
        {
        }

        internal override void RenderLoop(float time, bool final)
        {
            foreach (var i in items)
            {
                if (!active)
                {
                    return;
                }
                if (time < i.at && !final)
                {
                    continue;
                }
                if (!i.tween.done)
                {
                    float local = final ? float.PositiveInfinity : time - i.at;
                    i.tween.Advance(local - i.tween.position);
                    if (!i.tween.active && !i.tween.done)
                    {
                        active = false;
                    }
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Colour tweens: alphaOnly = true changes only the alpha, keeping the current rgb.</summary>
        public static Tweener SetOptions(this Tweener t, bool alphaOnly)
        {
            t.alphaOnly = alphaOnly;
            return t;
        }
    }
}
