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

    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InExpo, OutExpo, OutBounce }
    public enum LoopType { Restart, Yoyo }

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
                case Ease.InQuad: return f * f;
                case Ease.InOutQuad: return f < 0.5f ? 2 * f * f : 1 - 2 * (1 - f) * (1 - f);
                case Ease.InExpo: return f <= 0 ? 0 : (float)Math.Pow(2, 10 * (f - 1));
                case Ease.OutExpo: return f >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * f);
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
    /// A timed animation. Time runs as: delay, then loops × duration; loops = -1 repeats forever.
    /// Start values are read when the delay has passed (for nested tweens: when the Sequence reaches them).
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.Unset;
        internal TweenCallback onComplete, onUpdate;
        internal bool active = true, started, done;

        public bool IsActive()
        {
            return active;
        }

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

        /// <summary>Jumps to the end (last loop) and fires OnComplete.</summary>
        public void Complete()
        {
            if (active && !done)
            {
                Advance(float.PositiveInfinity);
            }
        }

        internal float FullDuration()
        {
            return delay + duration * Math.Max(loops, 1);
        }

        internal virtual bool TargetGone()
        {
            var o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        internal virtual void Reset()
        {
            position = 0;
            done = false;
            active = true;
        }

        internal void Advance(float dt)
        {
            if (!active || done)
            {
                return;
            }
            position += dt;
            double t = (double)position - delay;
            if (t < 0)
            {
                return;
            }
            if (!started)
            {
                started = true;
                if (!Guard(Startup))
                {
                    return;
                }
            }
            bool infinite = loops < 0 && !float.IsPositiveInfinity(dt);
            int count = Math.Max(loops, 1);
            if (duration <= 0 || !infinite && t >= (double)duration * count)
            {
                if (Guard(() => RenderLoop(count - 1, duration, true)))
                {
                    done = true;
                    active = false;
                    DOTween.Call(onUpdate);
                    DOTween.Call(onComplete);
                }
                return;
            }
            int loop = (int)(t / duration);
            if (Guard(() => RenderLoop(loop, (float)(t - (double)loop * duration), false)))
            {
                DOTween.Call(onUpdate);
            }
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
        internal abstract void RenderLoop(int loop, float time, bool final);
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

        internal override void RenderLoop(int loop, float time, bool final)
        {
            float f = duration > 0 ? Mathf.Clamp01(time / duration) : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                f = 1 - f;
            }
            apply(DOTween.Evaluate(ease, f));
        }
    }

    /// <summary>
    /// A timeline of nested tweens and callbacks. Each runs when the sequence time reaches its insert
    /// time; a nested tween fires its own OnComplete, the sequence fires its OnComplete after all of them.
    /// </summary>
    public sealed class Sequence : Tween
    {
        class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();
        float lastAppendAt;
        int currentLoop;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            lastAppendAt = duration;
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastAppendAt, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Nest(t);
            items.Add(new Item { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.FullDuration());
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        internal override bool TargetGone()
        {
            return items.Exists(i => i.tween != null && !i.tween.done && i.tween.TargetGone());
        }

        internal override void Startup()
        {
        }

        internal override void Reset()
        {
            base.Reset();
            currentLoop = 0;
            foreach (var i in items)
            {
                i.fired = false;
                i.tween?.Reset();
            }
        }

        internal override void RenderLoop(int loop, float time, bool final)
        {
            if (loop != currentLoop)
            {
                Drive(duration, true);
                foreach (var i in items)
                {
                    i.fired = false;
                    i.tween?.Reset();
                }
                currentLoop = loop;
            }
            Drive(time, final);
        }

        void Drive(float time, bool final)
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
                if (i.callback != null)
                {
                    if (!i.fired)
                    {
                        i.fired = true;
                        DOTween.Call(i.callback);
                    }
                }
                else if (!i.tween.done)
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

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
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
