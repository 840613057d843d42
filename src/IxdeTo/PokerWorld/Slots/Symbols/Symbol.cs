/*
 * Displays one slot symbol as a UI Image whose sprite is looked up from the symbol's type and
 * state. Awake must run before SetSymbol, because it caches the Image and adds the CanvasGroup
 * that the later calls use. The INACTIVE state disables the image and zeroes the group's alpha,
 * while Flicker and AnimateOut tween that alpha with DOTween. A child Text, when one exists, shows
 * a debug number only while debug is on.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots.Symbols
{
    [RequireComponent(typeof(Image))]
    public class Symbol : MonoBehaviour
    {
        private Image m_Image;

        private Text m_DebugText;

        private CanvasGroup m_CanvasGroup;

        public Type type { get; private set; }
        public State state { get; private set; }

        private bool m_Debug;

        public bool debug
        {
            get { return m_Debug; }
            set
            {
                m_Debug = value;
                ToggleDebug(value);
            }
        }

        public void SetSymbol(Type type, State state = State.NORMAL)
        {
            this.type = type;
            this.state = state;

            UpdateSprite();
        }

        /// <summary>
        /// When debug is off, the text is cleared, so turning debug on later shows nothing until
        /// this is called again.
        /// </summary>
        public void SetDebugValue(int value)
        {
            if (m_DebugText == null)
                return;

            if (m_Debug)
            {
                m_DebugText.text = value.ToString();
            }
            else
            {
                m_DebugText.text = "";
            }
        }

        private void Awake()
        {
            m_Image = GetComponent<Image>();
            m_DebugText = GetComponentInChildren<Text>();
            // Added at runtime and set to ignore input and raycasts, so the symbol never
            // intercepts clicks.
            m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();
            m_CanvasGroup.interactable = false;
            m_CanvasGroup.blocksRaycasts = false;

            ToggleDebug(false);
        }

        private void ToggleDebug(bool state)
        {
            if (m_DebugText == null)
                return;

            m_DebugText.enabled = state;
        }

        private void UpdateSprite()
        {
            m_Image.enabled = state == State.INACTIVE ? false : true;
            m_CanvasGroup.alpha = state == State.INACTIVE ? 0 : 1;

            // Without a Controller instance, only visibility and alpha change and the previous
            // sprite stays.
            if (Controller.Instance != null)
                m_Image.sprite = Controller.Instance.symbolDictionary.GetSprite(type, state);
        }

        public void AnimateOut(float time)
        {
            transform.DOScale(1.0f, time).SetEase(Ease.InOutSine);
            m_CanvasGroup.DOFade(0.0f, time);
        }

        public void Flicker(float keepOnForSeconds)
        {
            StartCoroutine(FlickerRoutine(keepOnForSeconds));
        }

        /// <summary>
        /// Fades in over half the duration, waits the full duration from the start, then fades out
        /// over another half, for a total of 1.5 times the duration. For example, 2 s gives 1 s in,
        /// out starting at 2 s, gone at 3 s. The state stays HIGHLIGHTED afterwards.
        /// </summary>
        private System.Collections.IEnumerator FlickerRoutine(float keepOnForSeconds)
        {
            SetSymbol(type, State.HIGHLIGHTED);

            m_CanvasGroup.alpha = 0;
            m_CanvasGroup.DOFade(1, keepOnForSeconds / 2);

            yield return new WaitForSeconds(keepOnForSeconds);

            m_CanvasGroup.DOFade(0, keepOnForSeconds / 2);
        }
    }
}
