/*
 * Runs the slot machine's spin button. It shows one of several configured variants by type, keeps
 * their labels, interactivity and highlight glow in step with its properties, and turns pointer
 * input into spin, stop or hold actions. Property setters, auto-spin changes and language changes
 * all lead into UpdateState. UpdateState picks the active variant, rewrites its label and restarts
 * the highlight tweens. A press released before the hold timer ends counts as a click. A press
 * that outlasts the timer raises onHold and suppresses the click. With ExecuteInEditMode the
 * visuals also refresh in the editor, but localized text and tweens are only applied in play mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using UnityEngine.Serialization;
using DG.Tweening;
using System.Collections;
using IxdeTo.PokerWorld.Slots.AutoSpin;

namespace IxdeTo.PokerWorld.Slots.Buttons
{
    [ExecuteInEditMode()]
    public class SpinButton : MonoBehaviour
    {
        /// <summary>
        /// Selects which entry of m_Buttons is shown; entries of any other type are hidden.
        /// </summary>
        [SerializeField]
        private Type m_Type;

        [SerializeField, Space]
        private bool m_IsHighlighted = false;

        [SerializeField, Tooltip("Animate Highlight only works in runtime.\n\nValue can be changed by changing\n'SpinButton.isAnimatingHightlight'")]
        private bool m_AnimateHighlight = false;

        [SerializeField]
        private Ease m_EasingType;

        [SerializeField, Range(0f, 2f)]
        private float m_AnimateSpeed;

        [SerializeField, Space]
        private bool m_IsInteractable;

        /// <summary>
        /// Seconds a press must last before it counts as a hold instead of a click.
        /// </summary>
        [SerializeField, Range(0f, 1.5f)]
        private float m_HoldCheckTime;

        /// <summary>
        /// Each entry supplies a type, its button, its label, its highlight images, a bouncing text
        /// and a maximum fade alpha. The entry that matches m_Type becomes m_ActiveButtonType.
        /// </summary>
        [SerializeField, Space]
        private SpinButtonType[] m_Buttons;

        [SerializeField]
        private Text m_SubText = null;

        /// <summary>
        /// Follows the shared auto-spin state. While it is true, the label reads STOP and clicks
        /// raise onStop.
        /// </summary>
        private bool m_AutoSpinning = false;
        private SpinButtonType m_ActiveButtonType;
        private bool m_HoldingDownButton;
        /// <summary>
        /// Set once the hold timer has fired during the current press; it makes PointerClick ignore
        /// the release.
        /// </summary>
        private bool m_OnHoldInvoked;
        private State m_EngineState;
        /// <summary>
        /// Non-null from PointerDown until PointerUp, so a second PointerDown during the same press
        /// does not start another timer.
        /// </summary>
        private Coroutine m_HoldCoroutine;

        /// <summary>
        /// Setters only refresh the visuals when the value actually changes, so repeated
        /// assignments do not restart the highlight tweens.
        /// </summary>
        public Type type
        {
            set
            {
                if (m_Type != value)
                {
                    //Set
                    m_Type = value;

                    //Update
                    UpdateState();
                }
            }
            get
            {
                return m_Type;
            }
        }

        public bool isHighlighted
        {
            get
            {
                return m_IsHighlighted;
            }
            set
            {
                if (m_IsHighlighted != value)
                {
                    //Set
                    m_IsHighlighted = value;

                    //Update
                    UpdateState();
                }
            }
        }

        /// <summary>
        /// Also calls SetAnimatingHighlightState directly, which updates the looping fade even when
        /// UpdateState skips it outside play mode.
        /// </summary>
        public bool isAnimatingHighlight
        {
            get { return m_AnimateHighlight; }
            set
            {
                if (m_AnimateHighlight != value)
                {
                    //Set
                    m_AnimateHighlight = value;

                    //Update
                    UpdateState();
                    SetAnimatingHighlightState();
                }
            }
        }

        /// <summary>
        /// Turning interaction off also clears the highlight inside UpdateState. The highlight
        /// stays off after interaction is turned back on, until isHighlighted is set again.
        /// </summary>
        public bool isInteractable
        {
            get
            {
                return m_IsInteractable;
            }
            set
            {
                if (m_IsInteractable != value)
                {
                    //Set
                    m_IsInteractable = value;

                    //Update
                    UpdateState();
                }
            }
        }

        public ButtonClickedEvent onSpin
        {
            get { return m_OnSpin; }
            set { m_OnSpin = value; }
        }

        public ButtonClickedEvent onStop
        {
            get { return m_OnStop; }
            set { m_OnStop = value; }
        }

        [SerializeField]
        [FormerlySerializedAs("onSpin")]
        private ButtonClickedEvent m_OnSpin = new ButtonClickedEvent();

        [SerializeField]
        [FormerlySerializedAs("onStop")]
        private ButtonClickedEvent m_OnStop = new ButtonClickedEvent();

        [SerializeField]
        [FormerlySerializedAs("onHold")]
        private ButtonHoldEvent m_OnHold = new ButtonHoldEvent();
        public ButtonHoldEvent onHold
        {
            get { return m_OnHold; }
            set { m_OnHold = value; }
        }

        private void Awake()
        {
            UpdateState();

            Events.OnAutoSpinStateChanged += UpdateAutoSpinState;
            Events.OnAutoSpinAmountChanged += UpdateAutoSpinAmount;
            Events.OnStateChanged += EngineStateChanged;

            // A language change calls UpdateState directly, which rewrites the SPIN, FREE_SPIN or
            // STOP label.
            LanguageManager.OnLanguageChanged += UpdateState;
        }

        private void OnDestroy()
        {
            Events.OnAutoSpinStateChanged -= UpdateAutoSpinState;
            Events.OnAutoSpinAmountChanged -= UpdateAutoSpinAmount;
            Events.OnStateChanged -= EngineStateChanged;

            LanguageManager.OnLanguageChanged -= UpdateState;
        }

        private void UpdateAutoSpinState(bool state)
        {
            //Update state
            m_AutoSpinning = state;
            UpdateState();
        }

        /// <summary>
        /// A positive amount shows the number. Otherwise the sub text is blank during auto-spin, or
        /// shows the localized hold hint; for example, 0 while idle shows HOLD_FOR_AUTO.
        /// </summary>
        private void UpdateAutoSpinAmount(int spinAmount)
        {
            if (spinAmount > 0)
            {
                m_SubText.text = spinAmount.ToString();
            }
            else
            {
                //Hold instead of spinning, as indicated by text
                m_SubText.text = m_AutoSpinning ? "" : LanguageManager.GetText("HOLD_FOR_AUTO").ToUpper();
            }
        }

        private void EngineStateChanged(State state)
        {
            m_EngineState = state;

            //Clear auto-spin text if not set
            if (state == State.BETTING && !m_AutoSpinning)
            {
                UpdateAutoSpinAmount(0);
            }

        }

        #region Runtime Events

        public void PointerClick()
        {
            //If we're not doing anything, we can't use the clicks
            if (!m_IsInteractable || m_OnHoldInvoked)
            {
                return;
            }

            //Either spin, or stop the autospin
            if (!m_AutoSpinning)
            {
                //Only bounce if not spinning
                if (m_EngineState != State.SPINNING)
                {
                    m_ActiveButtonType.bouncyText.Bounce();
                }

                m_OnSpin.Invoke();
            }
            else
            {
                m_OnStop.Invoke();
            }
        }

        public void PointerDown()
        {
            m_OnHoldInvoked = false;
            m_HoldingDownButton = true;

            if (m_HoldCoroutine == null)
            {
                // The timer fires after m_HoldCheckTime seconds. It raises onHold only outside
                // auto-spin, but in both cases it clears m_HoldingDownButton so the release does
                // nothing. As a result, a long press during auto-spin raises neither onHold nor
                // onStop.
                m_HoldCoroutine = StartCoroutine(HoldCheck(m_HoldCheckTime, () =>
                {
                    //Only trigger hold if we're not holding down to stop the auto-spinning
                    if (!m_AutoSpinning)
                    {
                        m_OnHold.Invoke();
                    }

                    //Do not allow for release, otherwise we'll trigger a spin indirectly
                    m_HoldingDownButton = false;
                    m_OnHoldInvoked = true;
                }));
            }
        }

        public void PointerUp()
        {
            // With m_HoldCheckTime at 0.5, a release at 0.3 seconds still finds the press held and
            // clicks. A release at 0.7 seconds finds the flag cleared by the timer and only stops
            // the coroutine.
            if (m_HoldingDownButton)
            {
                m_HoldingDownButton = false;
                PointerClick();
            }

            if (m_HoldCoroutine != null)
            {
                // Clearing the reference lets the next PointerDown start a new timer.
                StopCoroutine(m_HoldCoroutine);
                m_HoldCoroutine = null;
            }
        }

        private IEnumerator HoldCheck(float secondsToCheck, Action onComplete)
        {
            yield return new WaitForSeconds(secondsToCheck);

            //Invoke if specified
            onComplete?.Invoke();
        }
        #endregion

        #region Editor Methods

        /// <summary>
        /// Runs when a serialized value changes in the inspector. Together with ExecuteInEditMode,
        /// this shows the selected variant without entering play mode.
        /// </summary>
        private void OnValidate()
        {
            //Keep updated through inspector manipulation
            UpdateState();
        }

        #endregion


        /*=================================================================*\
		*  Updates
		\*=================================================================*/
        #region Updates

        private void UpdateState()
        {
            //Update current state so we can always have a baseline
            if (!m_IsInteractable && m_IsHighlighted)
            {
                // Written to the field directly, bypassing the setter, so no nested UpdateState
                // call happens.
                m_IsHighlighted = false;
            }

            //Show / Hide relevant buttons
            for (int i = 0; i < m_Buttons.Length; i++)
            {
                // If several entries share the type, all of them are shown and the last becomes
                // active. If none matches, m_ActiveButtonType keeps its previous value.
                if (m_Buttons[i].type == m_Type)
                {
                    m_ActiveButtonType = m_Buttons[i];

                    //Update text
                    if (Application.isPlaying)
                    {
                        if (m_AutoSpinning)
                        {
                            m_Buttons[i].text.text = LanguageManager.GetText("STOP").ToUpper();
                        }
                        else
                        {
                            switch (m_Buttons[i].type)
                            {
                                case Type.Default:
                                    m_Buttons[i].text.text = LanguageManager.GetText("SPIN").ToUpper();
                                    break;
                                case Type.FreeSpin:
                                    m_Buttons[i].text.text = LanguageManager.GetText("FREE_SPIN").ToUpper();
                                    break;
                            }
                        }
                    }

                    //Show
                    m_Buttons[i].button.gameObject.SetActive(true);
                    m_Buttons[i].button.interactable = m_IsInteractable;

                    for (int index = 0; index < m_Buttons[i].attributes.Length; index++)
                    {
                        // Highlight images are enabled only while highlighted. Their alpha is set
                        // to the variant's maxFadeAmount or to 0, with any tween completed first.
                        m_Buttons[i].attributes[index].enabled = m_IsHighlighted;
                        ResetAnimatingHighlight(m_Buttons[i].attributes[index], m_IsHighlighted);
                    }
                }
                else
                {
                    //Hide
                    m_Buttons[i].button.gameObject.SetActive(false);
                }
            }

            if (Application.isPlaying)
            {
                SetAnimatingHighlightState();
            }
        }

        private void SetAnimatingHighlightState()
        {
            // All images of every variant first return to full maxFadeAmount alpha with their
            // tweens completed. Whether they are visible then depends on each Image's enabled
            // flag.
            ResetAllAnimatingHighlightStates(true);

            for (int i = 0; i < m_ActiveButtonType.attributes.Length; i++)
            {
                if (m_AnimateHighlight && m_IsHighlighted)
                {
                    ResetAnimatingHighlight(m_ActiveButtonType.attributes[i], false);
                    // When both animation and highlight are on, each active image restarts from
                    // alpha 0. It fades to maxFadeAmount and back without end (loops -1, Yoyo),
                    // taking m_AnimateSpeed seconds each way.
                    m_ActiveButtonType.attributes[i].DOFade(m_ActiveButtonType.maxFadeAmount, m_AnimateSpeed).SetLoops(-1, LoopType.Yoyo).SetEase(m_EasingType);
                }
            }
        }

        private void ResetAllAnimatingHighlightStates(bool visible)
        {
            for (int i = 0; i < m_Buttons.Length; i++)
            {
                for (int index = 0; index < m_Buttons[i].attributes.Length; index++)
                {
                    ResetAnimatingHighlight(m_Buttons[i].attributes[index], visible);
                }
            }
        }

        private void ResetAnimatingHighlight(Image attribute, bool visible)
        {
            // DOKill(true) completes the tween before killing it, and the alpha is then
            // overwritten. The alpha always uses the active variant's maxFadeAmount, even for
            // images of other variants.
            attribute.DOKill(true);
            attribute.color = new Color(attribute.color.r, attribute.color.g, attribute.color.b, visible ? m_ActiveButtonType.maxFadeAmount : 0f);
        }
        #endregion

        /*=================================================================*\
        *  Types
        \*=================================================================*/
        #region Types

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        { }

        [Serializable]
        public class ButtonHoldEvent : UnityEvent
        { }

        #endregion
    }
}
