// Stand-in for the Interpolate utility script (global Interpolate class): easing, Bezier and Catmull-Rom point sequences.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Interpolate
{
    public enum EaseType { EaseInOutSine }

    // An easing function in the usual (start, distance, elapsedTime, duration) form.
    public delegate float Function(float start, float distance, float elapsedTime, float duration);

    public static Function Ease(EaseType type)
    {
        return EaseInOutSine; // the only ease type the game uses
    }

    private static float EaseInOutSine(float start, float distance, float elapsedTime, float duration)
    {
        float t = elapsedTime >= duration ? 1f : elapsedTime / duration;
        return start + distance * 0.5f * (1f - (float)Math.Cos(Math.PI * t));
    }

    // One point per frame step (Time.deltaTime) over duration seconds, ending on the last control point.
    public static IEnumerable<Vector3> NewBezier(Function ease, Vector3[] points, float duration)
    {
        float step = Time.deltaTime;
        for (float elapsed = 0f; elapsed < duration && step > 0f; elapsed += step)
            yield return Bezier(points, ease(0f, 1f, elapsed, duration));
        yield return Bezier(points, 1f);
    }

    // slices + 1 points, from the first control point to the last.
    public static IEnumerable<Vector3> NewBezier(Function ease, Vector3[] points, int slices)
    {
        for (int i = 0; i <= slices; i++)
            yield return Bezier(points, ease(0f, 1f, i, slices));
    }

    // A single Bezier curve with all the points as control points (de Casteljau).
    private static Vector3 Bezier(Vector3[] points, float t)
    {
        Vector3[] work = (Vector3[])points.Clone();
        for (int level = work.Length - 1; level > 0; level--)
            for (int i = 0; i < level; i++)
                work[i] = work[i] + (work[i + 1] - work[i]) * t;
        return work[0];
    }

    // A curve through every node's position: the first node, then slices points per segment; a loop closes back to the first.
    public static IEnumerable<Vector3> NewCatmullRom(Transform[] nodes, int slices, bool loop)
    {
        int count = nodes.Length;
        if (count == 0) yield break;
        yield return nodes[0].position;
        int segments = loop ? count : count - 1;
        for (int s = 0; s < segments; s++)
        {
            Vector3 p0 = nodes[loop ? (s - 1 + count) % count : Math.Max(s - 1, 0)].position;
            Vector3 p1 = nodes[s].position;
            Vector3 p2 = nodes[(s + 1) % count].position;
            Vector3 p3 = nodes[loop ? (s + 2) % count : Math.Min(s + 2, count - 1)].position;
            for (int i = 1; i <= slices; i++)
                yield return CatmullRom(p0, p1, p2, p3, (float)i / slices);
        }
    }

    private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float t2 = t * t, t3 = t2 * t;
        return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f;
    }
}
