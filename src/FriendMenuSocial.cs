/*
 * A social tab that lists either the player's friend leaderboard or, when opened for another
 * player, that player's friends. Show resets the layout values and reads an optional (bool,
 * PlayerItem) pair. It then either builds the list at once or requests the friend's list from
 * FriendManager and shows a loader until OnFriendsFriendListLoaded arrives for the same id.
 * CreateFriendLeaderboard instantiates one row per entry, places the controls for the empty or
 * filled layout shifted by the safe area, and starts Animate, which scrolls the list and scales
 * the elements in one after another. OnDisable destroys the rows and removes the FriendManager
 * handlers that Show added.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendMenuSocial : SocialMenuContent
{
    [SerializeField]
    private Text m_Title = default;
    [SerializeField]
    private Text m_NoInvitedFriends = default;
    [SerializeField]
    private GameObject m_ScrollView = default;
    [SerializeField]
    private Image m_BottomLine = default;
    [SerializeField]
    private Button m_InviteFriendsButton = default;
    [SerializeField]
    private Button m_InviteFriendsWithCodeButton = default;
    [SerializeField]
    private FriendPlayerItem m_FriendPlayerItemToCopy = default;
    [SerializeField]
    private FriendsFriendPlayerItem m_FriendsFriendPlayerItemToCopy = default;
    [SerializeField]
    private Transform m_ContentHolder = default;
    [SerializeField]
    private Text m_FreeChipsText = default;
    [SerializeField]
    private ScrollRectEx m_ScrollRectEx = default;

    /// <summary>
    /// Row index that the own leaderboard scrolls to, set by FindPlayerInList.
    /// </summary>
    private int m_PlayerPos;
    [SerializeField]
    private Button m_MoreInfoButton = default;
    [SerializeField]
    private Text m_FriendsWorldMapText = default;
    [SerializeField]
    private Text m_FriendsLeaderboardsText = default;
    [SerializeField]
    private Image m_Loader = default;

    /// <summary>
    /// Height that Animate grows the scroll view to. Each build subtracts the safe-area offset from
    /// it instead of setting it, so it must be reset to 650 before every build.
    /// </summary>
    private int m_ScrollRectExHeight = 650;
    /// <summary>
    /// Scroll view y position. Each build adds to it, so like the height it is reset before every
    /// build.
    /// </summary>
    private int m_ScrollRectY = -61;
    private bool m_IsFriend = false;

    /// <summary>
    /// Entries being shown: a copy of the level leaderboard on the player's own tab, or the viewed
    /// player's friends.
    /// </summary>
    private List<PlayerItem> m_FacebookFriends = new List<PlayerItem>();

    private PlayerItem m_PlayerItem;

    public override void Show(params object[] args)
    {
        m_IsFriend = false;
        m_FacebookFriends = new List<PlayerItem>();
        m_PlayerItem = new PlayerItem();

        m_ScrollRectExHeight = 650;
        m_ScrollRectY = -61;

        if (args.Length > 0)
        {
            // When any arguments are passed, both must be present, because index 1 is read without
            // a check.
            m_IsFriend = (bool)args[0];
            m_PlayerItem = (PlayerItem)args[1];
        }

        if (m_IsFriend == false)
        {
            CreateFriendLeaderboard();
        }
        else
        {
            // Elements are hidden now because the rows may only be built after a backend reply,
            // and the layout stays hidden while the loader shows.
            PrepareForAnimation();
            if (m_PlayerItem.friendList != null)
            {
                m_FacebookFriends = new List<PlayerItem>(m_PlayerItem.friendList);
                CreateFriendLeaderboard();
            }
            else
            {
                // The friend list is not on the item yet, so it is requested. The rows are built
                // when OnFriendsFriendListLoaded delivers it.
                Singleton<FriendManager>.Instance.BackendGetSocialFriendlist(m_PlayerItem.id);
                m_Loader.gameObject.SetActive(true);
            }
        }

        FriendManager.OnFriendsFriendListLoaded += OnFriendsFriendListLoaded;
        FriendManager.OnLeaderboardLoaded += OnLeaderboardLoaded;
    }

    private void OnFriendsFriendListLoaded(PlayerItem playerItem)
    {
        // Replies for other players are ignored, for example a late reply for a friend viewed
        // earlier.
        if (m_PlayerItem.id == playerItem.id)
        {
            m_FacebookFriends = new List<PlayerItem>(playerItem.friendList);
            // Rows are built one second after the list arrives, not immediately.
            StartCoroutine(OnFriendsFriendListLoadedDelay());
        }
    }

    private void OnLeaderboardLoaded()
    {
        // A leaderboard refresh while the tab is closed does nothing; the next Show rebuilds it
        // anyway. A friend's friends list is not the leaderboard, so it stays as shown.
        if (gameObject.activeInHierarchy == false || m_IsFriend == true)
            return;

        ClearMenu();
        // Resets the height and y first, because CreateFriendLeaderboard offsets them again.
        m_ScrollRectExHeight = 650;
        m_ScrollRectY = -61;
        CreateFriendLeaderboard();
    }

    private void PrepareForAnimation()
    {
        m_Title.transform.localScale = Vector3.zero;
        m_NoInvitedFriends.transform.localScale = Vector3.zero;
        m_ScrollRectEx.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
        m_BottomLine.transform.localScale = Vector3.zero;
        m_MoreInfoButton.transform.localScale = Vector3.zero;
        m_FriendsWorldMapText.transform.localScale = Vector3.zero;
        m_FriendsLeaderboardsText.transform.localScale = Vector3.zero;
        m_InviteFriendsButton.transform.localScale = Vector3.zero;
        m_InviteFriendsWithCodeButton.transform.localScale = Vector3.zero;
    }

    private void CreateFriendLeaderboard()
    {
        if (m_IsFriend == false)
        {
            // On the own tab the leaderboard is copied again on every build, so a refresh picks up
            // new data.
            m_FacebookFriends = new List<PlayerItem>(Singleton<FriendManager>.Instance.GetLevelLeaderboardList);
        }
                
        for (int i = 0; i < m_FacebookFriends.Count; ++i)
        {
            if (m_IsFriend == false)
            {
                FriendPlayerItem facebookFriendPlayerItem = Instantiate(m_FriendPlayerItemToCopy, Vector3.zero, Quaternion.identity);
                facebookFriendPlayerItem.transform.SetParent(m_ContentHolder, false);
                facebookFriendPlayerItem.Init(m_FacebookFriends[i]);
            }
            else
            {
                FriendsFriendPlayerItem friendsFriendPlayerItem = Instantiate(m_FriendsFriendPlayerItemToCopy, Vector3.zero, Quaternion.identity);
                friendsFriendPlayerItem.transform.SetParent(m_ContentHolder, false);
                friendsFriendPlayerItem.Init(m_FacebookFriends[i]);
            }
        }

        // Half the safe area's y becomes the offset for every element, and a quarter goes to the
        // scroll y. With SafeArea.y of 100, the offset is 50, the height drops from 650 to 600 and
        // the y rises from -61 to -36.
        float extandetOffset = Singleton<SafeAreaManager>.Instance.SafeArea.y / 2;
        float realHalf = extandetOffset / 2;

        // On the own tab a single entry still counts as empty, while a friend's list needs zero
        // entries to count as empty. Animate receives the opposite of this test as hasFriends.
        if ((m_IsFriend == false && m_FacebookFriends.Count <= 1) || (m_IsFriend == true && m_FacebookFriends.Count == 0))
        {
            m_NoInvitedFriends.gameObject.SetActive(true);
            m_ScrollView.gameObject.SetActive(false);
            m_FriendsWorldMapText.gameObject.SetActive(true);
            m_FriendsLeaderboardsText.gameObject.SetActive(true);

            m_ScrollRectExHeight -= (int)extandetOffset;
            m_ScrollRectY += (int)realHalf;

            m_ScrollRectEx.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, m_ScrollRectY);
            m_NoInvitedFriends.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 90 + extandetOffset);
            m_InviteFriendsButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-237.5f, -260 + extandetOffset);
            m_InviteFriendsWithCodeButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(272.5f, -256 + extandetOffset);
            m_BottomLine.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 358 + extandetOffset);
            m_MoreInfoButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-517, 233 + extandetOffset);
        }
        else
        {
            m_NoInvitedFriends.gameObject.SetActive(false);
            m_ScrollView.gameObject.SetActive(true);
            m_FriendsWorldMapText.gameObject.SetActive(false);
            m_FriendsLeaderboardsText.gameObject.SetActive(false);

            m_ScrollRectExHeight -= (int)extandetOffset;
            m_ScrollRectY += (int)realHalf;

            // The fixed positions for the filled layout sit lower than the empty ones (for
            // example, the bottom line is at 152 instead of 358), and both are shifted up by the
            // same offset.
            m_ScrollRectEx.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, m_ScrollRectY);
            m_InviteFriendsButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-237.5f, -456 + extandetOffset);
            m_InviteFriendsWithCodeButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(272.5f, -451.5f + extandetOffset);
            m_BottomLine.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 152 + extandetOffset);
            m_MoreInfoButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-517, 37 + extandetOffset);
        }

        // Everything is scaled to zero, and the scroll view's sizeDelta is set to zero, so that
        // Animate can grow each element from nothing, including the scroll height up to
        // m_ScrollRectExHeight.
        PrepareForAnimation();

        m_Loader.gameObject.SetActive(false);
        StartCoroutine(Animate((m_IsFriend == false && m_FacebookFriends.Count > 1) || (m_IsFriend == true && m_FacebookFriends.Count > 0)));
    }

    private void OnDisable()
    {
        ClearMenu();
        FriendManager.OnLeaderboardLoaded -= OnLeaderboardLoaded;
        FriendManager.OnFriendsFriendListLoaded -= OnFriendsFriendListLoaded;
    }

    private void ClearMenu()
    {
        // Unity's Destroy takes effect at the end of the frame, so childCount does not change
        // during this loop and every row is reached.
        for (int i = 0; i < m_ContentHolder.childCount; ++i)
        {
            Destroy(m_ContentHolder.GetChild(i).gameObject);
        }

        StopCoroutine(Animate((m_IsFriend == false && m_FacebookFriends.Count > 1) || (m_IsFriend == true && m_FacebookFriends.Count > 0)));

        // Emptying the list and stopping the tweens leaves the next Show to start from nothing.
        m_FacebookFriends.Clear();
        KillTweens();
        m_Loader.gameObject.SetActive(false);
    }

    public void OnInviteFriendsClicked()
    {
        // Only reports the action to APIManager.
        Singleton<APIManager>.Instance.ReportAPIAction("facebookInvite");
    }

    private void KillTweens()
    {
        m_Title.transform.DOKill();
        m_NoInvitedFriends.transform.DOKill();
        m_ScrollRectEx.transform.DOKill();
        m_BottomLine.transform.DOKill();
        m_FriendsWorldMapText.transform.DOKill();
        m_FriendsLeaderboardsText.transform.DOKill();
        m_InviteFriendsButton.transform.DOKill();
        m_InviteFriendsWithCodeButton.transform.DOKill();
    }

    private IEnumerator OnFriendsFriendListLoadedDelay()
    {
        yield return new WaitForSeconds(1f);

        CreateFriendLeaderboard();
    }

    private IEnumerator Animate(bool hasFriends)
    {
        if (hasFriends == true && m_IsFriend == false)
        {
            // On the own tab the list scrolls to two rows above the player, and the tweens start
            // after the end of the frame.
            FindPlayerInList();
            ScrollToPos(m_PlayerPos);
            yield return new WaitForEndOfFrame();
        }
        else if (m_IsFriend == true)
        {
            // A friend's list always starts at the top.
            ScrollToPos(0);
        }

        yield return new WaitForSeconds(0.1f);
        m_Title.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);

        // The empty layout scales in the "no friends" text, while the filled layout grows the
        // scroll view's height.
        if (hasFriends == false)
        {
            m_NoInvitedFriends.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }
        else
        {
            m_ScrollRectEx.GetComponent<RectTransform>().DOSizeDelta(new Vector2(0, m_ScrollRectExHeight), 0.5f);
        }

        yield return new WaitForSeconds(0.1f);
        m_BottomLine.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        m_MoreInfoButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        m_InviteFriendsButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        m_InviteFriendsWithCodeButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        // The two extra texts appear only in the empty layout, after a longer pause.
        if (hasFriends == false)
        {
            yield return new WaitForSeconds(0.25f);
            m_FriendsWorldMapText.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
            m_FriendsLeaderboardsText.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }
    }

    private void FindPlayerInList()
    {
        for (int i = 0; i < m_FacebookFriends.Count; ++i)
        {
            if (m_FacebookFriends[i].isUser == true)
            {
                // A player at index 5 gives a position of 3. If there are several matches, the
                // last one wins. If there is none, the value from an earlier build remains.
                m_PlayerPos = i - 2;
            }
        }
    }

    private void ScrollToPos(int index)
    {
        if (m_FacebookFriends.Count > 1)
        {
            // A normalized position of 1 is the top. For index 3 and 11 entries, the result is 1 −
            // 2/10 = 0.8.
            m_ScrollRectEx.verticalNormalizedPosition = 1f - (((float)(index - 1)) / ((float)m_FacebookFriends.Count - 1));
        }

        // Velocity is set to zero so that leftover scroll inertia does not move the list away from
        // the position just set.
        m_ScrollRectEx.velocity = Vector2.zero;
    }

    public void OnClickMoreInfo()
    {
        MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("REQUIREMENTS").ToUpper(), LanguageManager.GetText("REQUIREMENTS_INFO"));
    }

    public void OnInviteFriendsWithCodeClicked()
    {
        // Opens the code-entry popup on top of this tab.
        MenuManager.Instance.Show<AddFriendByCodeMenu>();
    }
}
