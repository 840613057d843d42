// Stand-in for DOTween (DG.Tweening): the enums and value types its API takes (Ease, LoopType, RotateMode, PathType, PathMode, Color2).
using UnityEngine;

namespace DG.Tweening
{
    // Numbered as DOTween serializes them (0 is Unset there).
    public enum Ease
    {
        Linear = 1, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Full3D, Sidescroller2D }

    public struct Color2
    {
        public Color ca, cb;
        public Color2(Color ca, Color cb) { this.ca = ca; this.cb = cb; }
    }
}
