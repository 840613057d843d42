/*
 * Plays a one-shot completed-objective banner when the object is enabled with the ShowCompleted
 * flag set. It fills localized texts, measures the message at its natural size, collapses its
 * width to zero and tweens it open. It then scrolls the content to halfway and back to the top,
 * holds for six seconds, and collapses and fades out. Disabling the object calls ForceHide, which
 * kills the coroutine and tweens and restores the starting values.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveCompletedMessage : MonoBehaviour
{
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

    [Header("Texts")]
    [SerializeField]
    private Text m_CompletedText;
    [SerializeField]
    private Text m_ClaimText;

    /// <summary>
    /// Set from outside before the object is enabled; OnEnable only starts the banner when this is
    /// true, and SetStartingValues clears it again.
    /// </summary>
    private bool m_ShowCompleted = false;

    private Vector2 m_MessageSizeDelta;

    private Coroutine m_Animation;

    public bool ShowCompleted { set { m_ShowCompleted = value; } }

    /// <summary>
    /// Starts invisible and ignoring raycasts until ShowAnimation turns interaction on.
    /// </summary>
    void Awake()
    {
        SetMessageInteractable(false);
        m_MessageCG.alpha = 0;
    }

    void OnEnable()
    {
        if (m_ShowCompleted)
        {
            Show();
        }
    }

    void OnDisable()
    {
        ForceHide();
    }

    void Show()
    {
        m_CompletedText.text = LanguageManager.GetText("COMPLETED");
        m_ClaimText.text = LanguageManager.GetText("CLAIM_NOW");

        // Stopping the previous coroutine and tweens first makes a repeated Show restart the
        // sequence rather than run two at once. StartCoroutine needs an active, enabled component,
        // hence the check.
        KillAnimation();
        if (isActiveAndEnabled)
        {
            m_Animation = StartCoroutine(ShowAnimation());
        }
    }

    IEnumerator ShowAnimation()
    {
        yield return StartCoroutine(RebuildLayout());

        // Runs after a first layout pass, so the viewport width is copied from the content's
        // rebuilt rect.
        SetStartingValues();

        // Measures the fitted size, then turns the ContentSizeFitter off so it no longer overrides
        // sizeDelta; the second rebuild applies that.
        yield return StartCoroutine(GetMessageSizeDelta());
        yield return StartCoroutine(RebuildLayout());

        // Width 0 at the current height is the collapsed start that the tween below grows to the
        // measured size.
        m_Message.sizeDelta = new Vector2(0, m_Message.rect.height);
        SetMessageInteractable(true);

        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(0.2f);
        m_MessageCG.DOFade(1, 0.15f).SetDelay(0.15f);
        m_Message.DOSizeDelta(m_MessageSizeDelta, 0.5f).SetEase(Ease.InOutExpo);
        m_MessageTextsCG.DOFade(1, 0.25f).SetDelay(0.35f);
        SoundManager.Instance.PlaySound("SponsorshipNotification", 0);

        yield return new WaitForSeconds(0.35f);

        // Normalized position 0 is the bottom and 1 the top, so the content rolls to halfway and,
        // a second later, back to the top.
        m_ScrollRect.DOVerticalNormalizedPos(0.5f, 1f).SetEase(Ease.OutExpo);
        SoundManager.Instance.PlaySound("OpenMenu", 0.1f,0.5f);

        yield return new WaitForSeconds(1);

        m_ScrollRect.DOVerticalNormalizedPos(1, 1f).SetEase(Ease.InOutExpo);
        SoundManager.Instance.PlaySound("OpenMenu", 0.25f, 0.5f);

        yield return new WaitForSeconds(6f);

        m_MessageCG.DOFade(0, 0.15f).SetDelay(0.1f);
        m_Message.DOSizeDelta(new Vector2(0, m_MessageSizeDelta.y), 0.5f).SetEase(Ease.InOutExpo);
        m_MessageTextsCG.DOFade(0, 0.25f);
    }

    void SetStartingValues()
    {
        m_ShowCompleted = false;
        m_MessageCSF.enabled = true;
        m_ScrollRect.verticalNormalizedPosition = 0;
        m_MessageTextsCG.alpha = 0;
        m_MessageCG.alpha = 0;
        m_Viewport.sizeDelta = new Vector2(m_Content.rect.width, m_Viewport.rect.height);
    }

    /// <summary>
    /// Waiting for end of frame lets the ContentSizeFitter apply its size before it is read.
    /// </summary>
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

    /// <summary>
    /// Stops the sequence coroutine and every DOTween tween on the four animated targets, including
    /// tweens still waiting on SetDelay.
    /// </summary>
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
    }

    public void ForceHide()
    {
        KillAnimation();
        SetMessageInteractable(false);
        SetStartingValues();
    }
}
