// Stand-in for DOTween's engine shortcuts (DG.Tweening.ShortcutExtensions): DO* tweens on Transform, Material, Camera, Light, LineRenderer, DOKill/DOComplete.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        // withCallbacks concerns a sequence's inner callbacks in DOTween; here they always fire.
        public static int DOComplete(this Component target, bool withCallbacks = false) { return DOTween.Complete(target); }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Shortcuts.V3(target, () => target.position, x => target.position = x, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcuts.Axis(target, () => target.position, x => target.position = x, 0, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcuts.Axis(target, () => target.position, x => target.position = x, 1, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Shortcuts.V3(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcuts.Axis(target, () => target.localPosition, x => target.localPosition = x, 0, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcuts.Axis(target, () => target.localPosition, x => target.localPosition = x, 1, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Shortcuts.V3(target, () => target.localScale, x => target.localScale = x, endValue, duration, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return Shortcuts.Axis(target, () => target.localScale, x => target.localScale = x, 0, endValue, duration, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return Shortcuts.Axis(target, () => target.localScale, x => target.localScale = x, 1, endValue, duration, false);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.rotation, x => target.rotation = x, endValue, duration, mode);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.localRotation, x => target.localRotation = x, endValue, duration, mode);
        }

        // Fast takes the shorter way round on each axis, FastBeyond360 goes the whole way to the given angles, LocalAxisAdd adds the rotation on the local axes.
        static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotate(Transform target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            Func<Quaternion, Vector3, float, Quaternion> eval = (a, b, t) =>
            {
                if (mode == RotateMode.LocalAxisAdd) return a * Quaternion.Euler(b * t);
                Vector3 s = a.eulerAngles;
                Vector3 d = new Vector3(b.x - s.x, b.y - s.y, b.z - s.z);
                if (mode == RotateMode.Fast) d = new Vector3(Shortest(d.x), Shortest(d.y), Shortest(d.z));
                return Quaternion.Euler(new Vector3(s.x + d.x * t, s.y + d.y * t, s.z + d.z * t));
            };
            return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(getter, setter, endValue, duration, eval).SetTarget(target);
        }

        static float Shortest(float d)
        {
            d %= 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        // A decaying oscillation out along punch and back; elasticity scales the swings past the start.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Func<Vector3, Vector3, float, Vector3> eval = (a, p, t) =>
            {
                float o = (float)Math.Sin(Math.PI * (vibrato + 1) * t) * (1f - t);
                if (o < 0f) o *= elasticity;
                return new Vector3(a.x + p.x * o, a.y + p.y * o, a.z + p.z * o);
            };
            return new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.localScale, x => target.localScale = x, punch, duration, eval).SetTarget(target);
        }

        // A deterministic shake (randomness is not used) that ends on the start value.
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Func<Vector3, Vector3, float, Vector3> eval = (a, s, t) =>
            {
                if (t >= 1f) return a;
                double w = Math.PI * vibrato * t;
                float k = fadeOut ? 1f - t : 1f;
                return new Vector3(a.x + s.x * k * (float)Math.Sin(w), a.y + s.y * k * (float)Math.Sin(w * 1.3 + 1), a.z + s.z * k * (float)Math.Sin(w * 0.7 + 2));
            };
            return new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.localScale, x => target.localScale = x, new Vector3(strength, strength, strength), duration, eval).SetTarget(target);
        }

        // Moves along the waypoints from the current position at constant speed; pathMode and gizmoColor only matter to orientation and the editor.
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return new TweenerCore<Vector3, Path, PathOptions>(() => target.position, x => target.position = x, new Path(pathType, path, resolution), duration,
                (a, p, t) => p.Evaluate(a, t)).SetTarget(target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, string property, float duration)
        {
            // There is no HasProperty check here, so a missing property is simply read and written
            // through the material. DOTween logs the missing property and returns null instead of
            // a tween.
            return DOTween.To(() => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOOffset(this Material target, Vector2 endValue, float duration)
        {
            return Shortcuts.V2(target, () => target.mainTextureOffset, x => target.mainTextureOffset = x, endValue, duration, false);
        }

        public static TweenerCore<float, float, FloatOptions> DOIntensity(this Light target, float endValue, float duration)
        {
            return DOTween.To(() => target.intensity, x => target.intensity = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFieldOfView(this Camera target, float endValue, float duration)
        {
            return DOTween.To(() => target.fieldOfView, x => target.fieldOfView = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOColor(this LineRenderer target, Color2 startValue, Color2 endValue, float duration)
        {
            return new TweenerCore<Color2, Color2, ColorOptions>(() => startValue, x => { target.startColor = x.ca; target.endColor = x.cb; }, endValue, duration,
                (a, b, t) => new Color2(Lerp.C(a.ca, b.ca, t), Lerp.C(a.cb, b.cb, t))).SetTarget(target);
        }
    }

    // Builders shared by the shortcut classes: whole vectors, or one axis leaving the others as they are at each step.
    internal static class Shortcuts
    {
        static float Snap(float v, bool snapping) { return snapping ? (float)Math.Round(v) : v; }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, (a, b, t) =>
            {
                Vector3 v = Lerp.V3(a, b, t);
                return snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v;
            }).SetTarget(target);
        }

        internal static TweenerCore<Vector2, Vector2, VectorOptions> V2(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration, bool snapping)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, (a, b, t) =>
            {
                Vector2 v = Lerp.V2(a, b, t);
                return snapping ? new Vector2(Snap(v.x, true), Snap(v.y, true)) : v;
            }).SetTarget(target);
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> Axis(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, int axis, float endValue, float duration, bool snapping)
        {
            Vector3 end = new Vector3(endValue, endValue, endValue);
            return new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, end, duration, (a, b, t) =>
            {
                Vector3 c = getter();
                if (axis == 0) c.x = Snap(Lerp.F(a.x, b.x, t), snapping);
                else c.y = Snap(Lerp.F(a.y, b.y, t), snapping);
                return c;
            }).SetTarget(target);
        }

        internal static TweenerCore<Vector2, Vector2, VectorOptions> Axis(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, int axis, float endValue, float duration, bool snapping)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, new Vector2(endValue, endValue), duration, (a, b, t) =>
            {
                Vector2 c = getter();
                if (axis == 0) c.x = Snap(Lerp.F(a.x, b.x, t), snapping);
                else c.y = Snap(Lerp.F(a.y, b.y, t), snapping);
                return c;
            }).SetTarget(target);
        }
    }
}
