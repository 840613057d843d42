// Stand-in for the Unity engine's uGUI layout (UnityEngine.UI layout groups, LayoutElement, ContentSizeFitter, LayoutRebuilder, CanvasScaler): settings, and a horizontal group's placement of its children along x.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        void LateUpdate() { SetLayoutHorizontal(); }

        // Unity's layout pass along x, which code reads back (e.g. a carousel's nearest child): active children side by side
        // from the left padding, each as wide as its LayoutElement.minWidth (else its own width), spacing between.
        public void SetLayoutHorizontal()
        {
            float x = ((RectTransform)transform).rect.xMin + padding.left;
            foreach (Transform t in transform)
            {
                if (!t.gameObject.activeSelf || !(t is RectTransform r)) continue;
                LayoutElement e = r.GetComponent<LayoutElement>();
                float w = e != null && e.minWidth >= 0f ? e.minWidth : r.sizeDelta.x;
                r.anchoredPosition = new Vector2(x + w * r.pivot.x, r.anchoredPosition.y);
                x += w + spacing;
            }
        }
    }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode verticalFit { get; set; }
    }

    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    public class CanvasScaler : UIBehaviour { }
}
