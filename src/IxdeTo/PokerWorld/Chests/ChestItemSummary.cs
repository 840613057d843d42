/*
 * Shows a summary screen of the items received from a chest. ShowSummary creates one visual per
 * item from a hidden prefab and starts ShowAnimated, which brings in the title, then each item,
 * then a pulsing tap-to-continue subtitle. CloseSummary accepts a tap only after that coroutine
 * has finished. CloseRoutine then spawns currency particles and raises the static closed event.
 * Disabling the object kills the looping subtitle tweens and destroys the spawned visuals.
 */
using System.Collections;
using System.Collections.Generic;
using IxdeTo.PokerWorld.Items;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace IxdeTo.PokerWorld.Chests {

    public class ChestItemSummary : MonoBehaviour {

        [SerializeField] private Text m_Title;
        private RectTransform m_TitleTransform;

        [SerializeField] private Text m_HoldSubtitle;
        private Shadow m_HoldShadow;
        private RectTransform m_HoldSubtitleTransform;
        /// <summary>
        /// Added to each visual's anchored y when spawning currency particles, so they start above
        /// the icon.
        /// </summary>
        private float m_ParticleSpawnOffsetY = 50.0f;
        /// <summary>
        /// Resting shadow offset of the subtitle; the looping tween moves the shadow between this
        /// value and zero.
        /// </summary>
        private float m_ShadowOffsetY = -5.0f;

        [SerializeField] private Transform m_Holder;
        [SerializeField] private ChestVisualReward m_VisualPrefab;
        private List<ChestVisualReward> m_Visuals = new List<ChestVisualReward>();

        /// <summary>
        /// Raised when the summary closes, and after the half-second particle delay if any chips or
        /// tickets were shown.
        /// </summary>
        public static System.Action OnChestSummaryClosed;
        /// <summary>
        /// Stays false until ShowAnimated completes, and is reset after one close, so repeated taps
        /// start only one close routine.
        /// </summary>
        private bool m_CanCloseSummary = false;

        private void Awake() {
            m_TitleTransform = m_Title.GetComponent<RectTransform>();
            m_HoldSubtitleTransform = m_HoldSubtitle.GetComponent<RectTransform>();
            m_HoldShadow = m_HoldSubtitle.GetComponent<Shadow>();
        }

        public void ShowSummary(List<Item> items) {
            m_Title.text = LanguageManager.GetText("SUMMARY").ToUpper();
            m_HoldSubtitle.text = LanguageManager.GetText("TAP_TO_CONTINUE").ToUpper();

            if (!gameObject.activeInHierarchy) {
                gameObject.SetActive(true);
            }

            // just making sure the prefab is always hidden
            if (m_VisualPrefab.gameObject.activeInHierarchy) {
                m_VisualPrefab.gameObject.SetActive(false);
            }

            SetDefaultAnimatingValues();
            for (int i = 0; i < items.Count; i++) {
                // Each copy is parented to the holder with local layout and enabled explicitly,
                // because the prefab itself was deactivated above. It starts at scale zero so
                // ShowAnimated can pop it in.
                ChestVisualReward visual = Instantiate(m_VisualPrefab, m_Holder, false);
                m_Visuals.Add(visual);
                visual.gameObject.SetActive(true);
                visual.gameObject.transform.localScale = Vector3.zero;
                visual.Show(items[i]);
            }

            StartCoroutine(ShowAnimated());
        }

        /// <summary>
        /// Puts the animated elements in their pre-intro state: title transparent and 100 units to
        /// the left, subtitle transparent at y 0 with unit scale, shadow at the resting offset.
        /// Closing is blocked until the intro ends.
        /// </summary>
        private void SetDefaultAnimatingValues() {
            m_CanCloseSummary = false;

            m_Title.color = new Color(1, 1, 1, 0.0f);
            m_TitleTransform.anchoredPosition = new Vector2(-100.0f, m_TitleTransform.anchoredPosition.y);
            // A zero-duration tween snaps the subtitle to y 0 at once.
            m_HoldSubtitleTransform.DOAnchorPosY(0.0f, 0.0f, true);
            m_HoldSubtitle.color = new Color(1, 1, 1, 0.0f);
            m_HoldSubtitle.transform.localScale = Vector3.one;
            m_HoldShadow.effectDistance = new Vector2(0.0f, m_ShadowOffsetY);
        }

        /// <summary>
        /// The title fades in and slides to x 0. After 0.2 seconds each visual scales to 0.8 and
        /// turns opaque, 0.1 seconds apart with a sound each. The subtitle then rises to y 70 and
        /// starts its endless pulse. With three items, closing unlocks after about 0.2 + 3 × 0.1 =
        /// 0.5 seconds.
        /// </summary>
        private IEnumerator ShowAnimated() {
            SoundManager.Instance.PlaySound("Bust");

            // Animate title
            m_Title.DOFade(1, 0.2f);
            m_TitleTransform.DOAnchorPosX(0.0f, 0.5f).SetEase(Ease.OutExpo);

            yield return new WaitForSeconds(0.2f);

            // Animate rewards
            for (int i = 0; i < m_Visuals.Count; i++) {
                m_Visuals[i].transform.DOScale(0.8f, 0.5f).SetEase(Ease.OutBack);
                m_Visuals[i].Fade.alpha = 1.0f;
                SoundManager.Instance.PlaySound("SelectObjective", 0f, 0.1f, 1f, true);
                yield return new WaitForSeconds(0.1f);
            }

            // Hold to close subtitle
            m_HoldSubtitle.transform.DOScale(0.97f, 0.66f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            // yDistance is a local value that the tween drives from -5 to 0 and back, and OnUpdate
            // copies it into the shadow on every step. The string id lets OnDisable find and kill
            // this tween.
            float yDistance = m_ShadowOffsetY;
            DOTween.To(() => yDistance, x => yDistance = x, 0.0f, 0.66f).OnUpdate(() => {
                m_HoldShadow.effectDistance = new Vector2(0.0f, yDistance);
            }).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetId("ShadowTween");

            m_HoldSubtitle.DOFade(0.8f, 0.2f);
            m_HoldSubtitleTransform.DOAnchorPosY(70.0f, 0.5f).SetEase(Ease.OutExpo);

            // World music fades back in only when the active scene has this exact name.
            if (SceneLoader.Instance.GetActiveScene().name == "WorldSceneNewV3") {
                SoundManager.Instance.FadeIn("WorldMusic", 0.3f);
            }

            m_CanCloseSummary = true;
        }

        /// <summary>
        /// The pulse and shadow tweens loop without end (-1 loops), so they are killed here before
        /// the visuals are destroyed.
        /// </summary>
        private void OnDisable() {
            m_HoldSubtitle.transform.DOKill(false);
            DOTween.Kill("ShadowTween");
            ClearSummary();
        }

        private void ClearSummary() {
            // Walks backwards so that RemoveAt does not shift elements still to be visited; each
            // visual's tweens are killed before its object is destroyed.
            for (int i = m_Visuals.Count - 1; i >= 0; i--) {
                m_Visuals[i].KillTweens();
                Destroy(m_Visuals[i].gameObject);
                m_Visuals.RemoveAt(i);
            }

            m_Visuals.Clear();
        }

        public void CloseSummary() {
            // A tap before the intro finishes is ignored.
            if (m_CanCloseSummary) {
                StartCoroutine(CloseRoutine());

                m_CanCloseSummary = false;
            }
        }

        private IEnumerator CloseRoutine() {
            // The half-second wait equals the particle duration passed to SpawnParticles, so
            // listeners are told only after the particles have had that time.
            if (ContainsCurrencyItems()) {
                SpawnParticlesForCurrencyItems();
                yield return new WaitForSeconds(0.5f);
            }

            if (OnChestSummaryClosed != null) {
                OnChestSummaryClosed();
            }
        }

        private void SpawnParticlesForCurrencyItems() {
            for (int i = 0; i < m_Visuals.Count; i++) {
                // Particles start from the visual's anchored position raised by the spawn offset.
                // Chips and tickets go to their own targets with the icon's value; other reward
                // types spawn nothing.
                Vector2 iconPos = new Vector2(m_Visuals[i].Transform.anchoredPosition.x, m_Visuals[i].Transform.anchoredPosition.y + m_ParticleSpawnOffsetY);
                switch (m_Visuals[i].VisualIcon.Type) {
                    case RewardType.CHIPS:
                        MenuParticleManager.Instance.SpawnParticles(iconPos, ParticleTarget.Chips, m_Visuals[i].VisualIcon.Value, 0.5f);
                        break;
                    case RewardType.TICKETS:
                        MenuParticleManager.Instance.SpawnParticles(iconPos, ParticleTarget.Tickets, m_Visuals[i].VisualIcon.Value, 0.5f);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true on the first chip or ticket visual, and false for an empty list.
        /// </summary>
        private bool ContainsCurrencyItems() {
            for (int i = 0; i < m_Visuals.Count; i++) {
                RewardType rewardType = m_Visuals[i].VisualIcon.Type;
                if (rewardType == RewardType.CHIPS || rewardType == RewardType.TICKETS) {
                    return true;
                }
            }

            return false;
        }
    }
}
