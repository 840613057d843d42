// Stand-in for DOTween (DG.Tweening.DOTween): the static entry points, the manager ticking tweens on the engine's frame, ease curves.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>
        /// Only float, double, int, long and Color getters have To overloads here; DOTween also has
        /// them for vectors, quaternions, strings, rects and more.
        /// </summary>
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, Lerp.F);
        }

        public static TweenerCore<double, double, NoOptions> To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
        {
            return new TweenerCore<double, double, NoOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new TweenerCore<int, int, NoOptions>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + ((double)b - a) * t));
        }

        public static TweenerCore<long, long, NoOptions> To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            return new TweenerCore<long, long, NoOptions>(getter, setter, endValue, duration, (a, b, t) => (long)Math.Round(a + ((double)b - a) * t));
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, Lerp.C);
        }

        // Tweens only the alpha; the colour's other channels stay as they are at each step.
        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(getter, setter, new Color(0f, 0f, 0f, endValue), duration,
                (a, b, t) => { Color c = getter(); c.a = Lerp.F(a.a, b.a, t); return c; });
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            TweenManager.Add(s);
            return s;
        }

        /// <summary>Kills the tweens whose target or id is the given object; with complete, they first jump to their end and fire OnComplete.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in TweenManager.Matching(targetOrId)) { if (!t.active) continue; t.Kill(complete); n++; }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (Tween t in TweenManager.Roots()) { if (!t.active) continue; t.Kill(complete); n++; }
            return n;
        }

        /// <summary>Kills every tween without callbacks (as on a scene load).</summary>
        public static void Clear(bool destroy = false) { TweenManager.Clear(); }

        /// <summary>
        /// There is no alsoCheckIfIsPlaying argument, which DOTween offers; as in DOTween's
        /// default, paused tweens count.
        /// </summary>
        public static bool IsTweening(object targetOrId) { return TweenManager.Matching(targetOrId).Count > 0; }

        internal static int Complete(object targetOrId)
        {
            int n = 0;
            foreach (Tween t in TweenManager.Matching(targetOrId)) if (t.loops >= 0 && !t.complete) { t.Complete(); n++; }
            return n;
        }
    }

    // Owns the running tweens; the root ones (not nested in a sequence) advance once per engine frame.
    internal static class TweenManager
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static bool s_Hooked;

        internal static void Add(Tween t)
        {
            if (!s_Hooked) { s_Hooked = true; Host.OnUpdate += Update; }
            s_Tweens.Add(t);
        }

        internal static List<Tween> Roots()
        {
            return s_Tweens.FindAll(t => t.active && t.parent == null);
        }

        internal static List<Tween> Matching(object targetOrId)
        {
            if (targetOrId == null) return new List<Tween>();
            return s_Tweens.FindAll(t => t.active && t.parent == null && (Is(t.target, targetOrId) || Is(t.id, targetOrId)));
        }

        // Engine objects match by reference (two destroyed objects compare equal in Unity); ids such as strings by value.
        static bool Is(object a, object x)
        {
            return ReferenceEquals(a, x) || (a != null && !(x is UnityEngine.Object) && x.Equals(a));
        }

        internal static void Clear()
        {
            foreach (Tween t in s_Tweens) t.Despawn();
            s_Tweens.Clear();
            Host.OnUpdate -= Update;
            s_Hooked = false;
        }

        static void Update()
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.active || !t.playing || t.parent != null) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.Despawn(); continue; }
                try { t.Advance(Time.deltaTime); }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween's target or field is missing (" + e.Message + "); the tween has been killed");
                    t.Despawn();
                }
            }
            s_Tweens.RemoveAll(t => !t.active);
        }
    }

    internal static class Lerp
    {
        internal static float F(float a, float b, float t) { return a + (b - a) * t; }
        internal static Vector2 V2(Vector2 a, Vector2 b, float t) { return new Vector2(F(a.x, b.x, t), F(a.y, b.y, t)); }
        internal static Vector3 V3(Vector3 a, Vector3 b, float t) { return new Vector3(F(a.x, b.x, t), F(a.y, b.y, t), F(a.z, b.z, t)); }
        internal static Color C(Color a, Color b, float t) { return new Color(F(a.r, b.r, t), F(a.g, b.g, t), F(a.b, b.b, t), F(a.a, b.a, t)); }
    }

    // The ease equations over a 0..1 position (Back and Elastic overshoot).
    internal static class EaseCurves
    {
        /// <summary>
        /// Back's overshoot is fixed at 1.70158, which is DOTween's default; unlike DOTween, no
        /// overshoot passed to SetEase reaches these curves.
        /// </summary>
        const float Back = 1.70158f, HalfPi = (float)(Math.PI / 2), TwoPi = (float)(Math.PI * 2);

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - Pow(1f - t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return Pow(t, 4);
                case Ease.OutQuart: return 1f - Pow(1f - t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return Pow(t, 5);
                case Ease.OutQuint: return 1f - Pow(1f - t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case Ease.OutCirc: return (float)Math.Sqrt(Math.Max(0f, 1f - (t - 1f) * (t - 1f)));
                case Ease.InOutCirc:
                    return t < 0.5f ? (1f - (float)Math.Sqrt(Math.Max(0f, 1f - 4f * t * t))) / 2f
                                    : ((float)Math.Sqrt(Math.Max(0f, 1f - Pow(2f - 2f * t, 2))) + 1f) / 2f;
                case Ease.InElastic: return 1f - OutElastic(1f - t);
                case Ease.OutElastic: return OutElastic(t);
                case Ease.InOutElastic: return t < 0.5f ? (1f - OutElastic(1f - 2f * t)) / 2f : (1f + OutElastic(2f * t - 1f)) / 2f;
                case Ease.InBack: return t * t * ((Back + 1f) * t - Back);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((Back + 1f) * u + Back) + 1f; }
                case Ease.InOutBack:
                {
                    const float s = Back * 1.525f;
                    float u = t * 2f;
                    if (u < 1f) return 0.5f * (u * u * ((s + 1f) * u - s));
                    u -= 2f;
                    return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
                }
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                // Eases not listed here, such as the Flash ones, fall back to OutQuad in this
                // stub; DOTween has curves of their own for them.
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        static float Pow(float x, int n) { return (float)Math.Pow(x, n); }

        static float InOut(float t, int n) { return t < 0.5f ? Pow(2f, n - 1) * Pow(t, n) : 1f - Pow(2f - 2f * t, n) / 2f; }

        static float OutElastic(float t)
        {
            if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
            // The period is fixed at 0.3 and the amplitude at 1; DOTween takes both from
            // SetEase(ease, amplitude, period), which these curves never see.
            const float p = 0.3f;
            return (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - p / 4f) * TwoPi / p) + 1f;
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
