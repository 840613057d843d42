/*
 * Shows a friend's profile panel with name, picture, chips, tickets, level, an optional
 * notorious-ranking badge, last played match, and poker and blackjack statistics and trophy counts
 * set beside the local user's own numbers, then plays a staggered entrance animation. Show reads
 * its arguments by position and fills the text fields from the friend's PlayerItem and from
 * Statistics.Instance. It then picks one of two layouts, resets the animated elements to hidden
 * and starts the Animate coroutine. Trophy map events toggle a flag that blocks
 * OnClickLastPlayedMatch while a trophy animation is shown. That handler opens a boat spot or
 * scrolls the world map to the friend's last played spot, then closes the social menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FriendProfileMenuSocial : SocialMenuContent
{
    [Space(20)]
    [SerializeField] private List<Sprite> m_NotoriousImages = new List<Sprite>();
    
    /// <summary>
    /// Set by Show from args[0] and kept so that OnClickLastPlayedMatch and NotoriousRankingExist
    /// can read the friend's data after the panel is open. It stays null until the first Show that
    /// passes arguments.
    /// </summary>
    private PlayerItem m_FriendPlayerItem;
    /// <summary>
    /// Set only by Show's third argument; it selects AdjustPositions over RegularPositions. It is
    /// not reset when a later Show passes fewer arguments, so the previous layout choice carries
    /// over.
    /// </summary>
    private bool m_IsFriendOfFriend;

    #region FRIEND INFO

    [Header("Friend info")]
    [SerializeField] private GameObject m_FriendInfo;
    [SerializeField] private Text m_FriendNameText;
    [SerializeField] private Image m_FriendImage;
    [SerializeField] private Button m_FriendRequestButton;
        
    #endregion
    
    #region FRIEND PROGRESS
        
    [SerializeField] [Header("Friend progress")] private RectTransform m_FriendProgress;
    [SerializeField] private Text m_FriendChipsText;
    [SerializeField] private Text m_FriendTicketsText;
    [SerializeField] private Text m_FriendLevelText;
    [SerializeField] private Image m_FriendNotoriousRankingImage;
    [SerializeField] private Text m_FriendLastPlayedMatchText;
        
    #endregion

    #region FRIEND STATISTICS

    [Header("Friend statistics")]
    [SerializeField] private Text m_FriendPokerMatchesWonText;
    [SerializeField] private Text m_FriendPokerHandsWonText;
    [SerializeField] private Text m_FriendPokerBestHandText;
    [SerializeField] private Text m_FriendPokerBiggestPotWonText;
    [SerializeField] private Text m_FriendObjectivesCompletedText;
    [SerializeField] private Text m_FriendBlackjackHandsPlayedText;
    [SerializeField] private Text m_FriendBlackjackWinRateText;
    
    #endregion
    
    #region FRIEND TROPHIES
        
    [Header("Friend trophies")]
    [SerializeField] private Text m_FriendTrophyGoldCountText;
    [SerializeField] private Text m_FriendTrophySilverCountText;
    [SerializeField] private Text m_FriendTrophyBronzeCountText;

    #endregion

    #region USER STATISTICS

    [Header("User statistics")] 
    [SerializeField] [Space(10)] private Text m_UserPokerMatchesWonText;
    [SerializeField] private Text m_UserPokerHandsWonText;
    [SerializeField] private Text m_UserPokerBestHandText;
    [SerializeField] private Text m_UserPokerBiggestPotWonText;
    [SerializeField] private Text m_UserObjectivesCompletedText;
    [SerializeField] private Text m_UserBlackjackHandsPlayedText;
    [SerializeField] private Text m_UserBlackjackWinRateText;
        
    #endregion
        
    #region USER TROPHIES
        
    [Header("User trophies")]
    [SerializeField] private Text m_UserTrophyGoldCountText;
    [SerializeField] private Text m_UserTrophySilverCountText;
    [SerializeField] private Text m_UserTrophyBronzeCountText;

    #endregion

    #region ANIMATION INFO

    [Header("Animate")]
    [SerializeField] [Space(15)] private GameObject m_FriendImageHolder;
        
    #region PROGRESS
        
    [SerializeField] private GameObject m_FriendChipsHolder;
    [SerializeField] private GameObject m_FriendTicketsHolder;
    [SerializeField] private GameObject m_FriendLevelHolder;
    [SerializeField] private GameObject m_FriendNotoriousRankingHolder;
    [SerializeField] private GameObject m_FriendLastPlayedMatchHolder;
        
    #endregion
        
    #region STATISTICS

    [SerializeField] private RectTransform m_StatisticsHolder;
    [SerializeField] private CanvasGroup m_StatisticsHolderCanvas;

    #endregion

    #region TROPHIES

    [SerializeField] private RectTransform m_TrophiesHolder;
    [SerializeField] private CanvasGroup m_TrophiesHolderCanvas;

    #endregion

    #endregion

    /// <summary>
    /// True from OnShownAnimatedTrophy until OnClickedTrophy; while it is set,
    /// OnClickLastPlayedMatch returns without acting.
    /// </summary>
    private bool m_IsAnimatingTrophy;

    /// <summary>
    /// Subscribes in Awake and unsubscribes in OnDestroy rather than on enable and disable, so the
    /// trophy flag keeps following map events while the panel is hidden.
    /// </summary>
    private void Awake()
    {
        //ADDED to know when the trophy is being animated
        MapEvents.OnShownAnimatedTrophy += OnShownAnimatedTrophy;
        MapEvents.OnClickedTrophy += OnClickedTrophy;
    }

    private void OnDestroy()
    {
        MapEvents.OnShownAnimatedTrophy -= OnShownAnimatedTrophy;
        MapEvents.OnClickedTrophy -= OnClickedTrophy;
    }

    private void OnShownAnimatedTrophy(Spot spot)
    {
        m_IsAnimatingTrophy = true;
    }

    private void OnClickedTrophy(Spot spot)
    {
        m_IsAnimatingTrophy = false;
    }
    
    /// <summary>
    /// Expects args[0] as a PlayerItem, an optional args[1] Sprite for the picture and an optional
    /// args[2] bool for the layout; the casts throw if the types differ. With no arguments the
    /// fields keep their previous values, and only the layout and the animation are reset.
    /// </summary>
    public override void Show(params object[] args)
    {
        if (args.Length > 0)
        {
            m_FriendPlayerItem = (PlayerItem) args[0];
            
            m_FriendNameText.text = m_FriendPlayerItem.displayName;

            if (args.Length > 1)
                m_FriendImage.sprite = (Sprite) args[1];

            if (args.Length > 2)
                m_IsFriendOfFriend = (bool) args[2];
            
            SetProgress(m_FriendPlayerItem);
            SetStatisticsFriend(m_FriendPlayerItem);
            SetStatisticsUser();
            SetTrophyInfoFriend(m_FriendPlayerItem);
        }
        
        //We need to change if friend has been shown in a different place like leader board
        if (m_IsFriendOfFriend)
            AdjustPositions();
        else
            RegularPositions();
        
        // Must run after the layout methods, because it keeps the y position each holder was just
        // given and only moves x off-screen; Animate later slides x back while keeping that y.
        PrepareForAnimation();
        StartCoroutine(Animate());
    }

    /// <summary>
    /// Default layout. AdjustPositions keeps the same x values but raises every block: info by 102
    /// units, progress, statistics and trophies by 100 each (trophies go from -397.5 to -297.5).
    /// </summary>
    private void RegularPositions()
    {
        m_FriendInfo.transform.localPosition = new Vector3(0, -46, 0);
        m_FriendProgress.anchoredPosition = new Vector2(0, -34);
        m_StatisticsHolder.anchoredPosition = new Vector2(0, 0);
        m_TrophiesHolder.anchoredPosition = new Vector2(0, -397.5f);
    }

    private void AdjustPositions()
    {
        m_FriendInfo.transform.localPosition = new Vector3(0, 56, 0);
        m_FriendProgress.anchoredPosition = new Vector2(0, 66);
        m_StatisticsHolder.anchoredPosition = new Vector2(0, 100);
        m_TrophiesHolder.anchoredPosition = new Vector2(0, -297.5f);
    }

    /// <summary>
    /// Chips go through UITools.StringFormatCurrency, while tickets and level are shown as plain
    /// numbers.
    /// </summary>
    private void SetProgress(PlayerItem playerItem)
    {
        PlayerData playerData = playerItem.scriptData.playerData;
        
        //Set progress values
        m_FriendChipsText.text = UITools.StringFormatCurrency(playerData.Chips);
        m_FriendTicketsText.text = playerData.Tickets.ToString();
        m_FriendLevelText.text = playerData.Level.ToString();
        
        // The badge is hidden when the ranking is 10 or more, and also when no friend is stored.
        if (NotoriousRankingExist())
        {
            m_FriendNotoriousRankingHolder.SetActive(true);
            m_FriendNotoriousRankingImage.sprite = m_NotoriousImages[playerData.NotoriousRanking];
        }
        else
            m_FriendNotoriousRankingHolder.SetActive(false);

        string lastPlayedMatch = playerData.LastPlayedMatch;
        // BOAT_1 and BOAT_2 are replaced by the localized BLACKJACK and SLOTS names. Any other
        // value is used directly as the key of the GetText call below.
        switch (lastPlayedMatch)
        {
            case "BOAT_1":
                lastPlayedMatch = LanguageManager.GetText("BLACKJACK").ToUpper();
                break;
            case "BOAT_2":
                lastPlayedMatch = LanguageManager.GetText("SLOTS").ToUpper();
                break;
        }

        m_FriendLastPlayedMatchText.text = LanguageManager.GetText(lastPlayedMatch).ToUpper();
    }

    /// <summary>
    /// Poker counts appear as won/played, for example 12/40. A bestHandWon of -1 means no best hand
    /// and shows a dash; any other value is cast to HandValue to get a localized hand name.
    /// </summary>
    private void SetStatisticsFriend(PlayerItem playerItem)
    {
        StatisticsData playerData = playerItem.scriptData.playerData.Statistics;

        m_FriendPokerMatchesWonText.text = playerData.totalMatchesWon + "/" + playerData.totalMatchesPlayed;
        m_FriendPokerHandsWonText.text = playerData.totalHandsWon + "/" + playerData.totalHandsPlayed;
        m_FriendPokerBestHandText.text = playerData.bestHandWon == -1 ? "-" : LanguageManager.GetText((HandValue) playerData.bestHandWon);
        m_FriendPokerBiggestPotWonText.text = playerData.biggestPotWon.ToString();
        m_FriendObjectivesCompletedText.text = playerData.objectivesCompleted.ToString();
        m_FriendBlackjackHandsPlayedText.text = playerData.blackjackHandsPlayed == 0 ? "-" : playerData.blackjackHandsPlayed.ToString();
        
        // Percentage of blackjack hands won, rounded to a whole number: 7 won of 20 played gives
        // 35%. It is displayed only when at least one hand was played; with zero hands a dash is
        // shown instead.
        float winRate = ((float) playerData.blackjackHandsWon / (float) playerData.blackjackHandsPlayed) * 100;
        m_FriendBlackjackWinRateText.text = playerData.blackjackHandsPlayed == 0 ? "-" : Math.Round(winRate).ToString() + "%";
    }

    private void SetStatisticsUser()
    {
        // Uses the same formatting as SetStatisticsFriend but reads the local player's
        // Statistics.Instance data. It also fills the user's trophy counts, which the friend side
        // does in SetTrophyInfoFriend.
        StatisticsData userData = Statistics.Instance.data;

        m_UserPokerMatchesWonText.text = userData.totalMatchesWon + "/" + userData.totalMatchesPlayed;
        m_UserPokerHandsWonText.text = userData.totalHandsWon + "/" + userData.totalHandsPlayed;
        m_UserPokerBestHandText.text = userData.bestHandWon == -1 ? "-" : LanguageManager.GetText((HandValue) userData.bestHandWon);
        m_UserPokerBiggestPotWonText.text = userData.biggestPotWon.ToString();
        m_UserObjectivesCompletedText.text = userData.objectivesCompleted.ToString();
        m_UserBlackjackHandsPlayedText.text = userData.blackjackHandsPlayed == 0 ? "-" : userData.blackjackHandsPlayed.ToString();
        
        // Math.Round rounds halves to the even number, so 5 won of 8 (62.5) shows 62%.
        float winRate = ((float) userData.blackjackHandsWon / (float) userData.blackjackHandsPlayed) * 100;
        m_UserBlackjackWinRateText.text = userData.blackjackHandsPlayed == 0 ? "-" : Math.Round(winRate).ToString() + "%";

        m_UserTrophyGoldCountText.text = userData.trophyGoldCount.ToString();
        m_UserTrophySilverCountText.text = userData.trophySilverCount.ToString();
        m_UserTrophyBronzeCountText.text = userData.trophyBronzeCount.ToString();
    }

    private void SetTrophyInfoFriend(PlayerItem playerItem)
    {
        PlayerData playerData = playerItem.scriptData.playerData;
        
        m_FriendTrophyGoldCountText.text = playerData.Statistics.trophyGoldCount.ToString();
        m_FriendTrophySilverCountText.text = playerData.Statistics.trophySilverCount.ToString();
        m_FriendTrophyBronzeCountText.text = playerData.Statistics.trophyBronzeCount.ToString();
    }

    /// <summary>
    /// Hides the SocialMenu bottom menu through MenuManager rather than hiding this content on its
    /// own.
    /// </summary>
    public void Hide()
    {
        MenuManager.Instance.GetBottomMenu<SocialMenu>().Hide();
    }

    /// <summary>
    /// Kills the running tweens when the panel is disabled. The next Show resets every animated
    /// element to its hidden start state before animating again.
    /// </summary>
    private void OnDisable()
    {
        StopCoroutine(Animate());
        
        KillTweens();
    }

    /// <summary>
    /// Acts only in the WorldSceneNewV3 scene and only while no trophy animation is showing.
    /// </summary>
    public void OnClickLastPlayedMatch()
    {
        if (SceneLoader.Instance.GetActiveScene().name != "WorldSceneNewV3") return;

        if (m_IsAnimatingTrophy) return;

        //Get all world spots
        List<Spot> allSpots = WorldManager.Instance.GetAllSpots();

        // Any id containing BOAT is treated as a boat spot and opened directly through
        // ClickedSpot, without scrolling the map.
        if (m_FriendPlayerItem.scriptData.playerData.LastPlayedMatch.Contains("BOAT"))
        {
            WorldManager.Instance.GetBoatSpot(m_FriendPlayerItem.scriptData.playerData.LastPlayedMatch).ClickedSpot();
            Hide();
            return;
        }

        // Otherwise checks every spot for a spotId equal to the last played match and scrolls the
        // map to it over 0.5 s with linear easing. If no spot matches, the menu stays open.
        for (int i = 0; i < allSpots.Count; i++)
        {
            if (allSpots[i].spotId == m_FriendPlayerItem.scriptData.playerData.LastPlayedMatch)
            {
                Spot spot = allSpots[i] as Spot;
                WorldManager.Instance.ScrollTo(spot, 0.5f, Ease.Linear);

                Hide();
            }
        }
                
    }

    #region OTHERS

    /// <summary>
    /// True only when a friend is stored and their ranking is below 10. The same check gates the
    /// badge in SetProgress, PrepareForAnimation, KillTweens and Animate, so a hidden badge is
    /// neither scaled nor tweened.
    /// </summary>
    private bool NotoriousRankingExist()
    {
        if (m_FriendPlayerItem != null)
        {
            if (m_FriendPlayerItem.scriptData.playerData.NotoriousRanking < 10)
            {
                return true;
            }

            return false;
        }

        return false;
    }

    #endregion

    #region ANIMATION

    /// <summary>
    /// Start state for Animate: scales at zero, the statistics block 500 units to the left and the
    /// trophies block 500 units to the right, both fully transparent.
    /// </summary>
    private void PrepareForAnimation()
    {
        m_FriendNameText.transform.localScale = Vector3.zero;
        
        m_FriendImageHolder.transform.localScale = Vector3.zero;
        
        m_FriendChipsHolder.transform.localScale = Vector3.zero;
        m_FriendTicketsHolder.transform.localScale = Vector3.zero;
        m_FriendLevelHolder.transform.localScale = Vector3.zero;
        if (NotoriousRankingExist())
        {
            m_FriendNotoriousRankingHolder.transform.localScale = Vector3.zero;
        }
        m_FriendLastPlayedMatchHolder.transform.localScale = Vector3.zero;

        m_StatisticsHolder.anchoredPosition = new Vector2(-500, m_StatisticsHolder.transform.localPosition.y);
        m_StatisticsHolderCanvas.alpha = 0f;

        m_TrophiesHolder.anchoredPosition = new Vector2(500, m_TrophiesHolder.transform.localPosition.y);
        m_TrophiesHolderCanvas.alpha = 0f;
    }

    /// <summary>
    /// Kills tweens on the same objects Animate tweens, so that disabling the panel mid-animation
    /// leaves no tween running on them.
    /// </summary>
    private void KillTweens()
    {
        m_FriendNameText.transform.DOKill();

        m_FriendImageHolder.transform.DOKill();

        m_FriendChipsHolder.transform.DOKill();
        m_FriendTicketsHolder.transform.DOKill();
        m_FriendLevelHolder.transform.DOKill();
        if (NotoriousRankingExist())
        {
            m_FriendNotoriousRankingHolder.transform.DOKill();
        }
        m_FriendLastPlayedMatchHolder.transform.DOKill();

        m_StatisticsHolder.DOKill();
        m_StatisticsHolderCanvas.DOKill();

        m_TrophiesHolder.DOKill();
        m_TrophiesHolderCanvas.DOKill();
    }

    /// <summary>
    /// Each step waits before starting its tween. With the badge shown there are seven 0.1 s waits
    /// and two 0.2 s waits, so the last tween starts 1.1 s after Show; without the badge it starts
    /// after 1.0 s.
    /// </summary>
    private IEnumerator Animate()
    {
        yield return new WaitForSeconds(0.1f);
        m_FriendNameText.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        m_FriendImageHolder.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        m_FriendChipsHolder.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        
        yield return new WaitForSeconds(0.1f);
        m_FriendTicketsHolder.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        
        yield return new WaitForSeconds(0.1f);
        m_FriendLevelHolder.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        
        if (NotoriousRankingExist())
        {
            yield return new WaitForSeconds(0.1f);
            m_FriendNotoriousRankingHolder.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        }

        yield return new WaitForSeconds(0.1f);
        m_FriendLastPlayedMatchHolder.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.2f);
        m_StatisticsHolderCanvas.DOFade(1, 0.3f);
        m_StatisticsHolder.DOAnchorPos(new Vector2(0, m_StatisticsHolder.transform.localPosition.y), 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.2f);
        m_TrophiesHolderCanvas.DOFade(1, 0.3f);
        // The trophies block settles at x 226.5, whereas the statistics block returns to x 0.
        m_TrophiesHolder.DOAnchorPos(new Vector2(226.5f, m_TrophiesHolder.transform.localPosition.y), 0.5f).SetEase(Ease.OutBack);
    }

    #endregion
}
