/*
 * Animates the backdrop and glow images with DOTween in step with slot events: an intro on engine
 * start, a pulsing glow while spinning, and a glow level set by the win results. Handlers
 * subscribe in Awake and unsubscribe in OnDestroy. Each glow handler kills running glow tweens
 * first, so the endless spin loop stops before a new fade begins.
 */
using System.Collections.Generic;
using DG.Tweening;
using IxdeTo.PokerWorld.Slots.Responses;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// View for background
    /// </summary>
    public class BackgroundView : MonoBehaviour
    {
        [SerializeField] private RectTransform m_BackdropRect;
        [SerializeField] private Image m_Backdrop, m_Glow;
        
        private void Awake()
        {
            Events.OnEngineStart += StartupAnimation;
            Events.OnSpin += SpinningAnimation;
            Events.OnShowWinnings += WinAnimation;
            Events.OnWinningAnimationCompleted += WinAnimationDone;
        }
        
        private void OnDestroy()
        {
            Events.OnEngineStart -= StartupAnimation;
            Events.OnSpin -= SpinningAnimation;
            Events.OnShowWinnings -= WinAnimation;
            Events.OnWinningAnimationCompleted -= WinAnimationDone;
        }

        private void StartupAnimation(InitResponseModel obj)
        {
            // Zero-duration tweens snap to 100 units left and fully transparent before the
            // 1-second slide back and the fades that start after 0.5 s.
            m_BackdropRect.DOAnchorPosX(-100f, 0, true);
            m_Backdrop.DOFade(0f, 0);
            m_Glow.DOFade(0f, 0);
            
            m_BackdropRect.DOAnchorPosX(0f, 1f, true).SetEase(Ease.OutQuad);
            m_Backdrop.DOFade(.6f, .2f).SetDelay(.5f);
            m_Glow.DOFade(.5f, .5f).SetDelay(.5f);
        }

        private void SpinningAnimation(SpinResponseModel obj)
        {
            m_Glow.DOKill();

            // Dims to 0.1, then pulses between 0.1 and 0.5 with no end until a later handler calls
            // DOKill.
            m_Glow.DOFade(.1f, .5f).OnComplete(() =>
            {
                m_Glow.DOFade(.5f, .5f).SetLoops(-1, LoopType.Yoyo);
            });
        }
        
        private void WinAnimation(List<LinePayoutInfo> obj)
        {
            m_Glow.DOKill();
            // An empty list restores the resting 0.5 glow; any paying line raises it to full.
            m_Glow.DOFade(obj.Count > 0 ? 1 : .5f, .2f).SetEase(Ease.OutExpo);
        }

        private void WinAnimationDone()
        {
            m_Glow.DOKill();
            m_Glow.DOFade(.5f, .2f);
        }
    }
}
