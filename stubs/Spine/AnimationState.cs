// Stand-in for the Spine runtime (Spine.AnimationState, TrackEntry): animation tracks that play for each animation's duration and fire its events.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        internal Animation animation;
        internal bool loop;
        internal float delay;     // for a queued entry: the previous entry's track time at which this one starts
        internal float trackTime; // negative while a first entry waits out its delay
        internal TrackEntry next;

        public override string ToString() { return animation == null ? "<none>" : animation.name; }
    }

    // Handlers of AnimationState.Event. The fired event is the game's own Spine.Event type, which this assembly cannot name,
    // so it is built for each handler from the type the handler takes: (float time, EventData data).
    public sealed class TrackEntryEventHandlers
    {
        internal Delegate handlers;

        public static TrackEntryEventHandlers operator +(TrackEntryEventHandlers h, Delegate handler)
        {
            h.handlers = Delegate.Combine(h.handlers, handler);
            return h;
        }

        public static TrackEntryEventHandlers operator -(TrackEntryEventHandlers h, Delegate handler)
        {
            h.handlers = Delegate.Remove(h.handlers, handler);
            return h;
        }

        internal void Fire(TrackEntry entry, float time, EventData data)
        {
            if (handlers == null) return;
            foreach (Delegate d in handlers.GetInvocationList())
            {
                Type eventType = d.Method.GetParameters()[1].ParameterType;
                try { d.DynamicInvoke(entry, Activator.CreateInstance(eventType, time, data)); }
                catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    public class AnimationState
    {
        private readonly AnimationStateData data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data) { this.data = data; }

        public AnimationStateData Data { get { return data; } }

        public TrackEntryEventHandlers Event { get; set; } = new TrackEntryEventHandlers();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = NewEntry(animationName, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        // delay > 0: seconds after the previous entry starts; delay <= 0: at the previous entry's end (its current loop's end) plus delay.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = NewEntry(animationName, loop);
            TrackEntry last = trackIndex < tracks.Count ? tracks[trackIndex] : null;
            if (last == null)
            {
                entry.trackTime = -Math.Max(delay, 0f);
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null) last = last.next;
            if (delay <= 0f)
            {
                float duration = last.animation.duration;
                float end = last.loop && duration > 0f ? duration * (1 + (int)(Math.Max(last.trackTime, 0f) / duration)) : duration;
                delay += end;
            }
            entry.delay = delay;
            last.next = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < tracks.Count) tracks[trackIndex] = null;
        }

        // Poses the skeleton: the placeholder skeleton has no bones or slots to pose.
        public void Apply(Skeleton skeleton) { }

        // Advances every track by delta seconds (called once a frame by the owning component).
        internal void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                float remaining = delta;
                while (entry != null)
                {
                    float from = entry.trackTime, to = from + remaining;
                    TrackEntry next = entry.next;
                    if (next != null && to >= next.delay)
                    {
                        FireEvents(entry, from, next.delay);
                        remaining = to - next.delay;
                        tracks[i] = entry = next;
                        continue;
                    }
                    entry.trackTime = to;
                    FireEvents(entry, from, to);
                    break;
                }
            }
        }

        // Fires the entry's events whose time falls in (from, to] of its track time (an event at 0 fires on the first step).
        private void FireEvents(TrackEntry entry, float from, float to)
        {
            Animation animation = entry.animation;
            if (to <= from || animation.events.Count == 0) return;
            float duration = animation.duration;
            int firstLoop = entry.loop && duration > 0f ? (int)Math.Floor(Math.Max(from, 0f) / duration) : 0;
            int lastLoop = entry.loop && duration > 0f ? (int)Math.Floor(to / duration) : 0;
            for (int loop = firstLoop; loop <= lastLoop; loop++)
            {
                foreach (KeyValuePair<float, EventData> e in animation.events)
                {
                    float at = loop * duration + e.Key;
                    if ((at > from || (at == 0f && from == 0f)) && at <= to) Event.Fire(entry, e.Key, e.Value);
                }
            }
        }

        private TrackEntry NewEntry(string animationName, bool loop)
        {
            return new TrackEntry { animation = data.SkeletonData.FindAnimation(animationName), loop = loop };
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
        }

        // The names of the animations playing, as the game compares them ("<none>" for no track).
        public override string ToString()
        {
            List<string> names = new List<string>();
            foreach (TrackEntry entry in tracks)
                if (entry != null) names.Add(entry.ToString());
            return names.Count == 0 ? "<none>" : string.Join(", ", names);
        }
    }

    public class AnimationStateData
    {
        private readonly SkeletonData skeletonData;

        public AnimationStateData(SkeletonData skeletonData) { this.skeletonData = skeletonData; }

        public SkeletonData SkeletonData { get { return skeletonData; } }
    }
}
