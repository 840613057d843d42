/*
 * Shows Steam leaderboards with three boards and Global or Friends filters. Opening the menu
 * clears old rows, scales in the headers and fetches the highest-chipstack board. A fetched board
 * is cached in m_LbCache, so switching filters rebuilds rows from the cache without another
 * request. Rows are built one per frame by a coroutine, and any running build is stopped before a
 * new one starts. Hide clears the current board name, so the next Show fetches again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using EasySteamLeaderboard;
using DG.Tweening;

public class SteamLeaderboardsMenu : BaseMenu
{

    [SerializeField]
    private GameObject m_EntriesContainer;

    [SerializeField]
    private GameObject m_EntryPrefab;

    [SerializeField]
    private ESL_LeaderboardEntryUI m_YourEntryUI;

    [Header("Button toggles")]
    public GameObject[] ActiveInactiveHighestChips = new GameObject[2];
    public GameObject[] ActiveInactiveWinStreak = new GameObject[2];
    public GameObject[] ActiveInactiveBustedPlayers = new GameObject[2];

    private List<GameObject> m_EntriesObjs = new List<GameObject>();

    private ESL_LeaderboardUI.LeaderboardFilter m_CurrentFilter;

    /// <summary>
    /// Null until the first successful fetch; filter changes before then only record the filter.
    /// </summary>
    private ESL_Leaderboard m_LbCache = null;

    public Text errorMessageText;

    [Header("Stuff for animation")]
    public CanvasGroup leaderBoardNamesCanvasGroup;
    public GameObject[] leaderBoardNames;

    private string m_currentLeaderboard;
    /// <summary>
    /// Tracks the running row build so that a new build can stop it first.
    /// </summary>
    private Coroutine populateEntries;

    private void Start()
    {
        SetUserDefaultStats();
    }

    public override void Show(params object[] args)
    {
        ResetUI();
        base.Show();
        SetTopButtons("LB_HIGHEST_CHIPSTACK");
        // Entries are fetched after the header scale-in animation, about 0.6 s after Show.
        StartCoroutine(ShowRoutine());
    }

    public override void Hide()
    {
        m_currentLeaderboard = "";
        base.Hide();
        ResetUI();
        HideAll();
    }

    IEnumerator ShowRoutine()
    {
        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < leaderBoardNames.Length; i++)
        {
            leaderBoardNames[i].transform.DOScale(1f, 0.5f).SetEase(Ease.InSine);
        }
        m_YourEntryUI.transform.DOScale(1f, 0.5f).SetEase(Ease.InSine);

        yield return new WaitForSeconds(0.5f);

        FetchLeaderboardByName("LB_HIGHEST_CHIPSTACK");
    }

    void HideAll()
    {
        m_YourEntryUI.transform.DOScale(0, 0.5f).SetEase(Ease.InSine);
        for (int i = 0; i < leaderBoardNames.Length; i++)
        {
            // Zero duration snaps the headers to scale 0 so ShowRoutine can scale them back in;
            // the player's own row shrinks over 0.5 s instead.
            leaderBoardNames[i].transform.DOScale(0f, 0f);
        }
    }

    private void OnEnable()
    {
        ESL_LeaderboardFilterSelector.onFilterSelected += ESL_LeaderboardFilterSelector_onFilterSelected;
    }

    void OnDisable()
    {
        ESL_LeaderboardFilterSelector.onFilterSelected -= ESL_LeaderboardFilterSelector_onFilterSelected;
    }

    private void SetUserDefaultStats()
    {
        // Rank -1 and score "-" act as placeholders until real data arrives.
        m_YourEntryUI.Initialize("YOU", -1, "-", RFG_ESL_Singleton<ESL_Manager>.Instance.GetAvatar(SteamUser.GetSteamID()));
    }

    private void ESL_LeaderboardFilterSelector_onFilterSelected(ESL_LeaderboardUI.LeaderboardFilter filter)
    {
        // Choosing the filter that is already active does nothing.
        if (filter != this.m_CurrentFilter)
        {
            this.m_CurrentFilter = filter;

            if (this.m_LbCache != null)
            {
                PopulateEntriedBasedOnFilter();
                SetTopButtons(m_LbCache.ID);
            }
        }
    }

    private void PopulateEntriedBasedOnFilter()
    {
        if (populateEntries != null)
        {
            StopCoroutine(populateEntries);
        }
        // Starting a coroutine on an inactive object would fail, so the rebuild is skipped; the
        // earlier stop still happens.
        if (!this.gameObject.activeSelf) return;
        if (this.m_CurrentFilter == ESL_LeaderboardUI.LeaderboardFilter.Global)
        {
            populateEntries = StartCoroutine(this.PopulateEntries(this.m_LbCache.GlobalEntries));
        }
        else if (this.m_CurrentFilter == ESL_LeaderboardUI.LeaderboardFilter.Friends)
        {
            populateEntries = StartCoroutine(this.PopulateEntries(this.m_LbCache.FriendsEntries));
        }
    }

    /// <summary>
    /// Starts by clearing the old rows, then builds one row per frame in list order. Friends rows
    /// show their position in the list as rank (1, 2, 3…), while global rows keep the entry's own
    /// data.
    /// </summary>
    private IEnumerator PopulateEntries(List<ESL_LeaderboardEntry> entries)
    {
        ResetUI();
        this.m_YourEntryUI.Initialize("YOU", this.m_LbCache.SteamUserEntry.GlobalRank, this.m_LbCache.SteamUserEntry.Score, this.m_LbCache.SteamUserEntry.PlayerAvatar);
        Debug.Log(entries.Count);

        for (int i = 0; i < entries.Count; i++)
        {
            yield return new WaitForSeconds(0.003f);
            GameObject temp = Instantiate(m_EntryPrefab, m_EntriesContainer.transform, false);
            ESL_LeaderboardEntryUI temp2 = temp.GetComponent<ESL_LeaderboardEntryUI>();
            if (this.m_CurrentFilter == ESL_LeaderboardUI.LeaderboardFilter.Global)
            {
                temp2.Initialize(entries[i]);
            }
            else if (this.m_CurrentFilter == ESL_LeaderboardUI.LeaderboardFilter.Friends)
            {
                temp2.Initialize(entries[i].PlayerName, i + 1, entries[i].Score, entries[i].PlayerAvatar);
            }

            // The player's row is found by matching name, global rank and score together; that row
            // is relabelled "YOU" and highlighted.
            if (entries[i].PlayerName == m_LbCache.SteamUserEntry.PlayerName && entries[i].GlobalRank == m_LbCache.SteamUserEntry.GlobalRank && entries[i].Score == m_LbCache.SteamUserEntry.Score)
            {
                temp2.PlayerNameText.text = "YOU";
                temp2.UserBackground.gameObject.SetActive(true);
            }
            else
            {
                temp2.UserBackground.gameObject.SetActive(false);
            }
            // Each row starts at scale 0 and grows to full size over 0.5 s.
            temp.transform.localScale = new Vector2(0, 0);
            temp.transform.DOScale(1f, 0.5f).SetEase(Ease.InSine);
            m_EntriesObjs.Add(temp);
            yield return null;
        }
    }

    private void ResetUI()
    {
        for (int i = 0; i < m_EntriesObjs.Count; i++)
        {
            // Tweens are killed before destroying so that none keep animating a destroyed
            // transform.
            m_EntriesObjs[i].transform.DOKill();
            Destroy(m_EntriesObjs[i]);
        }
        m_EntriesObjs.Clear();
        m_YourEntryUI.Reset();

        errorMessageText.gameObject.SetActive(false);
    }

    public void FetchLeaderboardByName(string leaderboardName)
    {

        Debug.Log("Fetch " + leaderboardName);
        // Requesting the board already shown is ignored, which avoids a refetch when its button is
        // pressed again.
        if (m_currentLeaderboard == leaderboardName) return;
        m_currentLeaderboard = leaderboardName;
        SetTopButtons(leaderboardName);
        // Requests ranks 1 to 20.
        FetchLeaderboardWithID(leaderboardName, 1, 20);
    }

    private void SetTopButtons(string leaderboardName)
    {
        // A name other than these three leaves the buttons as they are.
        if (leaderboardName == "LB_HIGHEST_CHIPSTACK")
        {
            ActiveInactiveHighestChips[0].SetActive(true);
            ActiveInactiveHighestChips[1].SetActive(false);
            ActiveInactiveBustedPlayers[0].SetActive(false);
            ActiveInactiveBustedPlayers[1].SetActive(true);
            ActiveInactiveWinStreak[0].SetActive(false);
            ActiveInactiveWinStreak[1].SetActive(true);
        }
        else if (leaderboardName == "LB_TOURNAMENT_WIN_STREAK")
        {
            ActiveInactiveHighestChips[0].SetActive(false);
            ActiveInactiveHighestChips[1].SetActive(true);
            ActiveInactiveBustedPlayers[0].SetActive(false);
            ActiveInactiveBustedPlayers[1].SetActive(true);
            ActiveInactiveWinStreak[0].SetActive(true);
            ActiveInactiveWinStreak[1].SetActive(false);
        }
        else if(leaderboardName == "LB_BUSTED_PLAYERS")
        {
            ActiveInactiveHighestChips[0].SetActive(false);
            ActiveInactiveHighestChips[1].SetActive(true);
            ActiveInactiveBustedPlayers[0].SetActive(true);
            ActiveInactiveBustedPlayers[1].SetActive(false);
            ActiveInactiveWinStreak[0].SetActive(false);
            ActiveInactiveWinStreak[1].SetActive(true);
        }
    }

    private void FetchLeaderboardWithID(string lbid, int startRange, int endRange)
    {
        // The loader overlay is hidden again on both the success and the failure path.
        MenuManager.Instance.Show("LoaderOverlay");
        RFG_ESL_Singleton<EasySteamLeaderboards>.Instance.GetLeaderboard(lbid, delegate (ESL_Leaderboard result)
        {
            Debug.Log("Fetched " + lbid + " with state: " + result.resultCode);
            if (result.resultCode == ESL_ResultCode.Success)
            {
                this.m_LbCache = result;
                PopulateEntriedBasedOnFilter();
                MenuManager.Instance.Hide("LoaderOverlay");
            }
            else
            {
                // On failure, any running row build is stopped and the rows are cleared. An error
                // text appears only for the not-initialized and timed-out codes; other failures
                // leave an empty list.
                StopAllCoroutines();
                ResetUI();
                if (result.resultCode == ESL_ResultCode.SteamworksNotInitialized)
                {
                    errorMessageText.text = LanguageManager.GetText("COULD_NOT_CONNECT_TO_STEAM").ToUpper();
                    errorMessageText.gameObject.SetActive(true);
                }else if (result.resultCode == ESL_ResultCode.TimedOut)
                {
                    errorMessageText.text = LanguageManager.GetText("TIMED_OUT_LEADERBOARD_FETCH").ToUpper();
                    errorMessageText.gameObject.SetActive(true);
                }
                MenuManager.Instance.Hide("LoaderOverlay");
            }
        }, startRange, endRange);
    }
}
