/*
 * Scrolls a line of text horizontally in an endless loop inside a fixed-width view. Initialize
 * writes the text, prefixed by the divider, into every display text and starts a coroutine that
 * measures the laid-out width, optionally slides the content in from the right edge, fades it in,
 * then tweens the content holder left by the text width plus left padding, repeating forever. Stop
 * kills the tweens and coroutines, resets the position and clears the texts; Awake and OnDestroy
 * both call it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// Horizontal scrolling text view
    /// </summary>
    public class ScrollingText : MonoBehaviour
    {
        [Space]
        [SerializeField] private List<Text> m_DisplayTexts = new List<Text>();
        [SerializeField] private RectTransform m_ContentHolder;
        [SerializeField] private HorizontalLayoutGroup m_LayoutGroup;
        [SerializeField] private CanvasGroup m_CanvasGroup;
        private float m_ScrollSpeed = 150f;

        private float m_ViewWidth;
        private float m_TextWidth;
        
        private string m_CurrentlyDisplaying = "";
        private bool m_StartFromOutOfView;

        private void Awake()
        {
            var rectTransform = (RectTransform)transform;

            // The view width is read once here and later used as the out-of-view start offset.
            m_ViewWidth = rectTransform.rect.width;

            Stop();
        }
 
        private void OnDestroy()
        {
            Stop();
        }

        /// <summary>
        /// Initialize scrolling and start animation
        /// </summary>
        /// <param name="textToDisplay">String to display</param>
        /// <param name="divider">A string to put between words</param>
        public void Initialize(string textToDisplay, string divider, bool allUpperCase = true)
        {
            if (m_DisplayTexts == null || m_DisplayTexts.Count == 0)
                return;

            if (string.IsNullOrEmpty(textToDisplay))
                return;

            // A repeat of the text already shown, ignoring case, leaves the running scroll
            // untouched; Stop clears the stored text, so a call after Stop passes this check.
            if (m_CurrentlyDisplaying.ToUpper() == textToDisplay.ToUpper())
                return;

            Stop();

            m_CurrentlyDisplaying = textToDisplay;

            for (int i = 0; i < m_DisplayTexts.Count; i++)
            {
                // Every text gets the same string, so measuring only the first one gives the width
                // for all.
                m_DisplayTexts[i].text = divider + " " + (allUpperCase ? textToDisplay.ToUpper() : textToDisplay);
            }

            StartCoroutine(Scrolling(m_StartFromOutOfView));
        }
 
        /// <summary>
        /// Starts the movement coroutine for the text
        /// </summary>
        /// <param name="startFromOutOfView">Should texs start from out of view</param>
        private IEnumerator Scrolling(bool startFromOutOfView)
        {
            // Hidden while the layout is measured.
            m_CanvasGroup.alpha = 0;
            
            yield return StartCoroutine(GetTextWidth());

            if (startFromOutOfView)
            {
                yield return StartCoroutine(ScrollToBeginning());
            }

            FadeIn(.25f);
            
            m_ContentHolder.anchoredPosition = new Vector2(0, m_ContentHolder.anchoredPosition.y);
            // The loop target is the negative of the text width plus left padding; width 450 and
            // padding 30 give -480, which at 150 units per second takes 3.2 s, after which
            // SetLoops(-1) jumps back to 0 and repeats.
            float moveTowards = -m_TextWidth + -m_LayoutGroup.padding.left;
            
            m_ContentHolder.DOAnchorPosX(moveTowards, GetScrollDuration(moveTowards, true)).SetEase(Ease.Linear).SetLoops(-1);
        }

        private IEnumerator ScrollToBeginning()
        {
            ResetScroll(m_StartFromOutOfView);
            
            var animationTime = GetScrollDuration(m_ViewWidth, true);
            
            m_ContentHolder.DOAnchorPosX(0, animationTime).SetEase(Ease.Linear);
            
            yield return new WaitForSeconds(animationTime);
        }

        private void FadeIn(float time)
        {
            m_CanvasGroup.alpha = 0;
            m_CanvasGroup.DOFade(1, time).SetEase(Ease.Linear);
        }

        private float GetScrollDuration(float moveTowards, bool useMichaelsFormula = true)
        {
            // Either branch divides the absolute distance by m_ScrollSpeed, so 300 units take 2
            // seconds.
            if(useMichaelsFormula)
                return Mathf.Abs(moveTowards) * (1f / m_ScrollSpeed);
            else
                return Mathf.Abs(moveTowards) / m_ScrollSpeed;
        }
        
        private IEnumerator GetTextWidth()
        {
            // Forcing a canvas update and waiting for the end of the frame lets the layout size
            // the text before its width is read.
            Canvas.ForceUpdateCanvases();

            yield return new WaitForEndOfFrame();

            m_TextWidth = m_DisplayTexts[0].rectTransform.rect.width;

            yield return new WaitForEndOfFrame();
        }
 
        /// <summary>
        /// Stops scrolling
        /// </summary>
        public void Stop()
        {
            m_ContentHolder.DOKill();
            // Passing true completes the fade before killing it, so the group ends at the fade's
            // target alpha rather than stopping midway.
            m_CanvasGroup.DOKill(true);
            StopAllCoroutines();
            
            ResetScroll(m_StartFromOutOfView);
            ClearTexts();
            m_CurrentlyDisplaying = "";
        }

        /// <summary>
        /// Resets the scroll position, before or outside the view
        /// </summary>
        /// <param name="resetOutOfView">Should we move out of the view</param>
        public void ResetScroll(bool resetOutOfView)
        {
            // With resetOutOfView the content sits one view width to the right, outside the view;
            // otherwise at 0.
            m_ContentHolder.anchoredPosition = new Vector2(resetOutOfView ? m_ViewWidth : 0, m_ContentHolder.anchoredPosition.y);
        }
        
        /// <summary>
        /// Clears all ui.text components
        /// </summary>
        public void ClearTexts()
        {
            if (m_DisplayTexts == null || m_DisplayTexts.Count == 0)
                return;

            for (int i = 0; i < m_DisplayTexts.Count; i++)
            {
                m_DisplayTexts[i].text = "";
            }
        }
    }
}
