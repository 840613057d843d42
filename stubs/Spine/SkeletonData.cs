// Stand-in for the Spine runtime (Spine.SkeletonData, Skeleton, Skin, Animation, EventData, ExposedList): placeholder skeleton data, as skeletons are art.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[4];
        internal int Count;

        internal void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Count * 2);
            Items[Count++] = item;
        }
    }

    public class Animation
    {
        internal readonly string name;
        public float duration;
        internal readonly List<KeyValuePair<float, EventData>> events = new List<KeyValuePair<float, EventData>>();

        internal Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }
    }

    public class EventData
    {
        private readonly string name;

        public EventData(string name) { this.name = name; }

        public string Name { get { return name; } }

        public override string ToString() { return name; }
    }

    public class Skin
    {
        internal readonly string name;

        internal Skin(string name) { this.name = name; }

        public override string ToString() { return name; }
    }

    // Placeholder data: animations and skins the art does not list are made on demand, an animation lasting DefaultDuration.
    public class SkeletonData
    {
        internal const float DefaultDuration = 1f;

        private readonly ExposedList<Animation> animations = new ExposedList<Animation>();
        private readonly List<Skin> skins = new List<Skin>();

        public ExposedList<Animation> Animations { get { return animations; } }

        /// <summary>
        /// An unknown skin name gives a new empty skin here, stored so the same name finds it
        /// again; Spine's FindSkin returns null instead.
        /// </summary>
        public Skin FindSkin(string skinName)
        {
            Skin skin = skins.Find(s => s.name == skinName);
            if (skin == null) skins.Add(skin = new Skin(skinName));
            return skin;
        }

        /// <summary>
        /// Spine's FindAnimation returns null for an unknown name; here a miss adds and returns a
        /// new animation, so the result is never null.
        /// </summary>
        internal Animation FindAnimation(string animationName)
        {
            for (int i = 0; i < animations.Count; i++)
                if (animations.Items[i].name == animationName) return animations.Items[i];
            return AddAnimation(animationName, DefaultDuration);
        }

        internal Animation AddAnimation(string animationName, float duration)
        {
            Animation animation = new Animation(animationName, duration);
            animations.Add(animation);
            return animation;
        }
    }

    public class Skeleton
    {
        internal SkeletonData Data { get; private set; }
        internal Skin Skin { get; private set; }

        public Skeleton(SkeletonData data) { Data = data; }

        public void SetSkin(Skin newSkin) { Skin = newSkin; }

        // Resets slots to the setup pose: the placeholder skeleton has no slots.
        public void SetSlotsToSetupPose() { }
    }
}
