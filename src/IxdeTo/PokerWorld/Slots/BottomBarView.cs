/*
 * Drives the slot machine's bottom bar: the total bet text, the info line, the bet buttons and the
 * spin button. It reacts to events from the shared Events hub. Engine start slides the bar in.
 * State changes decide which buttons are usable and what the info line says. Bet updates refresh
 * the bet text and the bet buttons. Auto-spin changes set a flag that the other handlers check.
 * The latest state and bet values are cached, so that a language change can replay UpdateState and
 * UpdateBet with fresh translations. The button handlers only play a sound and raise the matching
 * event.
 */
using IxdeTo.PokerWorld.Slots.Buttons;
using IxdeTo.PokerWorld.Slots.Responses;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
    public class BottomBarView : MonoBehaviour
    {
        [SerializeField, Header("Texts")] private Text m_totalBetValue = null;
        [SerializeField] private Text m_linePayoutText = null;
        [SerializeField] private ScrollingText m_ScrollingText = null;

        [SerializeField, Header("Buttons")] private Button m_betButtonDecrease = null;
        [SerializeField] private Button m_betButtonIncrease = null;
        [SerializeField] private Button m_betButtonMax = null;
        [SerializeField] private Buttons.SpinButton m_spinButton = null;
        [SerializeField] private IxdeTo.PokerWorld.Slots.AutoSpin.AutoSpinDropdown m_AutoSpinDropdown = null;

        public Vector2 defaultPosition { get; private set; }

        /// <summary>
        /// Set from the init response and cleared whenever a spin starts. It decides between the
        /// free-spin type and the default type of the spin button.
        /// </summary>
        private bool m_HasFreeSpin;
        /// <summary>
        /// The last bet values received, kept so that LanguageChanged can replay UpdateBet.
        /// </summary>
        private long m_CurrentBetAmount;
        private bool m_IsMinBet;
        private bool m_IsMaxBet;
        private CanvasGroup m_CanvasGroup;
        /// <summary>
        /// Starts at default(State). UpdateBet treats that value as having no engine state and
        /// clears the bet text.
        /// </summary>
        private State m_EngineState;
        /// <summary>
        /// Written only by the auto-spin event. While it is true, UpdateBet leaves the buttons
        /// alone and SHOW_WINNINGS locks the bet buttons.
        /// </summary>
        private bool m_AutoSpinning;

        /*=================================================================*
        *  Initialize
        *==================================================================*/
        #region Initialize
        private void Awake()
        {
            //Hide values by default
            UpdateBet(0, true, true);

            //Deactivate buttons by default
            ActivateButtons(false, false, false, false);

            //Auto-spin
            m_AutoSpinDropdown.Initialize(Singleton<SlotsManager>.Instance.GetAutoSpinValues);

            //Other
            defaultPosition = transform.localPosition;
            // The CanvasGroup has to be on this same object, because Animate fades it.
            m_CanvasGroup = GetComponent<CanvasGroup>();

            HandleListeners(true);
        }

        private void OnDestroy()
        {
            HandleListeners(false);
        }

        /// <summary>
        /// Adds or removes the same six handlers depending on add, so subscribing and unsubscribing
        /// stay in step.
        /// </summary>
        private void HandleListeners(bool add)
        {
            if (add)
            {
                //Events
                Events.OnEngineStart += AnimateIn;
                Events.OnStateChanged += UpdateState;
                Events.OnBetUpdated += UpdateBet;
                Events.OnLinePayoutInfoChanged += UpdateLinePayoutInfo;
                Events.OnAutoSpinStateChanged += UpdateAutoSpinState;
                LanguageManager.OnLanguageChanged += LanguageChanged;
            }
            else
            {
                //Events
                Events.OnEngineStart -= AnimateIn;
                Events.OnStateChanged -= UpdateState;
                Events.OnBetUpdated -= UpdateBet;
                Events.OnLinePayoutInfoChanged -= UpdateLinePayoutInfo;
                Events.OnAutoSpinStateChanged -= UpdateAutoSpinState;
                LanguageManager.OnLanguageChanged -= LanguageChanged;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Only stores the flag. The buttons pick it up on the next state update or bet update.
        /// </summary>
        private void UpdateAutoSpinState(bool state)
        {
            m_AutoSpinning = state;
        }

        private void LanguageChanged()
        {
            // Both calls read their localized strings again. UpdateState also clears the info line
            // and restarts the scrolling text for the current state.
            UpdateState(m_EngineState);
            UpdateBet(m_CurrentBetAmount, m_IsMinBet, m_IsMaxBet);

        }

        #endregion

        /*=================================================================*
        *  Animations
        *==================================================================*/
        #region Animations
        private void AnimateIn(InitResponseModel obj)
        {
            //Override button
            m_HasFreeSpin = System.Convert.ToBoolean(obj.freeSpinsAvailable);
            // Sets the spin button type right away, so the free-spin form shows as soon as the
            // engine starts.
            UpdateButton();

            StartCoroutine(Animate());
        }

        private IEnumerator Animate()
        {
            //Initial values
            m_CanvasGroup.alpha = 0;
            // The bar starts fully transparent and 100 units below its resting position. After a
            // 0.5 second delay it fades in over 0.2 seconds and slides up over 0.33 seconds.
            transform.localPosition = new Vector2(defaultPosition.x, defaultPosition.y - 100);

            //Animate
            yield return new WaitForSeconds(0.5f);

            m_CanvasGroup.DOFade(1, 0.2f);
            transform.DOLocalMoveY(defaultPosition.y, 0.33f).SetEase(Ease.OutExpo);
        }

        #endregion

        #region State Updates
        /// <summary>
        /// The state is stored before anything else, because ActivateButtons reads m_EngineState to
        /// decide the spin button highlight.
        /// </summary>
        private void UpdateState(State state)
        {
            //Store
            m_EngineState = state;

            //Always clear from any previous message
            UpdateLinePayoutInfo("");

            // States not listed here only clear the info line and keep the current buttons.
            // BETTING does not change the buttons either; they are only turned back on through
            // UpdateBet.
            switch (state)
            {
                case State.STARTING:
                    //No buttons available while starting engine
                    ActivateButtons(false, false, false, true);
                    break;
                case State.SPINNING:
                    //Show spinning state in info text
                    ActivateButtons(false, false, false, true);
                    m_ScrollingText.Stop();
                    UpdateLinePayoutInfo(LanguageManager.GetText("SPINNING").ToUpper());

                    //Clear any free spins as we spin
                    m_HasFreeSpin = false;
                    // The flag is cleared on every spin, so the spin button returns to its default
                    // type until AnimateIn sets the flag again.
                    UpdateButton();
                    break;
                case State.BETTING:
                    //Show new idle-line
                    if(m_HasFreeSpin)
                    {
                        m_ScrollingText.Initialize(LanguageManager.GetText("SPIN_FOR_FREE").ToUpper(), "***", true);
                    }
                    else
                    {
                        m_ScrollingText.Initialize(LanguageManager.GetText("ENTER_YOUR_BETS").ToUpper(), "***", true);
                    }
                    break;
                case State.BANKRUPTCY:
                    //Show bankruptcy message
                    m_ScrollingText.Initialize(LanguageManager.GetText("BANKRUPT").ToUpper(), "***", true);
                    break;
                case State.SHOW_WINNINGS:

                    //If we auto-spin, disable buttons so we can't accidentally interact with them
                    if (m_AutoSpinning)
                    {
                        // Only the spin button stays interactive. During auto-spin that button
                        // raises a stop, so the bet cannot be changed but the run can still be
                        // stopped.
                        ActivateButtons(false, false, false, true);
                    }
                    break;
            }
        }

        #endregion

        #region Button States

        /// <summary>
        /// The bet buttons go through UpdateButton so their labels dim with them. The spin button
        /// is set through its own properties.
        /// </summary>
        private void ActivateButtons(bool activateButtonDecrease, bool activateButtonIncrease, bool activateButtonMax, bool activateSpinButton)
        {
            //Update button activity
            UpdateButton(m_betButtonDecrease, activateButtonDecrease);
            UpdateButton(m_betButtonIncrease, activateButtonIncrease);
            UpdateButton(m_betButtonMax, activateButtonMax);
            m_spinButton.isInteractable = activateSpinButton;

            //Update high-light
            if (m_EngineState == State.SPINNING || m_EngineState == State.SHOW_WINNINGS && m_AutoSpinning)
            {
                m_spinButton.isHighlighted = false;
            }
            else
            {
                m_spinButton.isHighlighted = activateSpinButton;
            }
        }

        /// <summary>
        /// Works on the button's last child. When the button is disabled, that child's Text is
        /// dimmed to half alpha, or its Image if it has no Text. The button needs at least one
        /// child, because GetChild is called with childCount - 1.
        /// </summary>
        private void UpdateButton(Button button, bool interactable)
        {
            Text text = button.transform.GetChild(button.transform.childCount - 1).GetComponent<Text>();
            Image image = button.transform.GetChild(button.transform.childCount - 1).GetComponent<Image>();

            button.interactable = interactable;

            if (text != null)
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, interactable ? 1 : 0.5f);
            }
            else if (image != null)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, interactable ? 1 : 0.5f);
            }
        }

        /// <summary>
        /// The values are stored first, so that LanguageChanged can replay this call.
        /// </summary>
        private void UpdateBet(long amount, bool isMinBet, bool isMaxBet)
        {
            m_CurrentBetAmount = amount;
            m_IsMinBet = isMinBet;
            m_IsMaxBet = isMaxBet;

            // While m_EngineState still equals default(State), as it does during Awake, the bet
            // text is cleared instead of set.
            if (m_EngineState != default(State))
            {
                // Zero or negative amounts show the localized FREE text; positive amounts go
                // through the currency formatter.
                if (amount <= 0)
                {
                    //Free spin - no cost associated
                    SetBetText(LanguageManager.GetText("FREE").ToUpper());
                }
                else
                {
                    //Normal-spin with cost associated
                    SetBetText(UITools.StringFormatCurrency(amount));
                }

                //Don't override buttons while auto-spinning
                if (!m_AutoSpinning)
                {
                    // Decrease is usable unless the bet is at its minimum, increase and max are
                    // usable unless it is at its maximum, and spin is always usable. For example,
                    // isMinBet true and isMaxBet false enables every button except decrease.
                    ActivateButtons(!isMinBet, !isMaxBet, !isMaxBet, true);
                }
            }
            else
            {
                //Clear bet-amount text
                SetBetText("");
            }

            //Check any other requirements for the buttons
            UpdateButton();
        }

        /// <summary>
        /// Any running fade is killed so that two fades never overlap. A new fade only runs when
        /// the alpha has to change, and it takes 0.25 seconds. The text itself changes at once, so
        /// an empty string is gone immediately.
        /// </summary>
        private void SetBetText(string text)
        {
            m_totalBetValue.DOKill();

            if (string.IsNullOrEmpty(text))
            {
                //Clear state
                if (m_totalBetValue.color.a > 0)
                {
                    //Make invisible
                    m_totalBetValue.DOFade(0, 0.25f).SetEase(Ease.Linear);
                }
            }
            else
            {
                //Set text state
                if (m_totalBetValue.color.a < 1)
                {
                    //Make visible
                    m_totalBetValue.DOFade(1, 0.25f).SetEase(Ease.Linear);
                }
            }

            m_totalBetValue.text = text;
        }

        /// <summary>
        /// The type comes only from m_HasFreeSpin. SpinButton's setter ignores a type that has not
        /// changed.
        /// </summary>
        private void UpdateButton()
        {

            //Update main-button conditions
            if (m_HasFreeSpin)
            {
                m_spinButton.type = Buttons.Type.FreeSpin;
            }
            else
            {
                m_spinButton.type = Buttons.Type.Default;
            }

        }

        /// <summary>
        /// UpdateState also calls this with an empty string to clear the line on every state
        /// change.
        /// </summary>
        private void UpdateLinePayoutInfo(string info)
        {
            m_linePayoutText.text = info;
        }

        #endregion

        #region Button Events

        /// <summary>
        /// The bet handlers play the same AddChips sound and raise an event. This view only shows a
        /// new bet once OnBetUpdated arrives.
        /// </summary>
        public void IncreaseBetPressed()
        {
            //Sound
            SoundManager.Instance.PlaySound("AddChips");

            //Event
            Events.OnUserIncreasedBet?.Invoke();
        }

        public void DecreaseBetPressed()
        {
            //Sound
            SoundManager.Instance.PlaySound("AddChips");

            //Event
            Events.OnUserDecreasedBet?.Invoke();
        }

        /// <summary>
        /// SpinPressed and StopPressed play no sound. They only raise their events, and do nothing
        /// when nobody is listening.
        /// </summary>
        public void SpinPressed()
        {
            Events.OnUserPressedSpin?.Invoke();
        }

        public void StopPressed()
        {
            Events.OnForceStopAutoSpin?.Invoke();

        }

        public void MaxBetPressed()
        {
            //Sound
            SoundManager.Instance.PlaySound("AddChips");
            
            //Event
            Events.OnUserMaxBet?.Invoke();
        }
        #endregion

    }
}
