// Stand-in for DOTween's core and plugin types (DG.Tweening.Core TweenerCore/DOGetter/DOSetter, Plugins.Options, Plugins.Core.PathCore.Path).
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // A tweener of a T1 value towards a T2 end value; evaluate maps (start, end, eased position) to the value to set.
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        /// <summary>
        /// These fields are internal and the end value is readonly here, while DOTween's
        /// TweenerCore exposes getter, setter, startValue and endValue as public fields.
        /// </summary>
        internal readonly DOGetter<T1> getter;
        internal readonly DOSetter<T1> setter;
        internal readonly T2 endValue;
        internal readonly Func<T1, T2, float, T1> evaluate;
        internal T1 startValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> evaluate)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.evaluate = evaluate;
            TweenManager.Add(this);
        }

        internal override void Startup() { startValue = getter(); }

        internal override void Apply(float v) { setter(evaluate(startValue, endValue, v)); }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct QuaternionOptions { }
    public struct StringOptions { }
    public struct NoOptions { }
    public struct PathOptions { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // Waypoints of a DOPath; the tweened object's position at start is the path's first point.
    public sealed class Path
    {
        readonly Vector3[] waypoints;
        readonly PathType type;
        readonly int resolution;
        Vector3 builtFrom;
        List<Vector3> points;
        float[] lengths;

        internal Path(PathType type, Vector3[] waypoints, int resolution)
        {
            this.type = type;
            this.waypoints = waypoints;
            this.resolution = Math.Max(1, resolution);
        }

        // The point at a fraction of the path's length (constant speed).
        internal Vector3 Evaluate(Vector3 start, float t)
        {
            if (points == null || !Same(builtFrom, start)) Build(start);
            float total = lengths[lengths.Length - 1];
            if (total <= 0f) return points[points.Count - 1];
            float d = Math.Max(0f, Math.Min(1f, t)) * total;
            int i = 1;
            while (i < lengths.Length - 1 && lengths[i] < d) i++;
            float seg = lengths[i] - lengths[i - 1];
            return Lerp.V3(points[i - 1], points[i], seg > 0f ? (d - lengths[i - 1]) / seg : 1f);
        }

        static bool Same(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }

        void Build(Vector3 start)
        {
            builtFrom = start;
            var wp = new List<Vector3> { start };
            wp.AddRange(waypoints);
            points = new List<Vector3> { start };
            for (int i = 1; i < wp.Count; i++)
            {
                if (type == PathType.Linear) { points.Add(wp[i]); continue; }
                Vector3 p0 = wp[Math.Max(i - 2, 0)], p1 = wp[i - 1], p2 = wp[i], p3 = wp[Math.Min(i + 1, wp.Count - 1)];
                for (int s = 1; s <= resolution; s++) points.Add(CatmullRom(p0, p1, p2, p3, (float)s / resolution));
            }
            lengths = new float[points.Count];
            for (int i = 1; i < points.Count; i++)
            {
                Vector3 a = points[i - 1], b = points[i];
                float dx = b.x - a.x, dy = b.y - a.y, dz = b.z - a.z;
                lengths[i] = lengths[i - 1] + (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
            }
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            return new Vector3(CR(p0.x, p1.x, p2.x, p3.x, t), CR(p0.y, p1.y, p2.y, p3.y, t), CR(p0.z, p1.z, p2.z, p3.z, t));
        }

        static float CR(float a, float b, float c, float d, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * b + (c - a) * t + (2f * a - 5f * b + 4f * c - d) * t2 + (3f * b - a - 3f * c + d) * t3);
        }
    }
}
