// Stand-in for DOTween (DG.Tweening.Tween, Tweener, Sequence): the tween state machine (delay, loops, ease, callbacks) and nested sequences.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        /// <summary>
        /// These fields are internal here. DOTween's Tween exposes id, target and the callback
        /// fields as public fields that outside code can read and set directly.
        /// </summary>
        internal object id, target;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool autoKill = true;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;
        internal bool active = true, playing = true, started, complete;
        internal float delayElapsed, position;
        internal int completedLoops;
        internal Sequence parent;

        internal virtual void Startup() { }
        internal abstract void ApplyAt(int loop, float frac);

        internal float Eased(int loop, float frac)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) frac = 1f - frac;
            return curve != null ? curve.Evaluate(frac) : EaseCurves.Evaluate(ease, frac);
        }

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Moves to a time after the delay (across loops), applying the value and firing the callbacks passed forward.
        internal void GoTo(float pos)
        {
            if (!started)
            {
                started = true;
                Startup();
                Fire(onStart);
                if (!active) return;
            }
            float end = loops < 0 ? float.MaxValue : duration * loops;
            if (pos < 0f) pos = 0f;
            if (pos > end) pos = end;
            bool forward = pos >= position;
            position = pos;
            bool done = loops >= 0 && pos >= end;
            int li = done ? Math.Max(loops - 1, 0) : (duration > 0f ? (int)(pos / duration) : 0);
            float frac = done || duration <= 0f ? 1f : Math.Min(pos / duration - li, 1f);
            ApplyAt(li, frac);
            Fire(onUpdate);
            int loopsDone = done ? loops : li;
            if (!forward) completedLoops = loopsDone;
            while (completedLoops < loopsDone && active) { completedLoops++; Fire(onStepComplete); }
            if (!done) complete = false;
            else if (!complete && active) { complete = true; Fire(onComplete); }
        }

        // One frame of the manager: the delay first, then the tween itself.
        internal void Advance(float dt)
        {
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            GoTo(position + dt);
            if (complete) Finish();
        }

        void Finish()
        {
            if (!active) return;
            if (autoKill) Kill(false); else playing = false;
        }

        internal void Complete()
        {
            if (!active || parent != null || loops < 0 || complete) return;
            delayElapsed = delay;
            GoTo(duration * loops);
            Finish();
        }

        internal void Kill(bool complete)
        {
            if (!active || parent != null) return;
            if (complete) Complete();
            if (!active) return;
            Despawn();
        }

        internal virtual void Despawn() { active = false; playing = false; }
    }

    public abstract class Tweener : Tween
    {
        internal override void ApplyAt(int loop, float frac)
        {
            float v = Eased(loop, frac);
            if (loopType == LoopType.Incremental) v += loop;
            Apply(v);
        }

        internal abstract void Apply(float v);
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; }

        readonly List<Item> items = new List<Item>();
        float seqTime;
        int seqLoop;

        internal Sequence() { ease = Ease.Linear; }

        // Tweens are only appended (at the sequence's end), so the items stay in time order.
        internal Sequence Add(float at, Tween t)
        {
            if (t.parent != null || !t.active || t == this) return this;
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            duration = Math.Max(duration, at + t.delay + t.duration * t.loops);
            items.Add(new Item { at = at, tween = t });
            return this;
        }

        internal override void ApplyAt(int loop, float frac)
        {
            bool yoyo = loopType == LoopType.Yoyo;
            while (seqLoop < loop && active)
            {
                Run(yoyo && seqLoop % 2 == 1 ? 0f : duration);
                seqLoop++;
                if (!yoyo) Rewind();
            }
            if (loop < seqLoop) seqLoop = loop;
            float e = Eased(loop, frac);
            if (active) Run(Math.Max(0f, Math.Min(1f, e)) * duration);
        }

        // Drives the nested tweens from the current sequence time to the given one.
        void Run(float to)
        {
            float from = seqTime;
            seqTime = to;
            if (to >= from)
            {
                foreach (Item it in items.ToArray())
                {
                    if (!active) return;
                    RunChild(it, to);
                }
            }
            else
                for (int i = items.Count - 1; i >= 0 && active; i--) RunChild(items[i], to);
        }

        static void RunChild(Item it, float to)
        {
            Tween t = it.tween;
            float local = to - it.at - t.delay;
            if (local < 0f)
            {
                if (t.started && t.position > 0f) t.GoTo(0f);
                return;
            }
            if (t.complete && local >= t.duration * t.loops) return;
            t.GoTo(local);
        }

        void Rewind()
        {
            seqTime = 0f;
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Item it = items[i];
                if (!it.tween.started) continue;
                it.tween.GoTo(0f);
                it.tween.complete = false;
                it.tween.completedLoops = 0;
            }
        }

        internal override void Despawn()
        {
            base.Despawn();
            foreach (Item it in items) it.tween.Despawn();
        }
    }
}
