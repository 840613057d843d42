// Stand-in for the Spine runtime for Unity (Spine.Unity.SkeletonGraphic, SkeletonDataAsset): a UI skeleton whose animation tracks advance each frame.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    // Skeleton art as data. A blank asset holds one animation, "animation", of SkeletonData.DefaultDuration seconds.
    public class SkeletonDataAsset : ScriptableObject
    {
        [Serializable]
        public class AnimationInfo
        {
            public string name;
            public float duration = SkeletonData.DefaultDuration;
            public EventInfo[] events;
        }

        [Serializable]
        public class EventInfo
        {
            public string name;
            public float time;
        }

        public AnimationInfo[] animations;

        private SkeletonData skeletonData;

        internal SkeletonData GetSkeletonData() { return skeletonData ?? (skeletonData = Build(animations)); }

        internal static SkeletonData Build(AnimationInfo[] infos)
        {
            SkeletonData data = new SkeletonData();
            if (infos == null || infos.Length == 0) data.AddAnimation("animation", SkeletonData.DefaultDuration);
            else
            {
                foreach (AnimationInfo info in infos)
                {
                    Animation animation = data.AddAnimation(info.name, info.duration);
                    if (info.events != null)
                        foreach (EventInfo e in info.events) animation.events.Add(new System.Collections.Generic.KeyValuePair<float, EventData>(e.time, new EventData(e.name)));
                }
            }
            return data;
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;

        private Skeleton skeleton;
        private AnimationState state;

        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }

        public SkeletonData SkeletonData { get { return Skeleton.Data; } }

        public AnimationState AnimationState { get { Initialize(false); return state; } }

        // Builds the skeleton and its animation state; overwrite rebuilds them (dropping tracks and handlers).
        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite) return;
            // With no asset assigned, this builds blank data holding the one default animation,
            // where Spine's SkeletonGraphic stays uninitialized.
            SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData() : SkeletonDataAsset.Build(null);
            skeleton = new Skeleton(data);
            state = new AnimationState(new AnimationStateData(data));
        }

        private void Update()
        {
            // Only the tracks advance; nothing is applied to the skeleton or drawn, unlike Spine's
            // SkeletonGraphic, which also applies the state and rebuilds its mesh each frame.
            if (state != null) state.Update(Time.deltaTime);
        }
    }
}
