/*
 * Pops up a colored currency amount. Init formats the amount, tints the glow image and a darker
 * outline from a SwooshColor, then runs a coroutine. The coroutine fades the amount in with an
 * elastic scale, shrinks it back and fades it out. Awake starts the CanvasGroup at alpha 0, and
 * KillTweens cancels the group and transform tweens at each Init and on destroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
    [RequireComponent(typeof(CanvasGroup))]
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(Image))]
    public class WinAmountText : MonoBehaviour
    {
        private float m_MinPosX = -140;
        private float m_MaxPosX = 60;

        private CanvasGroup m_CanvasGroup;
        private RectTransform m_Transform;
        private Image m_Glow;
        private Outline m_Outline;

        [SerializeField]
        private Text m_Amount;

        [SerializeField]
        private AnimationCurve m_Curve;

        #region MonoBehaviour

        private void Awake()
        {
            m_CanvasGroup = GetComponent<CanvasGroup>();
            m_Transform = GetComponent<RectTransform>();
            m_Glow = GetComponent<Image>();
            // The Outline comes from the amount Text, so that Text needs an Outline component for
            // SetColor to work.
            m_Outline = m_Amount.GetComponent<Outline>();

            m_CanvasGroup.alpha = 0;
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
            KillTweens();
        }

        #endregion

        public void Init(SwooshColor color, long amount, float delay = 0.1f)
        {
            KillTweens();
            m_Amount.text = UITools.StringFormatCurrency(amount);
            SetColor(GetColor(color));
            SetDefaultValues();
            // Animate's first step runs synchronously inside StartCoroutine, so it immediately
            // replaces the defaults with scale 0.9 and alpha 0.
            StartCoroutine(Animate());
        }

        /// <summary>
        /// Timeline: after a 0.1 s wait, the amount fades in over 0.15 s and scales elastically
        /// toward 1. At 0.43 s, that scale tween is replaced by a shrink to 0.9 over 0.5 s. At 0.63
        /// s, a 0.2 s fade-out starts, so the amount is invisible at about 0.83 s.
        /// </summary>
        private System.Collections.IEnumerator Animate()
        {
            m_Transform.localScale = new Vector2(0.9f, 0.9f);
            m_CanvasGroup.alpha = 0;

            yield return new WaitForSeconds(0.1f);

            m_CanvasGroup.DOFade(1.0f, 0.15f).SetEase(Ease.Linear);
            m_Transform.DOScale(1.0f, 0.66f).SetEase(Ease.OutElastic);

            yield return new WaitForSeconds(0.33f);

            // Stops the 0.66 s elastic tween partway, so the two scale tweens do not compete for
            // the same transform.
            m_Transform.DOKill();
            m_Transform.DOScale(0.9f, 0.5f).SetEase(Ease.OutSine);

            yield return new WaitForSeconds(0.2f);

            m_CanvasGroup.DOFade(0, 0.2f).SetEase(Ease.Linear);
        }

        private void KillTweens()
        {
            m_CanvasGroup.DOKill();
            m_Transform.DOKill();
        }

        #region Default Values
        private void SetDefaultValues()
        {
            m_Transform.gameObject.transform.localScale = Vector2.zero;
            m_CanvasGroup.alpha = 1.0F;
        }
        #endregion

        #region Color
        private void SetColor(Color color)
        {
            float outlineFactor = 0.85f;

            m_Glow.color = color;
            // Each channel is multiplied by 0.85 at full alpha. For example, Yellow (1, 0.776, 0)
            // gives an outline of about (0.85, 0.66, 0).
            m_Outline.effectColor = new Color(Mathf.Clamp01(color.r * outlineFactor), Mathf.Clamp01(color.g * outlineFactor), Mathf.Clamp01(color.b * outlineFactor));
        }

        /// <summary>
        /// Maps each SwooshColor to byte RGB values scaled to 0..1; any other value falls back to
        /// white.
        /// </summary>
        private Color GetColor(SwooshColor color)
        {
            switch (color)
            {
                case SwooshColor.Red:
                    return new Color(Convert01(245.0f), Convert01(25.0f), Convert01(75.0f));
                case SwooshColor.Yellow:
                    return new Color(Convert01(255.0f), Convert01(198.0f), Convert01(0.0f));
                case SwooshColor.Blue:
                    return new Color(Convert01(0.0f), Convert01(204.0f), Convert01(255.0f));
                case SwooshColor.Green:
                    return new Color(Convert01(94.0f), Convert01(211.0f), Convert01(0.0f));
                default:
                    return Color.white;
            }
        }

        /// <summary>
        /// Converts a 0..255 channel to 0..1; for example, 204 gives 0.8.
        /// </summary>
        private float Convert01(float value)
        {
            return value / 255;
        }
        #endregion
    }
}
