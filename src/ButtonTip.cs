/*
 * Shows a tip banner that grows out of a narrow strip, stays open a few seconds, then shrinks
 * away. Clicking it opens the menu matching its type. ShowTexts and ShowImage set the content and
 * type, then Show starts the opening coroutine. That coroutine marks the tip as seen, waits
 * m_ShowDuration and calls Hide. Hide stops any running coroutine and tween, then either shrinks
 * the banner back or deactivates it at once.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ButtonTip : MonoBehaviour
{
    public Text title;

    public Text message;

    public GameObject ticketImages;

    public GameObject reputationImages;

    public ChipRewardImages chipStackHolder;

    public GameObject content;

    private RectTransform m_RectTransform;

    private ButtonTipType m_Type;

    /// <summary>
    /// Full open width. Show resets it to 970 when the camera aspect is 4:3 and to 1055 otherwise.
    /// </summary>
    private int m_TipWidth = 1055;

    /// <summary>
    /// Seconds the fully opened tip stays up before hiding itself.
    /// </summary>
    private float m_ShowDuration = 4f;

    private void Awake()
    {
        m_RectTransform = (RectTransform)base.transform;
    }

    public void ShowTexts(string title, string message)
    {
        this.title.text = title;
        this.message.text = message;
    }

    public void ShowImage(ButtonTipType type)
    {
        m_Type = type;
        ticketImages.SetActive(m_Type == ButtonTipType.Notorious);
        reputationImages.SetActive(m_Type == ButtonTipType.StatusSymbol);
        // The chip stack is hidden for every type, so only the ticket or reputation images can
        // appear.
        chipStackHolder.gameObject.SetActive(false);
    }

    public void OnClick()
    {
        // Hiding first without animation also stops the auto-hide coroutine and records the tip as
        // seen.
        Hide(animate: false, saveShownToUser: true);
        switch (m_Type)
        {
            case ButtonTipType.Notorious:
                MenuManager.Instance.Show<NotoriousMenu>();
                break;
            case ButtonTipType.StatusSymbol:
                MenuManager.Instance.Show<StatusSymbolMenu>();
                break;
        }
    }

    public void Show()
    {
        // Stopping coroutines and tweens first lets Show restart cleanly while an earlier show or
        // hide is still running.
        StopAllCoroutines();
        DOTween.Kill(m_RectTransform);
        // This is an exact float comparison: only an aspect equal to the float for 4/3 picks the
        // narrower width.
        m_TipWidth = ((Camera.main.aspect == 1.3333334f) ? 970 : 1055);
        base.gameObject.SetActive(value: true);
        content.SetActive(value: false);
        // The banner starts as a 247-wide strip of zero height, and its content stays hidden until
        // it is fully open.
        m_RectTransform.sizeDelta = new Vector2(247f, 0f);
        StartCoroutine(AnimateShow());
        SoundManager.Instance.PlaySound("SponsorshipNotification", 0f, -1f, 1f, playOneShot: false);
    }

    private IEnumerator AnimateShow()
    {
        // Opening takes two steps: 0.22 s to grow to height 275, then 0.33 s to widen to
        // m_TipWidth. Each wait matches its tween's duration.
        float duration = 0.22f;
        m_RectTransform.DOSizeDelta(new Vector2(247f, 275f), duration);
        yield return new WaitForSeconds(duration);
        duration = 0.33f;
        m_RectTransform.DOSizeDelta(new Vector2(m_TipWidth, 275f), duration);
        yield return new WaitForSeconds(duration);
        content.SetActive(value: true);
        // Saving here means a tip that finished opening counts as shown, however it is hidden
        // later.
        SaveShownToUser();
        yield return new WaitForSeconds(m_ShowDuration);
        Hide(animate: true, saveShownToUser: true);
    }

    public void Hide(bool animate, bool saveShownToUser)
    {
        if (saveShownToUser)
        {
            SaveShownToUser();
        }
        StopAllCoroutines();
        DOTween.Kill(m_RectTransform);
        if (animate)
        {
            StartCoroutine(AnimateHide());
        }
        else
        {
            base.gameObject.SetActive(value: false);
        }
    }

    private void SaveShownToUser()
    {
        // Types other than Notorious and StatusSymbol set no flag, but the data is still saved.
        switch (m_Type)
        {
            case ButtonTipType.Notorious:
                Singleton<ButtonTips>.Instance.Data.shownNotorious = true;
                break;
            case ButtonTipType.StatusSymbol:
                Singleton<ButtonTips>.Instance.Data.shownStatus = true;
                break;
        }
        Singleton<ButtonTips>.Instance.Save();
    }

    private IEnumerator AnimateHide()
    {
        // Hiding reverses the opening: content off, width back to 247 over 0.33 s, height to 0
        // over 0.22 s, then the object is deactivated.
        content.SetActive(value: false);
        float duration = 0.33f;
        m_RectTransform.DOSizeDelta(new Vector2(247f, 275f), duration);
        yield return new WaitForSeconds(duration);
        duration = 0.22f;
        m_RectTransform.DOSizeDelta(new Vector2(247f, 0f), duration);
        yield return new WaitForSeconds(duration);
        base.gameObject.SetActive(value: false);
    }
}
