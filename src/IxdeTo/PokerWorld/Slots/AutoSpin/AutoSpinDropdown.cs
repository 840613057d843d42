/*
 * Builds a collapsible list of auto-spin choices and opens or closes it by tweening the height of
 * its RectTransform. Initialize creates one item per value, then the GetHeight coroutine lets the
 * ContentSizeFitter lay the list out, records the full height and collapses the list to zero. Show
 * and Hide switch the height between that stored value and zero and keep the width. IsOpen makes
 * repeated calls do nothing. A press on any item, reported through the shared Events hub, closes
 * the list with animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots.AutoSpin {
    public class AutoSpinDropdown : MonoBehaviour {
        [SerializeField] private AutoSpinDropdownItem m_ItemPrefab = null;
        [SerializeField] private RectTransform m_RectTransform = null;
        [SerializeField] private ContentSizeFitter m_ContentSizeFitter = null;

        /// <summary>
        /// Invoked on every Hide that actually closes the list, including the instant close at the
        /// end of Initialize.
        /// </summary>
        [SerializeField, FormerlySerializedAs("onHide")] private ButtonClickedEvent m_OnHide = new ButtonClickedEvent();

        public ButtonClickedEvent onHide {
            get { return m_OnHide; }
            set { m_OnHide = value; }
        }

        /// <summary>
        /// Stays 0 until GetHeight finishes, so a Show before then opens the list to zero height.
        /// </summary>
        private float m_DropdownHeight;

        public bool IsOpen { get; private set; }

        private void Awake() {

            Events.OnAutoSpinDropdownItemPressed += OnAutoSpinDropdownItemPressed;

        }

        private void OnDestroy() {

            Events.OnAutoSpinDropdownItemPressed -= OnAutoSpinDropdownItemPressed;

        }

        /*=================================================================*\
		*  Methods
		\*=================================================================*/
        #region Methods

        public void Initialize(List<int> dropdownValues) {

            //Sort values to be sure they appear in descending order
            dropdownValues.Sort();
            // Sorting and then reversing reorders the caller's own list in place into descending
            // order. For example, 10, 50, 25 becomes 50, 25, 10, so the items are created largest
            // first.
            dropdownValues.Reverse();

            //Generate items
            for (int i = 0; i < dropdownValues.Count; i++) {
                AutoSpinDropdownItem item = Instantiate(m_ItemPrefab, transform, false);
                item.SetValue(dropdownValues[i]);
            }

            //Initialize in an open-manner for generation
            StartCoroutine(GetHeight(() => { IsOpen = true; Hide(false); }));
        }

        /// <summary>
        /// The first end-of-frame wait lets the fitter size the list to its items. Vertical fitting
        /// is then switched off so that Show and Hide can set sizeDelta.y without the fitter
        /// overriding it. The second wait lets the layout settle before the height is read.
        /// </summary>
        private IEnumerator GetHeight(Action onComplete = null) {

            //Wait for content-size fitter to generate therefore calculating transform
            yield return new WaitForEndOfFrame();

            //Disable content size fitter to maintain width size of menu but lose out on height updates
            m_ContentSizeFitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;

            //Wait again
            yield return new WaitForEndOfFrame();

            m_DropdownHeight = m_RectTransform.rect.height;

            //Invoke if specified
            onComplete?.Invoke();

        }

        public void Show(bool animate) {
            if (IsOpen) {
                return; //Already open
            }

            IsOpen = true;

            //Determine new size delta
            Vector2 newSizeDelta = new Vector2(m_RectTransform.sizeDelta.x, m_DropdownHeight);

            SetSizeDelta(newSizeDelta, animate);
        }

        public void Hide(bool animate) {
            // Because Hide returns early when the list is closed, Initialize sets IsOpen to true
            // first, so that this first Hide collapses the list and raises onHide.
            if (!IsOpen) { return; } //Already closed

            IsOpen = false;

            m_OnHide.Invoke();

            //Determine new size delta - minus all height
            Vector2 newSizeDelta = new Vector2(m_RectTransform.sizeDelta.x, 0);

            SetSizeDelta(newSizeDelta, animate);
        }

        private void SetSizeDelta(Vector2 sizeDelta, bool animate) {
            if (animate) {
                // Any running size tween is killed first, so an opening tween and a closing tween
                // never drive the height at the same time. The new tween runs for 0.5 seconds with
                // an InOutExpo ease.
                m_RectTransform.DOKill();
                m_RectTransform.DOSizeDelta(sizeDelta, 0.5f).SetEase(Ease.InOutExpo);
            }
            else {
                m_RectTransform.sizeDelta = sizeDelta;
            }
        }
        #endregion

        /*=================================================================*\
		*  Events
		\*=================================================================*/
        #region Events

        private void OnAutoSpinDropdownItemPressed(int value) {
            // The pressed value is ignored here; any item press closes the list.
            Hide(true);
        }
        #endregion

        /*=================================================================*\
		*  Types
		\*=================================================================*/
        #region Types
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        #endregion

    }
}
