using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// <summary>
/// A PlayableAsset that implements ITimelineClipAsset to tell the timeline that it Supports ClipCaps
/// </summary>
[Serializable]
public class SpineSkeletonFlipClip : PlayableAsset, ITimelineClipAsset    
{

    /// <summary>
    /// Values set in the inspector; each playable gets a copy of them.
    /// </summary>
    public SpineSkeletonFlipBehaviour template = new SpineSkeletonFlipBehaviour();
            
    public ClipCaps clipCaps
    {
        // None means no blending, extrapolation or speed change.
        get { return ClipCaps.None; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        return ScriptPlayable<SpineSkeletonFlipBehaviour>.Create(graph, template);
    }
}
