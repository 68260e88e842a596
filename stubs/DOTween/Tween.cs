// Replacement for DOTween's core (DG.Tweening): tweens step once a frame on EngineHost.FrameEnded with
// Time.deltaTime; a tween whose target object is destroyed is killed.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // The flash eases move without the flashes (as their quad counterparts).
    public enum Ease { Unspecified, Linear, OutQuad, InOutCubic, InBack, OutBack, InOutBack, InFlash, OutFlash }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal object target, id;
        internal float duration, elapsed, overshoot = 1.70158f;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true;

        public bool IsActive() => active;

        public void Kill(bool complete = false)
        {
            if (complete) Complete();
            active = false;
        }

        /// <summary>
        /// On a tween with infinite loops (loops -1) this still jumps to the end value and fires
        /// onComplete; DOTween ignores Complete on infinite loops, so Kill(true) differs too.
        /// </summary>
        public void Complete()
        {
            if (!active) return;
            Apply(1f);
            active = false;
            onComplete?.Invoke();
        }

        internal void Step(float deltaTime)
        {
            elapsed += deltaTime;
            if (loops >= 0 && elapsed >= duration * loops) Complete();
            else Apply(Evaluate(elapsed % duration / duration));
        }

        internal abstract void Apply(float eased);

        float Evaluate(float t)
        {
            float s = overshoot, u = 1 - t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InFlash: return t * t;
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * u * u * u;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: return 1 - u * u * ((s + 1) * u - s);
                case Ease.InOutBack:
                    s *= 1.525f;
                    if (t < 0.5f) return 2 * t * t * ((s + 1) * 2 * t - s);
                    return 1 - 2 * u * u * ((s + 1) * 2 * u - s);
                default: return 1 - u * u;
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> startup;
        Action<float> apply;

        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            DOTween.Add(this);
        }

        internal override void Apply(float eased)
        {
            if (apply == null) apply = startup();
            apply(eased);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.ease = ease; t.overshoot = overshoot; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new Tweener(null, duration, () => { float from = getter(); return e => setter(from + (endValue - from) * e); });

        public static int Kill(object targetOrId, bool complete = false) =>
            Kill(t => Equals(t.target, targetOrId) || Equals(t.id, targetOrId), complete);

        internal static int Kill(Predicate<Tween> match, bool complete)
        {
            int count = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && match(t)) { t.Kill(complete); count++; }
            return count;
        }

        internal static void Add(Tween t)
        {
            EngineHost.FrameEnded -= Update;
            EngineHost.FrameEnded += Update;
            tweens.Add(t);
        }

        /// <summary>
        /// Tweens advance once per frame after EngineHost's whole frame, past LateUpdate and
        /// end-of-frame coroutines; DOTween's default update type steps them during Update.
        /// </summary>
        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.active = false; continue; }
                try { t.Step(Time.deltaTime); }
                catch (Exception e) { t.active = false; Debug.LogWarning("DOTween: tween killed after an error: " + e); }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
