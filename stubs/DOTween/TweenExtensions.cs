// Stand-in for DOTween's chaining API (DG.Tweening.TweenSettingsExtensions, TweenExtensions): settings, callbacks, sequence building, control.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Like the other setters here, this throws on a null tween. DOTween's setters return a
        /// null or killed tween unchanged.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.curve = animCurve; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t.parent == null) t.delay = delay; return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween { return t.SetLoops(loops, t.loopType); }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t.parent != null) return t;
            t.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
            t.loopType = loopType;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }

        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        // Marks a tween that adds to others on the same value; the caller's setter already applies only its own change.
        public static TweenerCore<Color, Color, ColorOptions> Blendable(this TweenerCore<Color, Color, ColorOptions> t) { return t; }

        public static Sequence Append(this Sequence s, Tween t) { return s.Add(s.duration, t); }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (t.active && t.parent == null) t.playing = true; return t; }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (!includeLoops) return t.duration;
            return t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops;
        }
    }
}
