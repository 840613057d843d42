/*
 * A social menu with three tab buttons that switches between content panels. The panels cover the
 * user's profile, friends and friend requests, and another player's profile and friends. Awake
 * creates one panel per prefab. Show reads the requested tab and the optional player, sprite and
 * friend-of-friend flag. SetTabActive then activates the matching panel, colours the tab titles,
 * shows or hides the requests tab and separator lines, and asks the panel to show its data. With
 * the friend-of-friend flag set, the tab bar is hidden and an add friend button or pending text
 * appears instead. While the menu is open, request updates, leaderboard loads and Facebook logins
 * refresh it, and a staggered scale animation plays on opening.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SocialMenu : BaseMenu
{
    /// <summary>
    /// Prefab order must follow the SocialMenuTab values: the prefab at index i becomes the panel
    /// for tab value i.
    /// </summary>
    public List<GameObject> tabPrefabs = new List<GameObject>();

    /// <summary>
    /// Indexed by each panel's tabIndex, not by its tab type, and tabTitles must use the same
    /// order.
    /// </summary>
    public List<GameObject> tabButtons = new List<GameObject>();
    
    /// <summary>
    /// Holds two separator lines on each side; ActivateTabLines and HideAllTabs address indices 0
    /// and 1 directly.
    /// </summary>
    public List<GameObject> tabLines_left = new List<GameObject>();
    
    public List<GameObject> tabLines_right = new List<GameObject>();

    public List<Text> tabTitles = new List<Text>();
    
    public static System.Action OnSocialMenuClosed;
    public static System.Action<SocialMenuContent> OnActiveSocialMenuContentChanged;

    public Transform tabHolder;

    public Color tabActiveColor;

    public Color tabInactiveColor;
    
    private SocialMenuContent _activeContent;
    
    private List<SocialMenuContent> _tabContent = new List<SocialMenuContent>();
    
    /// <summary>
    /// The player whose profile is being viewed; null means the menu shows the user's own data.
    /// </summary>
    private PlayerItem m_PlayerItem = null;

    private Sprite m_Sprite = null;
    
    /// <summary>
    /// When true, the tab buttons are hidden and the add friend button or pending text is shown in
    /// their place.
    /// </summary>
    private bool m_IsFriendOfFriend = false;

    [SerializeField]
    private GameObject m_Header;

    [SerializeField]
    private Text m_PlayerName;

    [SerializeField]
    private Button m_AddFriendButton;
    
    [SerializeField]
    private GameObject m_PendingRequestText;
    
    [SerializeField]
    private GameObject m_FriendRequestsAlert;
    
    [SerializeField]
    private Text m_FriendRequestsText;
    
    /// <summary>
    /// The tab last requested; refreshes after request updates reuse it.
    /// </summary>
    SocialMenuTab m_menuTab;
    
    private void Awake()
    {
        _tabContent = new List<SocialMenuContent>();
        for (int i = 0; i < tabPrefabs.Count; i++)
        {
            // Each panel gets its tab type from its list position, and SetTabActive finds panels
            // the same way.
            _tabContent.Add(Instantiate(tabPrefabs[i]).GetComponent<SocialMenuContent>());
            _tabContent[i].transform.SetParent(tabHolder, false);
            _tabContent[i].SetType((SocialMenuTab) i);
        }

        FriendRequestManager.OnFriendRequestsUpdated += OnFriendRequestsUpdated;
        FriendManager.OnLeaderboardLoaded += OnLeaderboardLoaded;
        APIManager.OnAPIActionComplete += OnAPIActionComplete;
    }

    private void OnDestroy()
    {
        FriendRequestManager.OnFriendRequestsUpdated -= OnFriendRequestsUpdated;
        FriendManager.OnLeaderboardLoaded -= OnLeaderboardLoaded;
        APIManager.OnAPIActionComplete -= OnAPIActionComplete;
    }

    public override void Show(params object[] args)
    {
        base.Show();
        string sceneName = SceneManager.GetActiveScene().name;
        m_PlayerName.text = LanguageManager.GetText("YOU").ToUpper();
        // Argument 0, the tab, is required. The player, sprite and flag arguments after it are
        // optional, and their fields are reset first so values from an earlier opening do not
        // carry over.
        m_menuTab = (SocialMenuTab) args[0];
        m_PlayerItem = null;
        m_Sprite = null;
        m_IsFriendOfFriend = false;

        if (args.Length > 1)
        {
            m_PlayerItem = (PlayerItem) args[1];
            m_PlayerName.text = m_PlayerItem.displayName;
        }
        if (args.Length > 2)
        {
            m_Sprite = (Sprite)args[2];
        }

        if (args.Length > 3)
        {
            m_IsFriendOfFriend = (bool)args[3];
        }
        
        CheckAlertActivation();
        SetTabActive(m_menuTab);
        
        // Scales are zeroed before Animate starts, so the header and tab buttons grow from
        // nothing.
        PrepareForAnimation();

        StartCoroutine(Animate());
    }

    void CheckAlertActivation()
    {
        // The badge shows the number of received requests, for example "2" for two pending
        // requests, and is hidden when there are none.
        m_FriendRequestsAlert.SetActive(FriendRequestManager.Instance.FriendRequestsList.Count > 0);
        if (m_FriendRequestsAlert.activeSelf)
        {
            m_FriendRequestsText.text = FriendRequestManager.Instance.FriendRequestsList.Count.ToString();
        }
    }

    void TurnFriendTabOn(bool turnOn)
    {
        tabButtons[1].GetComponent<Button>().interactable = turnOn;
    }

    void OnFriendRequestsUpdated(bool gotFriendRequests)
    {
        if (MenuManager.Instance.MenuOpen("SocialMenu"))
        {
            CheckAlertActivation();
            
            // Profile and Friends refresh with a forced call, which rebuilds the tab states
            // without asking the panel to show again. Other tabs take the normal path, which
            // returns early when that tab is already active.
            if (m_menuTab == SocialMenuTab.Profile || m_menuTab == SocialMenuTab.Friends)
            {
                SetTabActive(m_menuTab, forced: true);
            }
            else
            {
                SetTabActive(m_menuTab);
            }
            
            if (!m_IsFriendOfFriend)
            {
                ActivateTabLines();
            }
        }
    }

    void OnLeaderboardLoaded()
    {
        if (MenuManager.Instance.MenuOpen("SocialMenu"))
        {
            TurnFriendTabOn(true);
        }
    }

    void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
        // The friends tab button stays disabled from a Facebook login until OnLeaderboardLoaded
        // turns it back on.
        if (actionName == "facebookLogin" && MenuManager.Instance.MenuOpen("SocialMenu"))
        {
            TurnFriendTabOn(false);
        }
    }

    // If social menu is close, reset local variables.
    private void OnDisable()
    {
        m_PlayerItem = null;
        _activeContent = null;
        // Re-enables the friends tab so the next opening does not start with it locked.
        TurnFriendTabOn(true);

        KillTweens();
        StopCoroutine(Animate());

        OnSocialMenuClosed?.Invoke();
    }

    void SetTabActive(SocialMenuTab tab, bool forced = false)
    {
        // Without social authentication, asking for the friends tab shows the Facebook upsell
        // popup instead and leaves the current tab unchanged.
        if (!Singleton<SocialManager>.Instance.HasAuthentication())
        {
            if (tab == SocialMenuTab.Friends)
            {
                MenuManager.Instance.Show<FacebookUpsellPopupMenu>();
                return;
            }
        }
        
        // The add friend controls start hidden on every call, and HideAllTabs turns them back on
        // when needed.
        m_AddFriendButton.gameObject.SetActive(false);
        m_PendingRequestText.SetActive(false);
        // An unforced call for the tab already showing goes no further, except that it hides the
        // tab bar again in the friend-of-friend view.
        if (!forced)
        {
            if (_activeContent != null && _activeContent.tabType == tab) {
                if (m_IsFriendOfFriend)
                {
                    HideAllTabs();
                }
                return;
            }
        }

        // Activates only the panel whose list index equals the tab value and announces it to
        // listeners.
        for (int i = 0; i < _tabContent.Count; i++)
        {
            if ((int) tab == i)
            {
                _tabContent[i].gameObject.SetActive(true);
                _activeContent = _tabContent[i];

                OnActiveSocialMenuContentChanged?.Invoke(_activeContent);
            }
            else
            {
                _tabContent[i].gameObject.SetActive(false);
            }
        }
        
        for (int i = 0; i < tabButtons.Count; i++)
        {
            tabButtons[i].SetActive(true);
            // Highlights the button at the active panel's tabIndex and dims all the others.
            if (i == _activeContent.tabIndex)
            {
                tabTitles[i].color = tabActiveColor;
            }
            else
            {
                tabTitles[i].color = tabInactiveColor;
            }
        }

        // The requests tab is hidden when the player is not authenticated or has neither received
        // nor sent requests. This must come after the loop above, which has just made every button
        // visible.
        if (!Singleton<SocialManager>.Instance.HasAuthentication() ||
            (FriendRequestManager.Instance.FriendRequestsList.Count == 0 &&
             FriendRequestManager.Instance.SentRequestsList.Count == 0))
        {
            DisableRequestsTab();
        }

        ActivateTabLines();
        
        // A forced refresh stops here, so the panel keeps its data and the friend-of-friend hiding
        // is not repeated.
        if (forced)
        {
            return;
        }
        switch (_activeContent.tabType)
        {
            case SocialMenuTab.Profile:
                m_PlayerItem = null;
                _activeContent.Show();
                break;
            // Another player's profile and friends never show the requests tab.
            case SocialMenuTab.FriendProfile:
                DisableRequestsTab();
                _activeContent.Show(m_PlayerItem, m_Sprite, m_IsFriendOfFriend);
                break;
            case SocialMenuTab.Friends:
                m_PlayerItem = null;
                _activeContent.Show();
                break;
            case SocialMenuTab.FriendFriends:
                DisableRequestsTab();
                _activeContent.Show(true, m_PlayerItem);
                break;
            case SocialMenuTab.Requests:
                _activeContent.Show();
                break;
        }

        if (m_IsFriendOfFriend)
        {
            HideAllTabs();
        }
    }

    public void ClickedTab(int tabIndex)
    {
        switch (tabIndex)
        {
            case 0:
                // Index 0 opens the user's profile, or the viewed player's profile when one is
                // set; index 1 likewise maps to Friends or FriendFriends, and index 2 to Requests.
                if (m_PlayerItem == null)
                {
                    m_menuTab = SocialMenuTab.Profile;
                    SetTabActive(m_menuTab);
                }
                else
                {
                    m_menuTab = SocialMenuTab.FriendProfile;
                    SetTabActive(m_menuTab);
                }
                break;
            case 1:
                if (m_PlayerItem == null)
                {
                    // Without authentication, Friends is requested but m_menuTab stays as it was,
                    // since SetTabActive will only show the upsell popup.
                    if (!Singleton<SocialManager>.Instance.HasAuthentication())
                    {
                        SetTabActive(SocialMenuTab.Friends);
                    }
                    else
                    {
                        m_menuTab = SocialMenuTab.Friends;
                        SetTabActive(m_menuTab);
                    }
                }
                else
                {
                    m_menuTab = SocialMenuTab.FriendFriends;
                    SetTabActive(m_menuTab);
                }
                break;
            case 2:
                m_menuTab = SocialMenuTab.Requests;
                SetTabActive(m_menuTab);
                break;
        }
    }

    public void AddFriendClicked()
    {
        // Sends the request to the viewed player, so this relies on a player having been passed to
        // Show.
        FriendRequestManager.Instance.BackendSendFriendRequest(m_PlayerItem.id);
    }

    void DisableForSteam()
    {
        tabLines_left[0].SetActive(false);
        tabLines_left[1].SetActive(false);
        tabLines_right[0].SetActive(false);
        tabLines_right[1].SetActive(false);
        
        tabButtons[1].SetActive(false);
        tabButtons[2].SetActive(false);
    }

    void DisableRequestsTab()
    {
        tabLines_left[1].SetActive(false);
        tabButtons[2].SetActive(false);
    }
    void ActivateTabLines()
    {
        // Which separator lines show depends on the active button. With index 1, only left[1] and
        // right[0] show, and any other index leaves the lines as they were.
        switch (_activeContent.tabIndex)
        {
            case 0:
                tabLines_left[0].SetActive(true);
                tabLines_left[1].SetActive(true);
                tabLines_right[0].SetActive(false);
                tabLines_right[1].SetActive(false);
                break;
            case 1:
                tabLines_left[0].SetActive(false);
                tabLines_left[1].SetActive(true);
                tabLines_right[0].SetActive(true);
                tabLines_right[1].SetActive(false);
                break;
            case 2:
                tabLines_left[0].SetActive(false);
                tabLines_left[1].SetActive(false);
                tabLines_right[0].SetActive(true);
                tabLines_right[1].SetActive(true);
                break;
        }
    }

    void HideAllTabs()
    {
        tabLines_left[0].SetActive(false);
        tabLines_left[1].SetActive(false);
        tabLines_right[0].SetActive(false);
        tabLines_right[1].SetActive(false);

        for (int i = 0; i < tabButtons.Count; i++)
        {
            tabButtons[i].SetActive(false);
        }

        // Requires m_PlayerItem. Friends see neither control, a declined request hides the add
        // friend button, and a sent request shows the pending text in its place.
        if (m_PlayerItem.isUserFriend)
        {
            m_AddFriendButton.gameObject.SetActive(false);
            m_PendingRequestText.SetActive(false);
        }
        else
        {
            m_AddFriendButton.gameObject.SetActive(true);
            m_PendingRequestText.SetActive(false);

            bool isRequestDeclined = FriendRequestManager.Instance.IsRequestDeclined(m_PlayerItem.id);
            if (isRequestDeclined)
            {
                m_AddFriendButton.gameObject.SetActive(false);
                return;
            }
            
            bool isRequestSent = FriendRequestManager.Instance.IsRequestSent(m_PlayerItem.id);
            if (isRequestSent)
            {
                m_AddFriendButton.gameObject.SetActive(false);
                m_PendingRequestText.SetActive(true);
            }
        }
    }

    private void PrepareForAnimation()
    {
        m_Header.transform.localScale = Vector3.zero;
        for (int i = 0; i < tabButtons.Count; i++)
        {
            tabButtons[i].transform.localScale = Vector3.zero;
        }

        if (m_IsFriendOfFriend)
        {
            m_AddFriendButton.transform.localScale = Vector3.zero;
            m_PendingRequestText.transform.localScale = Vector3.zero;
        }
    }

    private void KillTweens()
    {
        // Stops any running scale tweens so that closing the menu leaves no tween running on these
        // objects.
        m_Header.transform.DOKill();
        for (int i = 0; i < tabButtons.Count; i++)
        {
            tabButtons[i].transform.DOKill();
        }

        if (m_IsFriendOfFriend)
        {
            m_AddFriendButton.transform.DOKill();
            m_PendingRequestText.transform.DOKill();
        }
    }

    private IEnumerator Animate()
    {
        // The header grows over 0.33 seconds, and the 0.35-second wait starts the next step just
        // after that ends.
        m_Header.transform.DOScale(1, 0.33f);
        yield return new WaitForSeconds(0.35f);
        
        if (m_IsFriendOfFriend)
        {
            // The friend-of-friend view waits one more second, then grows the add friend button
            // and the pending text together.
            yield return new WaitForSeconds(1f);
            m_AddFriendButton.transform.DOScale(1, 0.33f);
            m_PendingRequestText.transform.DOScale(1, 0.33f);
        }
        else
        {
            // Tab buttons grow one after another, 0.1 seconds apart; with three buttons, the last
            // one starts 0.55 seconds after opening.
            for (int i = 0; i < tabButtons.Count; i++)
            {
                tabButtons[i].transform.DOScale(1, 0.33f);
                yield return new WaitForSeconds(0.1f);
            }   
        }
    }
}
