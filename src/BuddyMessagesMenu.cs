/*
 * Builds and animates the buddy message list. On each enable it clones one message per tip that
 * BuddyManager reports as shown, places the "new" divider before the first tip not yet seen in the
 * menu, and resets every animated element to its start pose. It then runs a timed intro: avatar,
 * name, messages or an empty notice, the bottom bar, and the bar buttons. On disable it destroys
 * the clones, stops coroutines and tweens, and resets the poses, so each opening rebuilds the list
 * from scratch.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuddyMessagesMenu : BaseMenu
{
	/// <summary>
	/// Clones made by CreateMessages, in tip order; AnimateMessages reads them and ClearMessages
	/// destroys and empties them.
	/// </summary>
	private List<BuddyMessage> m_BuddyMessagesInMenu = new List<BuddyMessage>();

    [SerializeField]
    private NewLine m_NewLine;

    [SerializeField]
    private Transform m_ContentHolder;

    [SerializeField, Space]
    private BuddyMessage m_BuddyMessagePrefab;

    [SerializeField, Space(20)]
    private Transform m_Avatar;

    [SerializeField]
    private CanvasGroup m_BuddyName;

    [SerializeField, Space]
    private RectTransform m_BlackBar;

    [SerializeField]
    private Transform[] m_BarButtons;

    [SerializeField]
    private ScrollRect m_ScrollRect;

    [SerializeField]
    private CanvasGroup m_NoMessagesAvailable;

    /// <summary>
    /// True once the divider has been placed for this opening, so only the first unseen tip
    /// positions it.
    /// </summary>
    private bool m_SetNewLine;

    private void Start()
    {
        // Clones inherit the prefab's active flag, which is cleared here; CreateMessages switches
        // each clone back on.
        m_BuddyMessagePrefab.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Hides the divider before CreateMessages, so it shows only when some tip is still unseen.
        SetNewLineState(false, 0);
        CreateMessages();
        // Runs after CreateMessages so the poses are set before Animate starts tweening from them.
        ResetValues();
        SetScrollRectPosition();
        StartCoroutine(Animate());
    }

    private void OnDisable()
    {
        ClearMessages();
        // Stops Animate before KillTweens, so no further tweens start after the kill and overwrite
        // the reset poses.
        StopAllCoroutines();
        KillTweens();
        ResetValues();
    }

    public override void Show(params object[] args)
    {
        base.Show(args);
    }

    public override void Hide()
    {
        base.Hide();
    }

    private void KillTweens()
    {
        m_Avatar.DOKill();
        m_BuddyName.DOKill();
        m_BlackBar.DOKill();

        for (int i = 0; i < m_BarButtons.Length; i++)
        {
            m_BarButtons[i].DOKill();
        }
    }

    private void SetScrollRectPosition()
    {
        // 0 is the bottom of the scroll range, where the last tips created appear.
        m_ScrollRect.verticalNormalizedPosition = 0;
    }

    private void ResetValues()
    {

        // Start poses that Animate tweens from: bar below its target, avatar tilted and scaled to
        // zero, name faded and shifted left, buttons at zero scale.
        m_BlackBar.anchoredPosition = new Vector2(0, -230);
        m_Avatar.localRotation = Quaternion.Euler(0, 0, -20);
        m_Avatar.localScale = Vector3.zero;
        m_NoMessagesAvailable.alpha = 0;
        m_BuddyName.alpha = 0;
        m_BuddyName.GetComponent<RectTransform>().anchoredPosition = new Vector2(-200, 335);

        for (int i = 0; i < m_BarButtons.Length; i++)
        {
            m_BarButtons[i].localScale = Vector2.zero;
        }
    }

    /// <summary>
    /// Staggered intro: avatar at 0 s, name at 0.2 s, messages or the empty notice plus the bar at
    /// 0.4 s, then one bar button every 0.1 s, so the first button starts near 0.55 s.
    /// </summary>
    IEnumerator Animate()
    {
        m_Avatar.DORotate(Vector3.zero, 0.5f).SetEase(Ease.OutExpo);
        m_Avatar.DOScale(1, 0.5f).SetEase(Ease.OutExpo);

        yield return new WaitForSeconds(0.2f);

        m_BuddyName.DOFade(1, 0.5f);
        m_BuddyName.GetComponent<RectTransform>().DOAnchorPosX(-318, 0.5f).SetEase(Ease.OutExpo);

        yield return new WaitForSeconds(0.2f);

        if (m_BuddyMessagesInMenu.Count > 0)
        {
            StartCoroutine(AnimateMessages());
        }
        else
        {
            m_NoMessagesAvailable.DOFade(1, 0.5f);
        }

        // Raises the bar target by half the safe area's y value; for example, a y of 60 moves the
        // target from -100 to -70.
        float halfSafeAreaOffset = Singleton<SafeAreaManager>.Instance.SafeArea.y / 2;
        m_BlackBar.DOAnchorPosY(-100 + halfSafeAreaOffset, 0.5f).SetEase(Ease.OutExpo);

        yield return new WaitForSeconds(0.05f);

        for (int i = 0; i < m_BarButtons.Length; i++)
        {
            yield return new WaitForSeconds(0.1f);
            m_BarButtons[i].DOScale(1, 0.5f).SetEase(Ease.OutBack);
        }
    }

    IEnumerator AnimateMessages()
    {
        for (int i = 0; i < m_BuddyMessagesInMenu.Count; i++)
        {
            // The divider was given sibling index i + 1 when tip i was found unseen, so it
            // animates just before that message.
            if (m_NewLine.transform.GetSiblingIndex() == i + 1)
            {
                m_NewLine.Animate();
            }

            m_BuddyMessagesInMenu[i].Animate();

            yield return new WaitForSeconds(0.05f);
        }
    }

    private void CreateMessages()
    {
        List<BuddyTip> unlockedTips = Singleton<BuddyManager>.Instance.GetShownTips();

        for (int i = 0; i < unlockedTips.Count; i++)
        {
            BuddyMessage newMessage = Instantiate(m_BuddyMessagePrefab, m_ContentHolder, false);
            newMessage.Init(unlockedTips[i].messageKey);
            newMessage.name = $"(BuddyMessage) - {unlockedTips[i].id}";
            m_BuddyMessagesInMenu.Add(newMessage);

            if (!newMessage.gameObject.activeInHierarchy)
            {
                newMessage.gameObject.SetActive(true);
            }

            // Only the first tip with shownInMenu false positions the divider; later unseen tips
            // are skipped by the flag.
            if (!m_SetNewLine && !unlockedTips[i].shownInMenu)
            {
                Debug.Log($"{unlockedTips[i].id} is not shown in menu");
                SetNewLineState(true, i + 1);
            }

        }
    }

    private void ClearMessages()
    {
        for (int i = 0; i < m_BuddyMessagesInMenu.Count; i++)
        {
            Destroy(m_BuddyMessagesInMenu[i].gameObject);
        }

        m_BuddyMessagesInMenu.Clear();
    }


    /// <summary>
    /// Sets the active state, the sibling index and the flag together, so the flag matches the
    /// divider's visibility.
    /// </summary>
    private void SetNewLineState(bool enabled, int index)
    {
        m_NewLine.gameObject.SetActive(enabled);
        m_NewLine.transform.SetSiblingIndex(index);
        m_SetNewLine = enabled;
    }
}
