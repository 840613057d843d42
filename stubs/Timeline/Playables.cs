// Stand-in for Unity's Playables and Timeline (UnityEngine.Playables, UnityEngine.Timeline): the types a custom Timeline clip derives from.
using System;
using UnityEngine;

namespace UnityEngine.Playables
{
    public interface IPlayableBehaviour { }

    public abstract class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual object Clone() { return MemberwiseClone(); }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public struct PlayableGraph { }

    public struct Playable
    {
        internal object behaviour;
    }

    public struct ScriptPlayable<T> where T : class, IPlayableBehaviour, new()
    {
        private T behaviour;

        // Each playable gets its own copy of the template's values (a fresh T without a template).
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            T copy = template is ICloneable cloneable ? (T)cloneable.Clone() : template ?? new T();
            return new ScriptPlayable<T> { behaviour = copy };
        }

        public static implicit operator Playable(ScriptPlayable<T> playable) { return new Playable { behaviour = playable.behaviour }; }
    }
}

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps { None = 0 }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }
}
