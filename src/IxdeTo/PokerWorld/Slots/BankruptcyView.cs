/*
 * Shows a bankruptcy panel when the bankrupt event fires and hides it when the user is no longer
 * bankrupt. Showing fades the canvas group in and runs a coroutine that staggers the title,
 * description and button into place. Hiding stops that coroutine and fades the group out. Both
 * paths first reset the elements to their offset start state through SetEnabled.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// Bankruptcy view
    /// </summary>
    public class BankruptcyView : MonoBehaviour
    {
        private CanvasGroup m_CanvasGroup;
        [SerializeField] private Text m_Title, m_Description;
        [SerializeField] private Button m_Button;

        private Vector2 m_TitleDefaultPosition, m_DescriptionDefaultPosition;
        private Coroutine m_AnimateInRoutine;
        
        private void Awake()
        {
            m_CanvasGroup = GetComponent<CanvasGroup>();

            // The layout positions must be cached before SetEnabled below moves the texts 50 units
            // down, or the animation would target the shifted positions.
            m_TitleDefaultPosition = m_Title.rectTransform.localPosition;
            m_DescriptionDefaultPosition = m_Description.rectTransform.localPosition;
            
            // Hides at once with no fade at startup.
            SetEnabled(false,false);
            
            Events.OnUserBankrupt += Show;
            Events.OnUserNoLongerBankrupt += Hide;
        }

        private void OnDestroy()
        {
            Events.OnUserBankrupt -= Show;
            Events.OnUserNoLongerBankrupt -= Hide;
        }

        /// <summary>
        /// Show this view
        /// </summary>
        public void Show()
        {
            SetEnabled(true,true);
            KillAnimations();
            // Keeping the handle lets Hide or a repeated Show stop the staged steps part way.
            m_AnimateInRoutine = StartCoroutine(AnimateIn());
        }
        
        /// <summary>
        /// Hide this view
        /// </summary>
        public void Hide()
        {
            KillAnimations();
            SetEnabled(false, true);
        }

        /// <summary>
        /// Kills all the DOTween animations
        /// </summary>
        private void KillAnimations()
        {
            m_Title.DOKill();
            m_Description.DOKill();
            m_Button.DOKill();
            // Stopping the coroutine keeps its remaining delayed steps from tweening elements
            // after a Hide.
            if (m_AnimateInRoutine != null)
            {
                StopCoroutine(m_AnimateInRoutine);
                m_AnimateInRoutine = null;
            }
        }

        private IEnumerator AnimateIn()
        {
            m_Title.DOFade(1, .2f);
            m_Title.transform.DOLocalMoveY(m_TitleDefaultPosition.y, .5f).SetEase(Ease.OutExpo);
            
            // Each 0.3 s wait staggers the next element, so the title, description and button
            // arrive one after another.
            yield return new WaitForSeconds(.3f);
            
            m_Description.DOFade(1, .2f);
            m_Description.transform.DOLocalMoveY(m_DescriptionDefaultPosition.y, .5f).SetEase(Ease.OutExpo);

            yield return new WaitForSeconds(.3f);
            
            // OutBack overshoots slightly past scale 1 before settling.
            m_Button.transform.DOScale(1, .5f).SetEase(Ease.OutBack);
        }

        private void SetDefaultPositions()
        {
            // The texts start 50 units below their cached positions and fully transparent, and the
            // button at zero scale; AnimateIn tweens from this state.
            float cutUpAmount = 50;
            
            m_Title.color = new Color(m_Title.color.r, m_Title.color.g, m_Title.color.b, 0);
            m_Title.transform.localPosition = new Vector2(m_TitleDefaultPosition.x, m_TitleDefaultPosition.y - cutUpAmount);
            
            m_Description.color = new Color(m_Description.color.r, m_Description.color.g, m_Description.color.b, 0);
            m_Description.transform.localPosition = new Vector2(m_DescriptionDefaultPosition.x, m_DescriptionDefaultPosition.y - cutUpAmount);

            m_Button.transform.localScale = Vector2.zero;
        }
        
        private void SetEnabled(bool enabled, bool animateFade)
        {
            SetDefaultPositions();
            
            // Interaction and raycast blocking switch at once, so a fading-out panel stops
            // catching clicks immediately; only the alpha animates over 0.2 s.
            m_CanvasGroup.interactable = enabled;
            m_CanvasGroup.blocksRaycasts = enabled;

            float targetAlpha = enabled ? 1 : 0;
            
            if (animateFade)
            {
                m_CanvasGroup.DOKill();
                m_CanvasGroup.DOFade(targetAlpha, .2f);
            }
            else
            {
                m_CanvasGroup.alpha = targetAlpha;
            }
        }

        /// <summary>
        /// Button to show menu when press
        /// </summary>
        public void GetChipsPressed()
        {
            MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "notEnoughChipsMenu");
        }
    }
}
