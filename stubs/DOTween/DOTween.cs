// Small working replacement of DOTween (DG.Tweening), which no registry serves: tweens and sequences
// that interpolate on the engine stand-in's frame loop, with the shortcuts and settings the game calls.
// Written from the game's callers; not DOTween's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct QuaternionOptions { }
    public struct FloatOptions { }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TweenerCore(float duration, UnityEngine.Object target, Func<Tweener, Action<float>> prepare) : base(duration, target, prepare) { }
    }
}

namespace DG.Tweening
{
    using DG.Tweening.Plugins.Options;

    public delegate void TweenCallback();

    public enum Ease { Linear = 1, OutSine = 3, InOutSine = 4, OutQuad = 6, InOutQuad = 7, InCirc = 20, OutBounce = 30 }
    public enum LoopType { Restart = 0 }
    public enum RotateMode { Fast = 0, FastBeyond360 = 1, LocalAxisAdd = 3 }

    public abstract class Tween
    {
        internal float delay, elapsed, lastPosition = -1f;
        internal int loops = 1, completedLoops;
        internal bool playing = true, started, killed, completed, relative, unscaled, nested;
        internal Ease ease;
        internal TweenCallback onStart, onComplete, onUpdate, onKill;
        internal GameObject link;
        internal UnityEngine.Object target;

        internal abstract float Duration { get; }

        /// <summary>Shows the state at a position on its timeline (0 to Duration, before easing).</summary>
        internal abstract void Render(float position);

        internal void Advance(float dt)
        {
            if (killed || !playing) return;
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return;
                dt = -delay;
                delay = 0f;
            }
            Begin();
            elapsed += dt;
            float d = Duration;
            while (!killed && elapsed >= d)
            {
                Render(d);
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    Complete();
                    return;
                }
                elapsed = d > 0f ? elapsed - d : 0f;
                RestartLoop();
                if (d <= 0f) return;
            }
            if (killed) return;
            Render(elapsed);
            onUpdate?.Invoke();
        }

        /// <summary>Calls OnStart the first time the tween plays.</summary>
        internal void Begin()
        {
            if (started) return;
            started = true;
            onStart?.Invoke();
        }

        internal virtual void RestartLoop() { lastPosition = -1f; }

        internal void Complete()
        {
            if (completed) return;
            completed = true;
            onUpdate?.Invoke();
            onComplete?.Invoke();
            KillNow();
        }

        internal void KillNow()
        {
            if (killed) return;
            killed = true;
            TweenManager.active.Remove(this);
            onKill?.Invoke();
        }

        internal float Eased(float position)
        {
            float d = Duration;
            if (d <= 0f) return 1f;
            return EaseMath.Evaluate(ease, Mathf.Clamp01(position / d));
        }
    }

    public abstract class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Tweener, Action<float>> prepare;
        Action<float> apply;

        internal Tweener(float duration, UnityEngine.Object target, Func<Tweener, Action<float>> prepare)
        {
            this.duration = duration;
            this.target = target;
            this.prepare = prepare;
            ease = Ease.OutQuad;
            TweenManager.Add(this);
        }

        internal override float Duration { get { return duration; } }

        internal override void Render(float position)
        {
            if (apply == null) apply = prepare(this);
            apply(Eased(position));
            lastPosition = position;
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float duration, lastAppend;

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        internal override float Duration { get { return duration; } }

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.nested = true;
                TweenManager.active.Remove(tween);
                duration = Mathf.Max(duration, at + tween.Duration + tween.delay);
            }
            else duration = Mathf.Max(duration, at);
            items.Add(new Item { at = at, tween = tween, callback = callback });
        }

        internal void Append(Tween t) { lastAppend = duration; Add(duration, t, null); }
        internal void Join(Tween t) { Add(lastAppend, t, null); }
        internal void AppendInterval(float interval) { duration += interval; }

        internal void Prepend(Tween t)
        {
            float shift = t.Duration + t.delay;
            foreach (var i in items) i.at += shift;
            duration += shift;
            lastAppend += shift;
            items.Insert(0, new Item { at = 0f, tween = t });
            t.nested = true;
            TweenManager.active.Remove(t);
        }

        internal override void Render(float position)
        {
            float p = Eased(position) * duration;
            foreach (var item in items.OrderBy(i => i.at).ToArray())
            {
                if (killed) return;
                if (item.callback != null)
                {
                    if (item.at > lastPosition && item.at <= p) item.callback();
                    continue;
                }
                var t = item.tween;
                float local = p - item.at - t.delay;
                if (local < 0f) continue;
                t.Begin();
                t.Render(Mathf.Min(local, t.Duration));
                if (local >= t.Duration && !t.completed)
                {
                    t.completed = true;
                    t.onComplete?.Invoke();
                }
            }
            lastPosition = p;
        }

        internal override void RestartLoop()
        {
            base.RestartLoop();
            foreach (var i in items)
                if (i.tween != null) { i.tween.completed = false; i.tween.lastPosition = -1f; i.tween.RestartLoop(); }
        }
    }

    internal static class EaseMath
    {
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                case Ease.InCirc: return 1f - Mathf.Sqrt(1f - t * t);
                case Ease.OutBounce: return Bounce(t);
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }

    internal static class TweenManager
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                EngineHost.LateFrame += Update;
            }
            active.Add(t);
        }

        static void Update()
        {
            foreach (var t in active.ToArray())
            {
                if (t.killed || t.nested) continue;
                if ((!ReferenceEquals(t.link, null) && !t.link) || (!ReferenceEquals(t.target, null) && !t.target))
                {
                    t.KillNow();
                    continue;
                }
                t.Advance(t.unscaled ? UnityEngine.Time.unscaledDeltaTime : UnityEngine.Time.deltaTime);
            }
        }
    }

    public class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(duration, null, tw =>
            {
                float from = getter(), to = tw.relative ? from + endValue : endValue;
                return e => setter(from + (to - from) * e);
            });
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            var hit = TweenManager.active.Where(t => ReferenceEquals(t.target, targetOrId)).ToArray();
            foreach (var t in hit) t.Kill(complete);
            return hit.Length;
        }

    }

    public static class ShortcutExtensions
    {
        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3, Vector3> end)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(duration, target, tw =>
            {
                Vector3 from = get(), to = end(from, tw.relative ? from : Vector3.zero);
                return e => set(Vector3.LerpUnclamped(from, to, e));
            });
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, () => target.localPosition, v => target.localPosition = v, (f, b) => b + endValue);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, () => target.localPosition, v => target.localPosition = v, (f, b) => new Vector3(b.x + endValue, f.y, f.z));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, () => target.localPosition, v => target.localPosition = v, (f, b) => new Vector3(f.x, b.y + endValue, f.z));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, () => target.position, v => target.position = v, (f, b) => b + endValue);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, duration, () => target.localScale, v => target.localScale = v, (f, b) => b + endValue);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(duration, target, tw =>
            {
                Vector3 from = target.localEulerAngles;
                Vector3 to = tw.relative || mode == RotateMode.LocalAxisAdd ? from + endValue : endValue;
                return e => target.localEulerAngles = Vector3.LerpUnclamped(from, to, e);
            });
        }

        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(duration, target, tw =>
            {
                Vector3 done = Vector3.zero;
                return e =>
                {
                    Vector3 now = byValue * e;
                    target.localEulerAngles = target.localEulerAngles + (now - done);
                    done = now;
                };
            });
        }
    }

    internal static class ColorTween
    {
        internal static TweenerCore<Color, Color, ColorOptions> Make(UnityEngine.Object target, float duration, Func<Color> get, Action<Color> set, Func<Color, Color> end)
        {
            return new TweenerCore<Color, Color, ColorOptions>(duration, target, tw =>
            {
                Color from = get(), to = end(from);
                return e => set(new Color(from.r + (to.r - from.r) * e, from.g + (to.g - from.g) * e, from.b + (to.b - from.b) * e, from.a + (to.a - from.a) * e));
            });
        }

        internal static Color Alpha(Color c, float a) { c.a = a; return c; }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
        {
            return ColorTween.Make(target, duration, () => target.color, c => target.color = c, c => ColorTween.Alpha(c, endValue));
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Text target, float endValue, float duration)
        {
            return ColorTween.Make(target, duration, () => target.color, c => target.color = c, c => ColorTween.Alpha(c, endValue));
        }
    }

    public static class DOTweenModuleSprite
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return ColorTween.Make(target, duration, () => target.color, c => target.color = c, c => ColorTween.Alpha(c, endValue));
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ColorTween.Make(target, duration, () => target.color, c => target.color = c, c => endValue);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { s.Append(t); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s.Join(t); return s; }
        public static Sequence Prepend(this Sequence s, Tween t) { s.Prepend(t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t, null); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.AppendInterval(interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.Duration, null, callback); return s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.Add(atPosition, null, callback); return s; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween { t.link = gameObject; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) { return !t.killed; }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.killed) return;
            if (complete)
            {
                t.Begin();
                t.Render(t.Duration);
                t.Complete();
            }
            else t.KillNow();
        }

        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t.killed) return;
            t.elapsed = 0f;
            t.completedLoops = 0;
            t.RestartLoop();
            t.Render(0f);
            t.playing = true;
        }

        /// <summary>For a coroutine: waits while the tween runs.</summary>
        public static IEnumerator WaitForCompletion(this Tween t)
        {
            while (!t.killed && !t.completed) yield return null;
        }
    }
}
