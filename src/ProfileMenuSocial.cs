/*
 * Runs the profile screen: avatar image, statistics, trophy counts, friend code and the Facebook
 * login reward prompt. Show picks a layout by authentication state and fills every field. It then
 * hides and offsets the panels in PrepareForAnimation, and the Animate coroutine tweens them back
 * in a staggered order. The avatar picker calls SetAvatar and SetAvatarSelectorState, and login
 * and friend code events refresh parts of the screen while it is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ProfileMenuSocial : SocialMenuContent
{
    public ProfileMenuAvatarSelector avatarSelector;
    /// <summary>
    /// Drives the avatar picker panel through its "openIconSelector" bool.
    /// </summary>
    Animator _avatarSelectorAnimator;
    public Image profileAvatar;


    public Text trophyGoldCountText;
    public Text trophySilverCountText;
    public Text trophyBronzeCountText;

    public Text totalMatchesWonText;
    public Text totalHandsWonText;
    public Text bestHandText;
    public Text biggestPotWonText;
    [SerializeField] Text _objectivesCompletedText;
    [SerializeField] Text m_BlackjackHandsPlayedText;
    [SerializeField] Text m_BlackjackWinRateText;

    public GameObject facebookLogin;
    public Text facebookRewardText;

    public MoveParticlesComp rewardParticles;

    [SerializeField] GameObject m_FriendCodeButton;
    [SerializeField] Text m_FriendCodeText;

    public Image line;

    public RectTransform statisticsHolder;
    public CanvasGroup statisticsHolderCanvas;

    public RectTransform trophiesHolder;
    public CanvasGroup trophiesHolderCanvas;

    void Awake()
    {
        _avatarSelectorAnimator = GetComponent<Animator>();

        SetAvatar();

        SocialManager.OnAvatarLoaded += OnLoginComplete;

        // Listens for the friend code only when not authenticated; OnFriendCodeRetrieved
        // unsubscribes after its first run.
        if (!Singleton<SocialManager>.Instance.HasAuthentication())
            FriendRequestManager.OnFriendCodeRetrieved += OnFriendCodeRetrieved;
    }

    void OnDestroy()
    {
        SocialManager.OnAvatarLoaded -= OnLoginComplete;
        FriendRequestManager.OnFriendCodeRetrieved -= OnFriendCodeRetrieved;
    }

    void OnLoginComplete()
    {
        // Events that arrive while the screen is hidden are ignored; Show fills everything again
        // when the screen reopens.
        if (!gameObject.activeInHierarchy)
            return;

        SetAvatar();
        facebookLogin.SetActive(false);
    }

    void OnFriendCodeRetrieved()
    {
        if (!gameObject.activeInHierarchy)
            return;

        ActivateFriendCodeButton();
        AdjustPositions();

        StartCoroutine(AnimateFriendId());
        FriendRequestManager.OnFriendCodeRetrieved -= OnFriendCodeRetrieved;
    }

    void OnDisable()
    {
        SetAvatarSelectorState(false);
        StopCoroutine(Animate(facebookLogin.activeSelf));
        StopCoroutine(AnimateFriendId());
        // Stops panel tweens so a reopened screen does not carry half-finished motion.
        KillTweens();
    }

    public override void Show(params object[] args)
    {
        if (string.IsNullOrEmpty(Singleton<FriendRequestManager>.Instance.PlayerFriendCode))
            m_FriendCodeButton.SetActive(false);
        else
            ActivateFriendCodeButton();

        if (Singleton<SocialManager>.Instance.HasAuthentication())
            AdjustPositions();
        else
            RegularPositions();

        SetAvatar();
        SetStatistics();

        // The login reward prompt stays hidden once this save key exists.
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey("saveKeyReferFriend"))
        {
            facebookLogin.SetActive(false);
        }
        else
        {
            facebookLogin.SetActive(true);
            // The "{amount}" placeholder in the localized text is replaced with the formatted
            // Facebook login reward.
            facebookRewardText.text = LanguageManager.GetText("PROFILE_FB_LOGIN_2").Replace("{amount}", UITools.StringFormatCurrency(Singleton<SocialManager>.Instance.GetFacebookLoginRewardAmount()));
        }

        // Hides and offsets the panels first, so Animate always starts from the same state.
        PrepareForAnimation();
        StartCoroutine(Animate(facebookLogin.activeSelf));
    }

    void SetStatistics()
    {
        StatisticsData statistics = Singleton<Statistics>.Instance.data;

        totalMatchesWonText.text = statistics.totalMatchesWon + "/" + statistics.totalMatchesPlayed;
        totalHandsWonText.text = statistics.totalHandsWon + "/" + statistics.totalHandsPlayed;
        // -1 means no best hand is recorded; any other value is cast to HandValue for its
        // localized name.
        bestHandText.text = statistics.bestHandWon == -1 ? "-" : LanguageManager.GetText((HandValue)statistics.bestHandWon);
        biggestPotWonText.text = UITools.ShortFormatNumber(statistics.biggestPotWon);
        _objectivesCompletedText.text = statistics.objectivesCompleted.ToString();
        m_BlackjackHandsPlayedText.text = statistics.blackjackHandsPlayed == 0 ? "-" : statistics.blackjackHandsPlayed.ToString();
        // With zero hands played the division gives a non-number, but the line below then shows
        // "-". Otherwise, for example, 2 wins out of 3 gives 66.67, shown as "67%".
        double blackjackWinRate = (float)statistics.blackjackHandsWon / (float)statistics.blackjackHandsPlayed * 100f;
        m_BlackjackWinRateText.text = statistics.blackjackHandsPlayed == 0 ? "-" : System.Math.Round(blackjackWinRate, 0) + "%";
        trophyGoldCountText.text = statistics.trophyGoldCount.ToString();
        trophySilverCountText.text = statistics.trophySilverCount.ToString();
        trophyBronzeCountText.text = statistics.trophyBronzeCount.ToString();
    }

    void ActivateFriendCodeButton()
    {
        m_FriendCodeButton.SetActive(true);
        m_FriendCodeText.text = Singleton<FriendRequestManager>.Instance.PlayerFriendCode;
        // Splits the code into three groups of four, so "123456789012" becomes "1234 5678 9012".
        // The code needs at least 12 characters, and any beyond 12 are dropped.
        string string1 = m_FriendCodeText.text.Substring(0, 4);
        string string2 = m_FriendCodeText.text.Substring(4, 4);
        string string3 = m_FriendCodeText.text.Substring(8, 4);
        m_FriendCodeText.text = string1 + " " + string2 + " " + string3;
    }

    void RegularPositions()
    {
        statisticsHolder.anchoredPosition = new Vector2(-688.5f, -221.5f);
        trophiesHolder.anchoredPosition = new Vector2(136.5f, -381f);
        line.transform.localPosition = new Vector3(0, -285, 0);
    }

    void AdjustPositions()
    {
        statisticsHolder.anchoredPosition = new Vector2(-688.5f, -161.5f);
        trophiesHolder.anchoredPosition = new Vector2(136.5f, -321f);
        line.transform.localPosition = new Vector3(0, -225, 0);
    }

    public void SetAvatar()
    {
        profileAvatar.sprite = PlayerManager.Instance.UserAvatar;
    }

    public void SetAvatarSelectorState(bool state)
    {
        _avatarSelectorAnimator.SetBool("openIconSelector", state);
    }

    public void OnClickFacebookLogin()
    {
        SetAvatarSelectorState(false);
        GameEvents.ButtonClicked("fbLoginBtnProfile");

        Singleton<SocialManager>.Instance.FacebookLogin();
    }

    public void OnClickFriendCodeInfo()
    {
        MenuManager.Instance.Show<FriendCodeMenu>();
    }

    void PrepareForAnimation()
    {
        // Start state for Animate: the prompt, line and friend code button are scaled to zero, and
        // the panels are faded out and pushed sideways with their y kept.
        facebookLogin.transform.localScale = Vector3.zero;
        line.transform.localScale = Vector3.zero;

        statisticsHolder.anchoredPosition = new Vector2(-900, statisticsHolder.transform.localPosition.y);
        statisticsHolderCanvas.alpha = 0;

        trophiesHolder.anchoredPosition = new Vector2(400, trophiesHolder.transform.localPosition.y);
        trophiesHolderCanvas.alpha = 0;

        m_FriendCodeButton.transform.localScale = Vector3.zero;
    }

    void KillTweens()
    {
        facebookLogin.transform.DOKill();
        line.transform.DOKill();

        statisticsHolder.DOKill();
        statisticsHolderCanvas.DOKill();

        trophiesHolder.DOKill();
        trophiesHolderCanvas.DOKill();

        m_FriendCodeButton.transform.DOKill();
    }

    #region Animations
    IEnumerator AnimateFriendId()
    {
        yield return new WaitForSeconds(0.1f);
        m_FriendCodeButton.transform.DOScale(1f, 0.33f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Waits 1 second when the login prompt is shown and 0.7 otherwise, then brings in statistics,
    /// trophies, line and friend code button 0.2 and 0.1 seconds apart. The target x values match
    /// both RegularPositions and AdjustPositions.
    /// </summary>
    IEnumerator Animate(bool fbActive)
    {
        if (fbActive)
            yield return new WaitForSeconds(1);
        else
            yield return new WaitForSeconds(0.7f);

        statisticsHolderCanvas.DOFade(1, 0.3f);
        statisticsHolder.DOAnchorPos(new Vector2(-688.5f, statisticsHolder.transform.localPosition.y), 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.2f);

        trophiesHolderCanvas.DOFade(1, 0.3f);
        trophiesHolder.DOAnchorPos(new Vector2(136.5f, trophiesHolder.transform.localPosition.y), 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        line.transform.DOScale(1, 0.5f);

        // When not authenticated, the friend code button is scaled in by AnimateFriendId once the
        // code arrives.
        if (Singleton<SocialManager>.Instance.HasAuthentication())
        {
            yield return new WaitForSeconds(0.1f);
            m_FriendCodeButton.transform.DOScale(1f, 0.33f).SetEase(Ease.OutBack);
        }
    }
    #endregion
}
