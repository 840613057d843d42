// Stand-in for community UI scripts: Unity UI Extensions (UnityEngine.UI.Extensions TextPic, UI_InfiniteScroll) and ScrollRectEx.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// A ScrollRect that hands drags across its scroll axis to a parent scroll; no drags arrive here, so it is a ScrollRect.
public class ScrollRectEx : ScrollRect { }

namespace UnityEngine.UI.Extensions
{
    // A Text with inline pictures and links; onHrefClick carries a clicked link's name (no clicks arrive here).
    public class TextPic : Text
    {
        [Serializable] public class HrefClickEvent : UnityEvent<string> { }
        public HrefClickEvent onHrefClick { get; set; } = new HrefClickEvent();
    }

    // Makes the ScrollRect on its object endless: an item that scrolls more than half the list's length away from the view's
    // centre moves to the other end. Init turns off the content's layout group and size fitter, which would undo the moves.
    public class UI_InfiniteScroll : MonoBehaviour
    {
        ScrollRect m_ScrollRect;
        readonly List<RectTransform> m_Items = new List<RectTransform>();
        float m_Length;
        bool m_Vertical;

        public void Init()
        {
            m_ScrollRect = GetComponent<ScrollRect>();
            if (m_ScrollRect == null || m_ScrollRect.content == null) { Debug.LogError("UI_InfiniteScroll: no ScrollRect with content on " + name); return; }
            RectTransform content = m_ScrollRect.content;
            m_Vertical = m_ScrollRect.vertical;
            LayoutGroup layout = content.GetComponent<LayoutGroup>();
            float spacing = layout is HorizontalOrVerticalLayoutGroup g ? g.spacing : 0f;
            if (layout != null) layout.enabled = false;
            ContentSizeFitter fitter = content.GetComponent<ContentSizeFitter>();
            if (fitter != null) fitter.enabled = false;
            m_Items.Clear();
            m_Length = 0f;
            foreach (Transform child in content)
            {
                var item = (RectTransform)child;
                m_Items.Add(item);
                m_Length += (m_Vertical ? item.rect.height : item.rect.width) + spacing;
            }
        }

        void LateUpdate()
        {
            if (m_ScrollRect == null || m_Length <= 0f) return;
            int axis = m_Vertical ? 1 : 0;
            RectTransform view = m_ScrollRect.viewport != null ? m_ScrollRect.viewport : (RectTransform)m_ScrollRect.transform;
            float centre = view.rect.center[axis];
            foreach (RectTransform item in m_Items)
            {
                if (item == null) continue;
                float offset = view.InverseTransformPoint(item.position)[axis] - centre;
                if (Mathf.Abs(offset) <= m_Length / 2f) continue;
                Vector3 p = item.localPosition;
                p[axis] -= Mathf.Round(offset / m_Length) * m_Length;
                item.localPosition = p;
            }
        }
    }
}
