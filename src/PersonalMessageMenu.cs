/*
 * Shows a personal message from a notorious player or from the buddy, with an avatar, text
 * revealed by a typewriter, and up to three buttons. Show resets the view and reads the argument
 * array. It then chains coroutines: measuring the text's line count, animating the panel in,
 * letting Update type the text out, and scaling in the active buttons. Most tweens carry the id
 * PersonalMessageTween, so Hide and ForceFinishTypewriter can stop them in one call. A default
 * button runs AnimateBack, and its last fade calls Hide, which raises OnMessageClosed and stops
 * all coroutines.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PersonalMessageMenu : BaseMenu
{
    #region Variables

    [Header("Components for values")]
    private Action m_LeftButtonAction;
    [SerializeField]
    private Text m_LeftButtonText;

    /// <summary>
    /// Set from args[4] in the same way, with CloseMessage as the fallback when the entry is null.
    /// </summary>
    private Action m_RightButtonAction;
    [SerializeField]
    private Text m_RightButtonText;
    [Space]
    [SerializeField]
    private Image m_MessageAvatar;
    [SerializeField]
    private CanvasGroup m_MessageAvatarAlpha;
    [SerializeField]
    private Image m_MessageAvatarLaurel;

    [SerializeField]
    private Text m_MessageText;
    private string m_MessageTextSender;
    private string m_MessageTextString;

    [Space]
    [SerializeField]
    [Header("Components for animation")]
    private RectTransform m_Message;
    [SerializeField]
    private CanvasGroup m_MessageAlpha;
    [SerializeField]
    private ContentSizeFitter m_MessageCSF;
    [SerializeField]
    private CanvasGroup m_MessageTextAlpha;
    [SerializeField]
    private RectTransform m_MessageRoot;
    [SerializeField]
    private Transform m_Avatar;
    [SerializeField]
    private Transform m_Alert;
    [SerializeField]
    private CanvasGroup m_Background;

    /// <summary>
    /// Index 0 is the left button, 1 the right button and 2 the close button, matching how
    /// SetPersonalMessageInfo toggles them. ShowButtons and AnimateBack scale only the active ones,
    /// in this order.
    /// </summary>
    [SerializeField]
    private Transform[] m_Buttons;

    private AudioSource m_NotificationSound;
    private AudioSource m_BlipSound;

    private float m_MinMessageWidth = 1000f;
    /// <summary>
    /// Height of the panel with up to two lines. Each extra line adds 50, so four lines give 223 +
    /// 2 * 50 = 323.
    /// </summary>
    private float m_MinMessageHeight = 223f;

    /// <summary>
    /// Lets only the first left, right or close click act during one showing. SetStartValues clears
    /// it.
    /// </summary>
    private bool m_ButtonClicked = false;

    private bool m_IsTypewriting = false;
    private float m_TimeElapsed = 0f;
    /// <summary>
    /// After 0.5 s of typing, 0.5 * 60 = 30 symbols are requested from GetSubstringBySymbolCount.
    /// </summary>
    private float m_SymbolsPerSecond = 60f;
    private string m_CachedMessageString;
    /// <summary>
    /// Polled by AnimateText. It is set when typing reaches the end or is forced to finish.
    /// </summary>
    private bool m_CanShowButtons;
    private bool m_ForcedFinished;
    /// <summary>
    /// Off-centre start position of the message root. AnimateIn slides x to 0, and AnimateBack
    /// returns the root here.
    /// </summary>
    private Vector2 m_Middlepoint = new Vector2(450, 0);

    private int m_NumberOfLines;

    private PersonalMessageType m_CurrentType;

    /// <summary>
    /// Raised only when typing reaches the end on its own, not by ForceFinishTypewriter.
    /// </summary>
    public static Action OnTypewriterEnded;
    /// <summary>
    /// Starts above the 5-frame interval so the first typing frame already arms a blip: 60 becomes
    /// 61, which is at least 5, so the counter resets to 0.
    /// </summary>
    private int m_PlayNextBlipSoundInt = 5 * 12;
    private const int m_NextBlipSoundInterval = 5;   //Every 5 frame
    private bool m_PlayNextBlipSound = false;

    #endregion

    #region MessageTypes

    private Action m_MessageAction;
    private Action m_CloseButtonAction;

    public static Action OnMessageClosed;

    #endregion

    #region Override
    private void Awake()
    {
        // The sounds are fetched once here and played later by AnimateIn and UpdateTypewriting.
        m_NotificationSound = SoundManager.Instance.GetSound("PersonalMessageNotification");
        m_BlipSound = SoundManager.Instance.GetSound("PersonalMessageBlip");
    }

    private void Update()
    {
        UpdateTypewriting();
    }

    public override void Show(params object[] args)
    {
        // Resets sizes, alphas and the click lock before the new arguments are read, so a reused
        // menu starts from the closed state.
        SetStartValues();
        SetPersonalMessageInfo(args);

        base.Show(args);

        // Each step starts the next from its completion callback: line count, then animate in,
        // then type the text, and AnimateText later starts ShowButtons.
        StartCoroutine(GetNumberOfLines(() =>
        {
            StartCoroutine(AnimateIn(() =>
            {
                StartCoroutine(AnimateText());
            }));
        }));
    }

    public override void Hide()
    {
        SetStartValues();
        MessageClosed();

        SetTypewriterActive(false);

        // Killed without completing, so tweens stop where they are and the next Show's
        // SetStartValues lays down fresh values.
        DOTween.Kill("PersonalMessageTween");
        StopAllCoroutines();

        base.Hide();
    }
    #endregion

    #region Custom Methods/Functions
    /// <summary>
    /// Argument layout: [0] type, [1] message key, [2] notorious player, [3]/[4] right button key
    /// and action, [5]/[6] left button key and action, [7] buddy prefix key, [8] message-click
    /// action, [9] close action. Index 9 is read for every type, so the array needs at least ten
    /// entries.
    /// </summary>
    private void SetPersonalMessageInfo(params object[] args)
    {
        m_CurrentType = (PersonalMessageType)args[0];

        switch (m_CurrentType)
        {
            case PersonalMessageType.Notorious:
            {
                // args[2] is read only for the Notorious type.
                NotoriousPlayer temp = (NotoriousPlayer)args[2];

                m_MessageAvatar.sprite = temp.avatar;
                m_MessageTextSender = "<color=#FFDD69FF><b>" + temp.playerName + "</b></color> - ";
                m_MessageTextString = LanguageManager.GetText(((string)args[1]));

                m_MessageAvatarLaurel.gameObject.SetActive(true);
                m_MessageAvatarLaurel.sprite = NotoriousList.Instance.GetSmallLaurelForIndex(temp.notoriousListPosition);
                break;
            }
            case PersonalMessageType.Buddy:
            {
                m_MessageAvatar.sprite = BuddyManager.Instance.buddy.avatar;
                m_MessageTextSender = "<color=#51AEFAFF><b>" + BuddyManager.Instance.buddy.playerName + "</b></color> - ";
                m_MessageTextString = LanguageManager.GetText(((string)args[1]));

                // args[7] is read only for the Buddy type. When set, its translation is put before
                // the message as "prefix : message".
                string temp = (string)args[7];

                if (!string.IsNullOrEmpty(temp))
                {
                    m_MessageTextString = LanguageManager.GetText(temp) + " : " + m_MessageTextString;
                }
                
                m_MessageAvatarLaurel.gameObject.SetActive(false);
                break;
            }
        }

        // When args[1] is empty, dontHideOnQuit keeps whatever value it already had.
        if (!string.IsNullOrEmpty((string)args[1]))
        {
            string temp = (string)args[1];

            dontHideOnQuit = temp == "CONSENT_MESSAGE";
        }

        //BUTTONS

        //Right
        if (string.IsNullOrEmpty((string)args[3]))
        {
            m_Buttons[1].gameObject.SetActive(false);
        }
        else
        {
            m_Buttons[1].gameObject.SetActive(true);
            m_RightButtonText.text = LanguageManager.GetText(((string)args[3])).ToUpper();

            if (args[4] == null)
            {
                m_RightButtonAction = () =>
                {
                    CloseMessage();
                };
            }
            else
            {
                m_RightButtonAction = (Action)args[4];
            }
        }

        //Left
        if (string.IsNullOrEmpty((string)args[5]))
        {
            m_Buttons[0].gameObject.SetActive(false);
        }
        else
        {
            m_Buttons[0].gameObject.SetActive(true);
            m_LeftButtonText.text = LanguageManager.GetText(((string)args[5])).ToUpper();

            if (args[6] == null)
            {
                m_LeftButtonAction = () =>
                {
                    CloseMessage();
                };
            }
            else
            {
                m_LeftButtonAction = (Action)args[6];
            }
        }

        // Runs on MessageClicked, which has no click lock, so it can fire more than once.
        m_MessageAction = (Action)args[8];

        m_CloseButtonAction = (Action)args[9];

        if (m_CloseButtonAction == null)
            m_Buttons[2].gameObject.SetActive(false);
        else
            m_Buttons[2].gameObject.SetActive(true);
    }

    private void SetStartValues()
    {
        //Disable all text
        m_MessageText.text = "";
        // Enabled while GetNumberOfLines measures the text. AnimateIn disables it before the size
        // tweens start.
        m_MessageCSF.enabled = true;

        //Turn off clicking
        TouchAlpha = false;

        //Set Background to visible (trigger stuff behind is needed)
        menuCanvas.alpha = 1f;

        // A width of 0 keeps the panel collapsed until AnimateIn widens it to m_MinMessageWidth.
        m_Message.sizeDelta = new Vector2(0, m_MinMessageHeight);
        m_MessageAlpha.alpha = 0f;

        m_Background.alpha = 0f;
        m_MessageTextAlpha.alpha = 0f;

        m_Avatar.localScale = Vector2.zero;
        m_Alert.localScale = Vector2.zero;

        // A zero-duration tween with snapping places the root at the start point at once.
        m_MessageRoot.DOAnchorPos(m_Middlepoint, 0f, true);
        m_CanShowButtons = false;
        m_NumberOfLines = 0;

        m_MessageAvatarAlpha.alpha = 1f;

        m_ButtonClicked = false;
        m_ForcedFinished = false;
        // Puts the blip counter back above its interval so the next typing starts with a blip.
        m_PlayNextBlipSoundInt = 5 * 12;

        for (int i = 0; i < m_Buttons.Length; i++)
        {
            m_Buttons[i].localScale = Vector2.zero;
        }
    }

    /// <summary>
    /// Basically calculating the size on one and the same line.
    /// Just to get a number for determinating the height of the typewriter size
    /// </summary>
    private IEnumerator GetNumberOfLines(Action onComplete = null)
    {
        // Measures the full text, including the sender tag. ForceUpdateCanvases refreshes
        // cachedTextGenerator in this frame, so lineCount matches the new text.
        m_MessageText.text = m_MessageTextSender + m_MessageTextString;
        Canvas.ForceUpdateCanvases();

        m_NumberOfLines = m_MessageText.cachedTextGenerator.lineCount;

        //WAIT FOR END OF FRAME TO FIX RIGHT SIZE
        yield return new WaitForEndOfFrame();

        if (onComplete != null)
            onComplete();
    }

    #region Animations
    private IEnumerator AnimateIn(Action onComplete = null)
    {
        yield return new WaitForEndOfFrame();

        // Timeline: sound, 0.15 s, background fade and alert pop, 0.9 s, avatar swing in from -20
        // degrees, 0.5 s, panel slide and widen, 0.25 s, then the callback.
        SoundManager.Instance.PlaySound(m_NotificationSound, 0f);

        m_MessageCSF.enabled = false;

        yield return new WaitForSeconds(0.15f);

        //Fade
        m_Background.DOFade(1f, 0.5f);

        // The alert scales up and then, from OnComplete, scales back down. Both tweens share the
        // id so Hide can stop them.
        m_Alert.DOScale(1f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            m_Alert.DOScale(0f, 0.5f).SetEase(Ease.InBack).SetId("PersonalMessageTween");
        }).SetId("PersonalMessageTween");

        yield return new WaitForSeconds(0.9f);

        //Avatar
        m_Avatar.DORotate(new Vector3(0f, 0f, -20f), 0f).SetId("PersonalMessageTween");
        m_Avatar.DORotate(Vector3.zero, 0.5f).SetEase(Ease.OutExpo).SetId("PersonalMessageTween");
        m_Avatar.DOScale(1f, 0.5f).SetEase(Ease.OutExpo).SetId("PersonalMessageTween");

        yield return new WaitForSeconds(0.5f);

        m_MessageRoot.DOAnchorPosX(0f, 0.33f).SetEase(Ease.InOutExpo).SetId("PersonalMessageTween");
        m_MessageAlpha.DOFade(1f, 0.1f).SetDelay(0.15f).SetId("PersonalMessageTween");

        // Width is set back to 0 before the end of the frame so the size tween grows from 0 to
        // 1000.
        m_Message.sizeDelta = new Vector2(0, m_MinMessageHeight);
        yield return new WaitForEndOfFrame();

        m_Message.DOSizeDelta(new Vector2(m_MinMessageWidth, m_MinMessageHeight), 0.33f, true).SetEase(Ease.InOutExpo).SetId("PersonalMessageTween");

        SoundManager.Instance.PlaySound("Bust", 0f);

        yield return new WaitForSeconds(0.25f);

        if (onComplete != null)
            onComplete();
    }

    private IEnumerator AnimateText()
    {
        m_MessageText.text = "";

        m_MessageTextAlpha.DOFade(1f, 0.2f).SetId("PersonalMessageTween");

        // If typing was already forced, this writes the full text instead of starting the
        // typewriter. The growth tween below is skipped, since ForceFinishTypewriter already set
        // the final size.
        SetTypewriterActive(!m_ForcedFinished);

        if (!m_ForcedFinished)
            if (m_NumberOfLines > 2)
            {
                // Starts after a 0.33 s delay. For example, three lines grow the height to 223 +
                // 50 = 273.
                m_Message.DOSizeDelta(new Vector2(m_MinMessageWidth, m_MinMessageHeight + ((m_NumberOfLines - 2) * 50)), 0.33f).SetEase(Ease.InOutExpo).SetDelay(0.33f).SetId("PersonalMessageTween");
            }


        yield return new WaitUntil(() =>
        {
            return m_CanShowButtons;
        });

        StartCoroutine(ShowButtons());
    }

    private IEnumerator ShowButtons()
    {
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            // Hidden buttons are skipped, and the shown ones appear 0.1 s apart.
            if (m_Buttons[i].gameObject.activeInHierarchy)
            {
                m_Buttons[i].DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetId("PersonalMessageTween");

                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// Reverses AnimateIn: buttons shrink, the text fades, the height returns to 223, then the
    /// width collapses to 0 while the root slides back to m_Middlepoint. The avatar then shrinks,
    /// and the background fade ends by calling Hide.
    /// </summary>
    private IEnumerator AnimateBack()
    {
        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < m_Buttons.Length; i++)
        {
            if (m_Buttons[i].gameObject.activeInHierarchy)
            {
                m_Buttons[i].DOScale(0f, 0.5f).SetEase(Ease.InBack).SetId("PersonalMessageTween");
                yield return new WaitForSeconds(0.1f);
            }
        }

        yield return new WaitForSeconds(0.5f);

        //Fade
        m_MessageTextAlpha.DOFade(0f, 0.2f).SetId("PersonalMessageTween");
        m_Message.DOSizeDelta(new Vector2(m_MinMessageWidth, m_MinMessageHeight), 0.33f).SetEase(Ease.InOutExpo).SetId("PersonalMessageTween");

        yield return new WaitForSeconds(0.33f);


        m_Message.DOSizeDelta(new Vector2(0f, m_MinMessageHeight), 0.33f, true).SetEase(Ease.InOutExpo).SetId("PersonalMessageTween");
        m_MessageRoot.DOAnchorPos(m_Middlepoint, 0.33f).SetEase(Ease.InOutExpo).SetId("PersonalMessageTween");
        SoundManager.Instance.PlaySound("Bust", 0f);

        m_MessageAlpha.DOFade(0f, 0.1f).SetDelay(0.12f).SetId("PersonalMessageTween");

        yield return new WaitForSeconds(0.33f);

        //Avatar
        m_Avatar.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        m_MessageAvatarAlpha.DOFade(0f, 0.1f).SetDelay(0.4f);

        //Fade
        m_Background.DOFade(0f, 0.5f).OnComplete(() =>
        {
            Hide();
        }).SetId("PersonalMessageTween");
    }
    #endregion

    #region Typewriter
    /// <summary>
    /// True clears the text for typing, and false shows the full sender plus message. Either way,
    /// the elapsed time restarts at 0.
    /// </summary>
    private void SetTypewriterActive(bool state)
    {
        m_IsTypewriting = state;
        m_MessageText.text = state ? "" : m_MessageTextSender + m_MessageTextString;
        m_TimeElapsed = 0f;
    }

    /// <summary>
    /// A second call does nothing. Kill with complete true jumps every tagged tween to its end
    /// value. The size is then set with the same line formula AnimateText uses, and
    /// OnTypewriterEnded is not raised.
    /// </summary>
    public void ForceFinishTypewriter()
    {
        if (m_ForcedFinished)
            return;

        m_ForcedFinished = true;

        DOTween.Kill("PersonalMessageTween", true);

        m_Message.sizeDelta = new Vector2(m_MinMessageWidth, m_NumberOfLines > 2 ? m_MinMessageHeight + ((m_NumberOfLines - 2) * 50) : m_MinMessageHeight);

        SetTypewriterActive(false);
        m_CanShowButtons = true;
    }

    private void UpdateTypewriting()
    {
        if (m_IsTypewriting)
        {
            // Counts frames, not time. Every fifth frame arms a blip, which stays armed until the
            // shown text next changes.
            m_PlayNextBlipSoundInt++;

            if (m_PlayNextBlipSoundInt >= m_NextBlipSoundInterval)
            {
                m_PlayNextBlipSoundInt = 0;
                m_PlayNextBlipSound = true;
            }

            m_TimeElapsed += Time.deltaTime;

            // At 60 symbols per second and 0.1 s elapsed, 6 symbols are requested, and the sender
            // tag is always shown in full.
            m_CachedMessageString = m_MessageTextSender + GetSubstringBySymbolCount(m_MessageTextString, (int)(m_TimeElapsed * m_SymbolsPerSecond));
            if (m_CachedMessageString != m_MessageText.text)
            {
                if (m_PlayNextBlipSound)
                {
                    SoundManager.Instance.PlaySound(m_BlipSound, 0f, playOneShot: true);
                    m_PlayNextBlipSound = false;
                }
            }


            m_MessageText.text = m_CachedMessageString;

            // Typing ends once the typed prefix equals the whole message. That unlocks the buttons
            // and raises OnTypewriterEnded.
            if (m_MessageText.text == m_MessageTextSender + m_MessageTextString)
            {
                SetTypewriterActive(false);
                m_CanShowButtons = true;

                if (OnTypewriterEnded != null)
                    OnTypewriterEnded();
            }
        }
    }

    /// <summary>
    /// Returns symbolCount - 1 leading characters, and the whole text once symbolCount is larger
    /// than its length. For "Hello": 3 gives "He", 5 gives "Hell", 6 gives "Hello", and 0 or 1
    /// gives "".
    /// </summary>
    private string GetSubstringBySymbolCount(string text, int symbolCount)
    {
        int tempSymbolCount = symbolCount;

        for (int i = 0; i < text.Length; i++)
        {
            tempSymbolCount--;

            if (tempSymbolCount <= 0)
            {
                return text.Substring(0, i);
            }
        }
        return text;
    }

    #endregion

    #region InputEvents

    /// <summary>
    /// The default action for left and right buttons that were given no action. It ends in Hide
    /// through AnimateBack.
    /// </summary>
    private void CloseMessage()
    {
        StartCoroutine(AnimateBack());
    }
    public void LeftButtonClicked()
    {
        if (m_ButtonClicked)
            return;

        if (m_LeftButtonAction != null)
            m_LeftButtonAction();

        // Set after the action runs, so an action that reopens this menu has its fresh click lock
        // set to true here.
        m_ButtonClicked = true;

    }

    public void RightButtonClicked()
    {
        if (m_ButtonClicked)
            return;

        if (m_RightButtonAction != null)
            m_RightButtonAction();

        m_ButtonClicked = true;
    }

    public void MessageClicked()
    {
        if (m_MessageAction != null)
            m_MessageAction();
    }

    public void CloseButtonClicked()
    {
        if (m_ButtonClicked)
            return;

        // Hide runs first, so OnMessageClosed fires before the close action. Hide's reset clears
        // the lock, which is why it is set again below.
        Hide();

        if (m_CloseButtonAction != null)
            m_CloseButtonAction();

        m_ButtonClicked = true;
    }

    /// <summary>
    /// Static, so it can be raised without an instance. Hide also calls it on every close.
    /// </summary>
    public static void MessageClosed()
    {
        if (OnMessageClosed != null)
            OnMessageClosed();
    }

    #endregion

    #endregion
}
