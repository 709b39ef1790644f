// Stand-in for DOTween (DG.Tweening), not the library itself: tweens run on EngineHost's frames,
// every ease as linear.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutSine, OutBack, OutCirc, OutElastic }
    public enum RotateMode { Fast }

    public struct Color2
    {
        public Color ca, cb;
        public Color2(Color ca, Color cb) { this.ca = ca; this.cb = cb; }
    }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, elapsed;
        internal bool unscaled, started, active = true;
        internal TweenCallback onComplete;
        internal Action startUp;       // reads the start value
        internal Action<float> apply;  // writes the value at normalised time 0..1
    }

    public class Tweener : Tween { }

    internal static class TweenEngine
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            var t = new Tweener { target = target, duration = duration };
            t.startUp = () => start = get();
            t.apply = k => set(lerp(start, end, k));
            tweens.Add(t);
            return t;
        }

        // Tweens added during this update (e.g. by an OnComplete) first move on the next one.
        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.target is Object o && !o) { t.active = false; continue; }
                t.elapsed += t.unscaled ? unscaledDeltaTime : deltaTime;
                if (t.elapsed < t.delay) continue;
                try
                {
                    if (!t.started) { t.started = true; t.startUp(); }
                    float k = t.duration > 0 ? Mathf.Clamp01((t.elapsed - t.delay) / t.duration) : 1f;
                    t.apply(k);
                    if (k < 1f) continue;
                    t.active = false;
                    if (t.onComplete != null) t.onComplete();
                }
                catch (Exception e)
                {
                    // Like DOTween's safe mode: a failing tween is logged and killed, the others go on.
                    t.active = false;
                    Debug.LogWarning("DOTween: tween killed after an error: " + e);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !ReferenceEquals(t.target, target)) continue;
                t.active = false;
                n++;
                if (!complete) continue;
                if (!t.started) t.startUp();
                t.apply(1f);
                if (t.onComplete != null) t.onComplete();
            }
            return n;
        }

        internal static void Reset() { tweens.Clear(); }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenEngine.Add(null, () => getter(), v => setter(v), endValue, duration, Mathf.Lerp);
        }

        /// <summary>
        /// Only tweens whose target is this same reference are killed; DOTween also kills tweens
        /// whose id matches, but this stub has no id to set.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false) { return TweenEngine.Kill(targetOrId, complete); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        // Every ease runs as linear in this stand-in.
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { return t; }
    }
}
