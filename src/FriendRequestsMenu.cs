/*
 * Shows the player's received and sent friend requests in a scrolling social-menu tab. Show and
 * the request manager's update event both call CreateFriendRequests. It copies the manager's two
 * lists, adds a header object for each non-empty group and one copied item per request under the
 * content holder, then turns the empty-state text on or off and starts the reveal animation.
 * ClearMenu must run before a rebuild, because the content holder's children are otherwise kept.
 * ClearMenu runs on every update and on disable. It destroys all content children and forgets both
 * header references.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;

public class FriendRequestsMenu : SocialMenuContent
{
    [SerializeField]
    private FriendRequestPlayerItem m_FriendPlayerItemToCopy;
    [SerializeField]
    private Transform m_ContentHolder;
    [SerializeField]
    private Text m_NoInvitedFriends;
    [SerializeField]
    private GameObject m_ReceivedRequestLine;
    [SerializeField]
    private GameObject m_SentRequestLine;
    [SerializeField]
    private ScrollRectEx m_ScrollRectEx;
    List<FriendRequestItem> m_FriendRequests = new List<FriendRequestItem>();
    List<FriendRequestItem> m_SentRequests = new List<FriendRequestItem>();
    int m_RequestCount = 0;
    int m_ScrollRectExHeight = 700;

    GameObject m_ReceivedLine = null;
    GameObject m_SentLine = null;

    void Awake ()
    {
        // The subscription lasts for the object's whole lifetime, so updates also arrive while the
        // tab is hidden.
        FriendRequestManager.OnFriendRequestsUpdated += OnFriendRequestsUpdated;
    }

    void OnDestroy ()
    {
        FriendRequestManager.OnFriendRequestsUpdated -= OnFriendRequestsUpdated;
    }

    void OnFriendRequestsUpdated (bool gotFriendRequests)
    {
        // Updates that arrive while the tab is hidden are skipped. OnDisable has already cleared
        // the content, and Show builds it again from the manager's current lists.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (m_FriendRequests != null && m_SentRequests != null)
        {
            // Clearing first keeps the rebuilt rows from being added after the old ones.
            ClearMenu();
            CreateFriendRequests();
        }
    }

    public override void Show (params object[] args)
    {
        CreateFriendRequests();
    }

    void CreateFriendRequests ()
    {
        // Working on a copy means a later change to the manager's list does not alter this menu's
        // count while the rows are being built.
        m_FriendRequests = new List<FriendRequestItem>(FriendRequestManager.Instance.FriendRequestsList);
        if (m_FriendRequests.Count > 0)
        {
            // The header is created once and reused for as long as the menu stays populated. When
            // its group is empty it is hidden, not destroyed.
            if (m_ReceivedLine == null)
            {
                var line = Instantiate(m_ReceivedRequestLine, Vector3.zero, Quaternion.identity);
                line.transform.SetParent(m_ContentHolder, false);
                m_ReceivedLine = line;
            }
            m_ReceivedLine.SetActive(true);

        }
        else if (m_ReceivedLine != null)
        {
            m_ReceivedLine.SetActive(false);
        }
        for (int i = 0; i < m_FriendRequests.Count; i++)
        {
            var player = Instantiate(m_FriendPlayerItemToCopy, Vector3.zero, Quaternion.identity);
            player.transform.SetParent(m_ContentHolder, false);
            // Only the last item of each group gets true as the third Init argument. The second
            // argument is false for received rows here and true for sent rows below.
            if (i == m_FriendRequests.Count - 1)
            {
                player.Init(m_FriendRequests[i], false, true);
            }
            else
            {
                player.Init(m_FriendRequests[i], false, false);
            }
        }

        m_SentRequests = new List<FriendRequestItem>(FriendRequestManager.Instance.SentRequestsList);
        if (m_SentRequests.Count > 0)
        {
            if (m_SentLine == null)
            {
                var line = Instantiate(m_SentRequestLine, Vector3.zero, Quaternion.identity);
                line.transform.SetParent(m_ContentHolder, false);
                m_SentLine = line;
            }
            m_SentLine.SetActive(true);

        }
        else if (m_SentLine != null)
        {
            m_SentLine.SetActive(false);
        }
        for (int i = 0; i < m_SentRequests.Count; i++)
        {
            var player = Instantiate(m_FriendPlayerItemToCopy, Vector3.zero, Quaternion.identity);
            player.transform.SetParent(m_ContentHolder, false);
            if (i == m_SentRequests.Count - 1)
            {
                player.Init(m_SentRequests[i], true, true);
            }
            else
            {
                player.Init(m_SentRequests[i], true, false);
            }
        }

        // This total decides the empty-state text, which animation branch runs, and the
        // scroll-position math.
        m_RequestCount = m_FriendRequests.Count + m_SentRequests.Count;
        var yMargin = SafeAreaManager.Instance.SafeArea.y / 2;
        if (m_RequestCount >= 1)
        {
            m_NoInvitedFriends.gameObject.SetActive(false);
        }
        else
        {
            m_NoInvitedFriends.gameObject.SetActive(true);
        }

        PrepareForAnimation();
        StartCoroutine(Animate(m_RequestCount >= 1));
    }

    void OnDisable()
    {
        // Clearing here also stops the leftover tweens, so a tab that is reopened starts from
        // PrepareForAnimation's collapsed state.
        ClearMenu();
    }

    void ClearMenu()
    {
        for (int i = 0; i < m_ContentHolder.childCount; i++)
        {
            // Each child is collected with its own index, so all of them are destroyed, including
            // both headers.
            Destroy(m_ContentHolder.GetChild(i).gameObject);
        }

        StopCoroutine(Animate(m_RequestCount >= 1));
        m_FriendRequests.Clear();
        m_SentRequests.Clear();
        KillTweens();
        // Both headers were just destroyed with the other children, so the references are cleared.
        // The next build then creates new headers instead of using destroyed objects.
        m_SentLine = null;
        m_ReceivedLine = null;
    }

    public void OnClickMoreInfo()
    {
        MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("REQUIREMENTS"), LanguageManager.GetText("REQUIREMENTS_INFO"));
    }

    void KillTweens()
    {
        // Stopping the DOTween tweens on both transforms keeps an unfinished scale or resize from
        // running during a rebuild.
        m_NoInvitedFriends.transform.DOKill();
        m_ScrollRectEx.transform.DOKill();
    }

    void PrepareForAnimation()
    {
        m_NoInvitedFriends.transform.localScale = Vector3.zero;
        // The width is fixed at 1004 and the height is collapsed to 0, so Animate can grow the
        // list to m_ScrollRectExHeight (700).
        m_ScrollRectEx.GetComponent<RectTransform>().sizeDelta = new Vector2(1004, 0);
    }

    /// <summary>
    /// After a 0.1 s wait, an empty menu scales its text from 0 to 1 with an OutBack ease over 0.5
    /// s. A non-empty menu instead grows the scroll rect's height from 0 to 700 over 0.5 s.
    /// </summary>
    IEnumerator Animate(bool hasFriends)
    {
        ScrollToPos(0);
        yield return new WaitForSeconds(0.1f);
        if (!hasFriends)
        {
            m_NoInvitedFriends.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        }
        else
        {
            m_ScrollRectEx.GetComponent<RectTransform>().DOSizeDelta(new Vector2(1004, m_ScrollRectExHeight), 0.5f);
        }
    }

    void ScrollToPos(int index)
    {
        // The position is set only when there are two or more requests, which keeps the division
        // by (count - 1) from dividing by zero.
        if (m_RequestCount > 1)
        {
            m_ScrollRectEx.verticalNormalizedPosition = 1 - (index - 1) / ((float)m_RequestCount - 1);

        }
        // Setting the velocity to zero cancels any scrolling momentum left over from before the
        // rebuild.
        m_ScrollRectEx.velocity = Vector2.zero;
    }
}
