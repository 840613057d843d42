// Stand-in for the Unity engine's uGUI controls (UnityEngine.UI Selectable, Button, Toggle, ToggleGroup, Slider, Dropdown, InputField, ScrollRect): values and events, no input or layout.
// Fields behind properties with behaviour are named m_<property>, so the asset loader sets them directly and raises no event, as Unity's loading does.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        protected override void Awake() { if (targetGraphic == null) targetGraphic = GetComponent<Graphic>(); }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool m_isOn;
        ToggleGroup m_group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group { get { return m_group; } set { SetToggleGroup(value, true); } }

        // In a group that can't be all off, switching off the one toggle that is on is refused; switching one on turns the others off.
        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value) return;
                m_isOn = value;
                if (m_group != null && m_group.isActiveAndEnabled && IsActive() && (m_isOn || !m_group.AnyTogglesOn() && !m_group.allowSwitchOff))
                {
                    m_isOn = true;
                    m_group.NotifyToggleOn(this);
                }
                // Unity's Toggle also fades its checkmark graphic in or out at this point; this
                // stub has no such graphic, so nothing visible changes.
                onValueChanged.Invoke(m_isOn);
            }
        }

        void SetToggleGroup(ToggleGroup newGroup, bool setMember)
        {
            if (m_group != null) m_group.UnregisterToggle(this);
            if (setMember) m_group = newGroup;
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (m_isOn) newGroup.NotifyToggleOn(this);
            }
        }

        protected override void OnEnable() { SetToggleGroup(m_group, false); }
        protected override void OnDisable() { SetToggleGroup(null, false); }
    }

    public class ToggleGroup : UIBehaviour
    {
        [NonSerialized] readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }

        internal void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        internal void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
        internal bool AnyTogglesOn() { return m_Toggles.Exists(t => t.isOn); }
        /// <summary>
        /// There is no check that the toggle is registered with this group, unlike Unity's
        /// ToggleGroup, which throws an ArgumentException for one that is not.
        /// </summary>
        internal void NotifyToggleOn(Toggle toggle) { foreach (Toggle t in m_Toggles.ToArray()) if (t != toggle) t.isOn = false; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float m_minValue, m_maxValue = 1f, m_value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public bool wholeNumbers { get; set; }
        public float minValue { get { return m_minValue; } set { m_minValue = value; Set(m_value); } }
        public float maxValue { get { return m_maxValue; } set { m_maxValue = value; Set(m_value); } }
        public float value { get { return wholeNumbers ? Mathf.Round(m_value) : m_value; } set { Set(value); } }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, m_minValue, m_maxValue);
            if (wholeNumbers) v = Mathf.Round(v);
            if (m_value == v) return;
            m_value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [Serializable]
        public class OptionData
        {
            public string text { get; set; }
        }
        int m_value;

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public Text captionText { get; set; }
        public int value
        {
            get { return m_value; }
            set
            {
                if (value == m_value || options.Count == 0) return;
                m_value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_value);
            }
        }

        public void AddOptions(List<OptionData> options) { this.options.AddRange(options); RefreshShownValue(); }
        // As Unity 2017's uGUI Dropdown does: clearing the options keeps the value (the caption shows it clamped to the options).
        public void ClearOptions() { options.Clear(); RefreshShownValue(); }
        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = options.Count > 0 ? options[Mathf.Clamp(m_value, 0, options.Count - 1)].text : "";
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        string m_text = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public Text textComponent { get; set; }
        public int caretWidth { get; set; } = 1;
        // The label (textComponent) shows what was entered.
        public string text
        {
            get { return m_text; }
            set
            {
                // Unlike Unity's InputField, no character limit or content-type validation trims
                // the text here, and the label gets the text as it is, where Unity masks a
                // password field's text.
                value = value ?? "";
                if (m_text == value) return;
                m_text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        /// <summary>
        /// Nothing here moves the content by this velocity or lets it decay, unlike Unity's
        /// ScrollRect, whose inertia scrolls and slows the content each frame.
        /// </summary>
        public Vector2 velocity { get; set; }

        public void StopMovement() { velocity = Vector2.zero; }

        // As Unity's ScrollRect does before it reads its content (EnsureLayoutHasRebuilt), the layout under it is brought up to date.
        protected virtual void LateUpdate() { foreach (HorizontalLayoutGroup g in GetComponentsInChildren<HorizontalLayoutGroup>()) g.SetLayoutHorizontal(); }
        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

        // Unity's formulas over the content's bounds in the view, taken from their sizes and positions as they stand (no layout runs).
        bool Bounds(int axis, out float viewMin, out float hidden, out float contentMin)
        {
            viewMin = hidden = contentMin = 0f;
            if (content == null) return false;
            RectTransform view = viewport != null ? viewport : (RectTransform)transform;
            Rect v = view.rect, c = content.rect;
            float scale = content.localScale[axis];
            viewMin = v.min[axis];
            // The content's rotation is not taken into account, unlike Unity, which takes the
            // bounds of the content's world corners in the view's space.
            contentMin = view.InverseTransformPoint(content.position)[axis] + c.min[axis] * scale;
            // This can go below zero, while Unity first pads content smaller than the view out to
            // the view's size around the content's pivot.
            hidden = c.size[axis] * scale - v.size[axis];
            return true;
        }

        float GetNormalizedPosition(int axis)
        {
            if (!Bounds(axis, out float viewMin, out float hidden, out float contentMin)) return 0f;
            if (hidden <= 0f) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        void SetNormalizedPosition(float value, int axis)
        {
            if (!Bounds(axis, out float viewMin, out float hidden, out float contentMin)) return;
            float delta = viewMin - value * hidden - contentMin;
            if (Mathf.Abs(delta) <= 0.01f) return;
            Vector3 p = content.localPosition;
            p[axis] += delta;
            content.localPosition = p;
            Vector2 vel = velocity;
            vel[axis] = 0f;
            velocity = vel;
        }
    }
}
