/*
 * Shows one chest reward. It picks the icon that matches the item's reward type, fills the name
 * and value text, and can animate itself in after a delay while spinning a sunburst. Awake caches
 * Fade and Transform, which every animation uses, and SetStartingValues hides and shrinks the
 * reward before each intro. Hide plays the exit animation and clears Animating at the end.
 * KillTweens stops the sunburst, fade and transform tweens so an owner can destroy the object.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using IxdeTo.PokerWorld.Items;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Chests {

    /// <summary>
    /// The CanvasGroup is required because Awake caches it as Fade for the fade animations.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class ChestVisualReward : MonoBehaviour {

        /// <summary>
        /// Show starts the intro coroutine only when this state is ANIMATING.
        /// </summary>
        [SerializeField] private ChestVisualRewardState m_State;

        /// <summary>
        /// One entry per reward type; GetVisual returns the first icon whose Type matches.
        /// </summary>
        [Space][SerializeField] private List<ChestVisualIcon> m_Icons;
        [Space(20.0f)][SerializeField] private Text m_RewardText;
        [SerializeField] private TextMeshProUGUI m_AmountText;
        [SerializeField] private CanvasGroup m_Sunburst;

        public Item Item { get; private set; }
        public ChestVisualIcon VisualIcon { get; private set; }
        public CanvasGroup Fade { get; set; }
        public RectTransform Transform { get; private set; }
        public bool Animating { get; set; }

        private void Awake() {
            Fade = GetComponent<CanvasGroup>();
            Transform = GetComponent<RectTransform>();

            SetStartingValues();
        }

        public void Show(Item item, float delay = 0.0f, bool showSunburst = false) {
            this.Item = item;

            for (int i = 0; i < m_Icons.Count; i++) {
                // Just to make sure no icons are active anymore
                m_Icons[i].gameObject.SetActive(false);
            }

            // GetVisual returns null when no icon has this type, and the VisualIcon calls below
            // expect a non-null result.
            var type = Singleton<ChestManager>.Instance.GetRewardType(item);
            VisualIcon = GetVisual(type);

            // Set display text
            if (m_RewardText != null) {
                if (type == RewardType.TICKETS && item.amount > 1) {
                // Append "S" to ticket names if there are more than 1 of them
                    m_RewardText.text = LanguageManager.GetText(item.name + "S").ToUpper();
                } else if (type == RewardType.AVATARS) {
                    // Avatar names are shown as stored, only uppercased, with no localization
                    // lookup.
                    m_RewardText.text = item.name.ToUpper();
                } else {
                    m_RewardText.text = LanguageManager.GetText(item.name).ToUpper();
                }
            }

            // Set visual value
            if (VisualIcon.UsesValueLabel) {
                // Only icons that use a value label receive the item amount.
                VisualIcon.SetValue(item.amount);
            }

            // A non-null item icon is passed on to the chosen visual icon.
            if (item.icon != null) {
                VisualIcon.SetIcon(item.icon);
            }
                
            if (m_State == ChestVisualRewardState.ANIMATING) {
                StartCoroutine(Animate(delay));
            }

            // Earlier sunburst tweens are killed and the rotation reset, so spins do not stack; it
            // then turns a full 360 degrees every 30 seconds, without end.
            if (showSunburst) {
                m_Sunburst.transform.DOKill(false);
                m_Sunburst.transform.localRotation = Quaternion.Euler(0, 0, 0);
                m_Sunburst.transform.DORotate(new Vector3(0, 0, 360), 30, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental);
            }
        }

        public void Hide() {
            StartCoroutine(AnimateOut());
        }

        /// <summary>
        /// Failures are logged instead of thrown: a missing type logs a MissingReferenceException
        /// and returns null.
        /// </summary>
        public ChestVisualIcon GetVisual(RewardType type) {
            try {
                var visual = m_Icons.Find(x => x.Type == type);
                if (visual != null) {
                    return visual;
                } else {
                    throw new MissingReferenceException("Could not find the icon by the given type.");
                }
            } catch (System.Exception ex) {
                Debug.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Resets to hidden, waits the delay, then scales to 1, rises to y 485 and fades in. After
        /// 0.1 seconds more, the reward text moves from 260 to 310 and fades in. Animating stays
        /// true until AnimateOut finishes.
        /// </summary>
        private IEnumerator Animate(float delay) {
            SetStartingValues();
            Animating = true;
            yield return new WaitForSeconds(delay);

            Transform.DOScale(1.0f, 0.33f).SetEase(Ease.OutExpo);
            Transform.DOAnchorPosY(485.0f, 0.33f).SetEase(Ease.OutExpo);
            Fade.DOFade(1.0f, 0.05f);
                
            yield return new WaitForSeconds(0.1f);

            if (m_RewardText != null) {
                m_RewardText.transform.DOLocalMoveY(310.0f, 0.33f).SetEase(Ease.OutExpo);
                m_RewardText.DOFade(1.0f, 0.2f);
            }
        }

        private IEnumerator AnimateOut() {
            // After 0.1 seconds the reward rises to y 585, 100 units above where the intro ends,
            // then shrinks to 0.6 and fades out. The sunburst is stopped only after those
            // 0.33-second tweens end.
            yield return new WaitForSeconds(0.1f);

            Transform.DOAnchorPosY(585.0f, 0.33f).SetEase(Ease.OutExpo);
            Transform.DOScale(0.6f, 0.33f).SetEase(Ease.OutCirc);
            Fade.DOFade(0.0f, 0.33f).SetEase(Ease.OutExpo);

            yield return new WaitForSeconds(0.33f);
            m_Sunburst.transform.DOKill(false);
            Animating = false;
        }

        private void SetStartingValues() {
            Fade.alpha = 0.0f;
            if (m_RewardText != null) {
                // A zero-duration fade makes the text transparent at once.
                m_RewardText.DOFade(0.0f, 0.0f);
                m_RewardText.transform.localPosition = new Vector3(0.0f, 260.0f);
            }
            Transform.localScale = Vector3.zero;
            Transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// ChestItemSummary calls this before Destroy, so no tween is left targeting a destroyed
        /// object.
        /// </summary>
        public void KillTweens() {
            m_Sunburst.transform.DOKill(false);
            Fade.DOKill(false);
            transform.DOKill(false);
        }
    }
}
