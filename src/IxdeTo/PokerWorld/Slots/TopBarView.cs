/*
 * Runs the top bar. It slides in when the engine starts, animates the latest-win amount whenever
 * the Events hub reports one, and toggles the pay table from a button. The latest-win text is
 * tweened relative to the anchored position cached in Awake, so every animation ends at the same
 * spot. The last shown amount is stored only when a change animation finishes, and the next update
 * compares against it to choose between the fade animation and the slide animation.
 */
using IxdeTo.PokerWorld.Slots.AutoSpin;
using IxdeTo.PokerWorld.Slots.Responses;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace IxdeTo.PokerWorld.Slots {

    public class TopBarView : MonoBehaviour {

        [Header("Texts")]
        [SerializeField] private Text m_LatestWinText = null;
        [SerializeField] private GameObject m_PayTableInfoButtonShowLabel = null;
        [SerializeField] private GameObject m_PayTableInfoButtonHideLabel = null;
        private CanvasGroup m_CanvasGroup;
        private Vector2 m_LatestWinDefaultPosition;
        private long m_CurrentLatestWinAmount;
        /// <summary>
        /// Starts false, so the first TogglePayTable call shows the pay table.
        /// </summary>
        private bool m_ShowingPayTable;
        public Vector2 defaultPosition { get; private set; }

        #region Initializing

        private void Awake() {

            //Cache
            m_CanvasGroup = GetComponent<CanvasGroup>();
            defaultPosition = transform.localPosition;
            m_LatestWinDefaultPosition = m_LatestWinText.rectTransform.anchoredPosition;

            //Listen
            Events.OnEngineStart += AnimateIn;
            Events.OnLatestWinAmountChanged += UpdateLatestWinAmount;

        }

        private void OnDestroy() {

            //Events
            Events.OnEngineStart -= AnimateIn;
            Events.OnLatestWinAmountChanged -= UpdateLatestWinAmount;

        }

        #endregion

        #region Animations

        private void AnimateIn(InitResponseModel obj) {

            StartCoroutine(Animate());

        }

        private IEnumerator Animate() {

            //Initial values
            m_CanvasGroup.alpha = 0;
            // The bar starts transparent and 100 units above its resting position. After 0.5
            // seconds it fades in over 0.2 seconds and slides down over 0.33 seconds.
            transform.localPosition = new Vector2(defaultPosition.x, defaultPosition.y + 100);

            //Animate
            yield return new WaitForSeconds(0.5f);

            m_CanvasGroup.DOFade(1, 0.2f);
            transform.DOLocalMoveY(defaultPosition.y, 0.33f).SetEase(Ease.OutExpo);

        }

        #endregion

        #region Message Updates

        private void UpdateLatestWinAmount(long amount) {

            // Distance in anchored units used by every slide below.
            float step = 50f;

            // A repeated amount fades the text out, moves it 50 units left, then fades it in while
            // it slides back to its default x. This includes 0 on the first call, because the
            // stored amount starts at 0.
            if (m_CurrentLatestWinAmount == amount) {
                //Same amount, no need to change
                //Fade group out
                m_LatestWinText.DOFade(0, 0.33f)
                                .OnComplete(() => {

                                    //Force position
                                    m_LatestWinText.rectTransform.anchoredPosition = new Vector2(m_LatestWinDefaultPosition.x - (step), m_LatestWinDefaultPosition.y);
                                    m_LatestWinText.text = UITools.StringFormatCurrency(amount);

                                    //Animate in
                                    m_LatestWinText.DOFade(1, 0.15f);
                                    m_LatestWinText.rectTransform.DOAnchorPosX(m_LatestWinDefaultPosition.x, 0.33f).SetEase(Ease.OutExpo);
                                });
            }
            else {
                //Determine direction based on if the amount has got higher or lower
                float moveY = m_CurrentLatestWinAmount > amount ? step : -step;

                // The amount is stored only in the completion callback, so a second update within
                // these 0.33 seconds still compares against the older value.
                m_LatestWinText.rectTransform.DOAnchorPosY(m_LatestWinDefaultPosition.y + moveY, 0.33f)
                                                .SetEase(Ease.InExpo)
                                                .OnComplete(() => {

                                                    //Force position to opposite of default position, we want to go higher
                                                    m_LatestWinText.rectTransform.anchoredPosition = new Vector2(m_LatestWinDefaultPosition.x, m_LatestWinDefaultPosition.y + -moveY);

                                                    //Return to normal position
                                                    m_LatestWinText.rectTransform.DOAnchorPosY(m_LatestWinDefaultPosition.y, 0.33f).SetEase(Ease.OutExpo);

                                                    //No need to fade as opposite motion will turn it 'back on', hence it will slide up and then is updated by the time it comes 'back in'
                                                    m_LatestWinText.text = UITools.StringFormatCurrency(amount);

                                                    //Store state
                                                    m_CurrentLatestWinAmount = amount;

                                                });

            }
        }

        #endregion

        //Used by buttons
        public void TogglePayTable() {
            // The labels and events follow the new flag. Showing the pay table reveals the hide
            // label and calls Events.ShowPayTable; the next call reverses both.
            m_ShowingPayTable = !m_ShowingPayTable;

            //Toggle label active states
            m_PayTableInfoButtonShowLabel.SetActive(!m_ShowingPayTable);
            m_PayTableInfoButtonHideLabel.SetActive(m_ShowingPayTable);

            if (m_ShowingPayTable) {
                Events.ShowPayTable();
            }
            else {
                Events.HidePayTable();
            }
        }
    }
}
