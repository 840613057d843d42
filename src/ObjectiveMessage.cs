/*
 * Shows an objective progress banner with previous, current and target amounts. This happens when
 * ObjectivesManager reports progress while no menu is open, or after a menu closes if progress
 * rose in the meantime. Each show measures the message, expands it, scrolls it to the top, holds,
 * then collapses it. After that it raises OnObjectiveMessageAnimCompleted, fades the small
 * progress display back in and stores the current amount as the baseline. Reaching the target arms
 * the linked completed message. Enabling, disabling or an idle manager state kills the animation
 * and resets the visuals.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveMessage : MonoBehaviour
{
    [Header("Animate Components")]
    [SerializeField]
    private ContentSizeFitter m_MessageCSF;
    [SerializeField]
    private RectTransform m_Message;
    [SerializeField]
    private RectTransform m_Viewport;
    [SerializeField]
    private RectTransform m_Content;
    [SerializeField]
    private CanvasGroup m_MessageCG;
    [SerializeField]
    private CanvasGroup m_MessageTextsCG;
    [SerializeField]
    private ScrollRect m_ScrollRect;
    [SerializeField]
    private CanvasGroup m_SmallProgressCG;

    [Header("Texts")]
    [SerializeField]
    private Text m_PreviousProgressText;
    [SerializeField]
    private Text m_ProgressText;
    [SerializeField]
    private Text m_MaxProgressText;

    [Space(40)]
    [SerializeField]
    private ObjectiveCompletedMessage m_ObjectiveCompletedMessage;

    /// <summary>
    /// Natural size captured while the ContentSizeFitter is on; the target of the expand tween.
    /// </summary>
    private Vector2 m_MessageSizeDelta;

    private Coroutine m_Animation;

    /// <summary>
    /// Baseline amount: a menu close only triggers a show when the current amount exceeds it.
    /// </summary>
    private int m_LastAmount;



    /// <summary>
    /// Static hook invoked 0.4 s after the collapse tweens start. It is null when nobody has
    /// subscribed, hence the check before calling it.
    /// </summary>
    public static Action OnObjectiveMessageAnimCompleted;

    void Awake()
    {
        SetMessageInteractable(false);
        m_MessageCG.alpha = 0;

        // Reads go through GetCurrentAmount, which returns 0 when there is no active objective.
        m_LastAmount = GetCurrentAmount();

        // These static subscriptions are removed in OnDestroy; otherwise the events would keep
        // calling into a destroyed component.
        ObjectivesManager.OnObjectiveProgressChanged += OnObjectiveProgressChanged;
        ObjectivesManager.OnObjectivesManagerStateChanged += OnObjectivesManagerStateChanged;

        BaseMenu.OnMenuClosed += OnMenuClosed;
    }

    int GetCurrentAmount()
    {
        if (Singleton<ObjectivesManager>.Instance.GetActiveObjective() == null)
        {
            return 0;
        }
        return Singleton<ObjectivesManager>.Instance.GetActiveObjective().currentAmount;
    }

    /// <summary>
    /// Only an active object can start the coroutine. The progress check runs 0.2 s later, so
    /// IsMenuOpen and the amount are read at that moment.
    /// </summary>
    private void OnMenuClosed(string obj)
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(DelayedTryToShowProgressChanged());
        }
    }

    void OnEnable()
    {
        Reset();
    }

    void OnDisable()
    {
        Reset();
    }

    void OnDestroy()
    {
        ObjectivesManager.OnObjectiveProgressChanged -= OnObjectiveProgressChanged;
        ObjectivesManager.OnObjectivesManagerStateChanged -= OnObjectivesManagerStateChanged;

        BaseMenu.OnMenuClosed -= OnMenuClosed;
    }

    /// <summary>
    /// IN_PROGRESS resets the baseline so earlier progress is not replayed. Either idle state hides
    /// the banner through OnDisable, which calls Reset.
    /// </summary>
    void OnObjectivesManagerStateChanged(ObjectivesManagerState objectiveManager)
    {
        if (objectiveManager == ObjectivesManagerState.IN_PROGRESS)
        {
            m_LastAmount = GetCurrentAmount();
        }
        else if (objectiveManager == ObjectivesManagerState.IDLE_WITH_OBJECTIVES
            || objectiveManager == ObjectivesManagerState.IDLE_WITHOUT_OBJECTIVES)
        {
            OnDisable();
        }
    }

    IEnumerator DelayedTryToShowProgressChanged()
    {
        yield return new WaitForSeconds(0.2f);

        var currentAmount = GetCurrentAmount();
        // Example: with a baseline of 3, an amount of 5 and no menu open, the banner shows 3 to 5
        // of the target; an amount of 3 shows nothing.
        if (!MenuManager.Instance.IsMenuOpen && currentAmount > m_LastAmount)
        {
            Show(m_LastAmount, currentAmount, Singleton<ObjectivesManager>.Instance.GetActiveObjective().targetAmount);
        }
    }

    /// <summary>
    /// Progress reported while a menu is open is not shown here; the menu-close check later
    /// compares against m_LastAmount instead.
    /// </summary>
    void OnObjectiveProgressChanged(int currentAmount, int previousAmount)
    {
        if (!MenuManager.Instance.IsMenuOpen)
        {
            Show(previousAmount, currentAmount, Singleton<ObjectivesManager>.Instance.GetActiveObjective().targetAmount);
        }

    }

    public void Show(int previousProgress, int progress, int maxProgress)
    {
        m_PreviousProgressText.text = previousProgress.ShortFormatNumber();
        m_ProgressText.text = progress.ShortFormatNumber();
        m_MaxProgressText.text = maxProgress.ShortFormatNumber();

        KillAnimation();
        if (isActiveAndEnabled)
        {
            m_Animation = StartCoroutine(ShowAnimation());
        }

        // Progress at or above the maximum, e.g. 10 of 10 or 12 of 10, arms the completed message,
        // which plays when that object is next enabled.
        if (progress >= maxProgress)
        {
            m_ObjectiveCompletedMessage.ShowCompleted = true;
        }
    }

    IEnumerator ShowAnimation()
    {
        // The small progress display stays hidden while the large banner animates and fades back
        // in at the end.
        m_SmallProgressCG.alpha = 0;
        yield return StartCoroutine(RebuildLayout());

        SetStartingValues();

        yield return StartCoroutine(GetMessageSizeDelta());
        yield return StartCoroutine(RebuildLayout());

        m_Message.sizeDelta = new Vector2(0, m_Message.rect.height);

        yield return new WaitForEndOfFrame();

        m_MessageCG.DOFade(1, 0.15f).SetDelay(0.15f);
        m_Message.DOSizeDelta(m_MessageSizeDelta, 0.5f).SetEase(Ease.InOutExpo);
        m_MessageTextsCG.DOFade(1, 0.25f).SetDelay(0.35f);
        SoundManager.Instance.PlaySound("SponsorshipNotification", 0f);

        yield return new WaitForSeconds(0.5f);

        // InOutBack overshoots slightly before settling at the top.
        m_ScrollRect.DOVerticalNormalizedPos(1f, 1f).SetEase(Ease.InOutBack);
        SoundManager.Instance.PlaySound("OpenMenu", 0.25f, 0.5f);

        yield return new WaitForSeconds(1.5f);

        m_MessageCG.DOFade(0, 0.15f).SetDelay(0.1f);
        m_Message.DOSizeDelta(new Vector2(0, m_MessageSizeDelta.y), 0.5f).SetEase(Ease.InOutExpo);
        m_MessageTextsCG.DOFade(0, 0.25f);

        yield return new WaitForSeconds(0.4f);

        if (OnObjectiveMessageAnimCompleted != null)
        {
            OnObjectiveMessageAnimCompleted();
        }

        m_SmallProgressCG.DOFade(1, 0.33f);

        // Refreshed after the animation so the next menu-close check compares against the amount
        // just shown.
        m_LastAmount = GetCurrentAmount();
    }

    void SetStartingValues()
    {
        // Returns early unless the component is active and enabled, leaving the layout untouched
        // in that case.
        if (!isActiveAndEnabled)
        {
            return;
        }

        m_MessageCSF.enabled = true;
        m_ScrollRect.verticalNormalizedPosition = 0;
        m_MessageTextsCG.alpha = 0;
        m_MessageCG.alpha = 0;
        m_Viewport.sizeDelta = new Vector2(m_Content.rect.width, m_Viewport.rect.height);
    }

    IEnumerator GetMessageSizeDelta()
    {
        yield return new WaitForEndOfFrame();
        m_MessageSizeDelta = m_Message.sizeDelta;
        yield return new WaitForEndOfFrame();
        m_MessageCSF.enabled = false;
    }

    IEnumerator RebuildLayout()
    {
        Canvas.ForceUpdateCanvases();
        yield return new WaitForEndOfFrame();
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_Message);
    }

    void SetMessageInteractable(bool interactable)
    {
        m_MessageCG.blocksRaycasts = interactable;
        m_MessageCG.interactable = interactable;
    }

    void KillAnimation()
    {
        if (m_Animation != null)
        {
            StopCoroutine(m_Animation);
        }

        m_MessageCG.DOKill();
        m_Message.DOKill();
        m_MessageTextsCG.DOKill();
        m_ScrollRect.DOKill();
        m_SmallProgressCG.DOKill();
    }

    void Reset()
    {
        KillAnimation();
        SetStartingValues();
        // The small progress display goes back to fully visible because a stopped animation may
        // have left it hidden.
        m_SmallProgressCG.alpha = 1;
    }
}
