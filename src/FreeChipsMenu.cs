/*
 * Drives the free-chips menu. On Show it decides which reward sections are visible, then pops them
 * in one after another. HandleSectionActives hides some sections directly and calls Show on
 * others, and those sections may hide themselves based on their saved keys. Animate runs
 * afterwards and reads activeSelf, so only the sections left visible get their staggered scale-in.
 * OnDisable stops the animation and kills tweens.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class FreeChipsMenu : BaseMenu
{
    [Header("Free Chips Section")]
    public ScrollRectEx scrollRect;
    public Transform content;

    public GameObject sectionDailyChallenge;

    [Space]
    public FreeChipsWatchVideo sectionWatchVideo;

    public FreeChipsDailyBonus sectionDailyBonus;

    public GameObject sectionShare;
    public FreeChipsReferFriend sectionReferFriend;
    public FreeChipsRateUs sectionRateUs;
    public FreeChipsLikeUs sectionLikeUs;
    public FreeChipsFBLogin sectionFBLogin;

    public const string SAVE_KEY_SHARE = "saveKeyShare";
    public const string SAVE_KEY_RATEUS = "saveKeyRateUs";
    public const string SAVE_KEY_LIKEUS = "saveKeyLikeUs";
    public const string SAVE_KEY_REFERFRIEND = "saveKeyReferFriend";
    /// <summary>
    /// This holds the same string as SAVE_KEY_REFERFRIEND, so both names refer to one saved entry.
    /// </summary>
    public const string SAVE_KEY_FB_LOGIN = "saveKeyReferFriend";

    /// <summary>
    /// This is compared with totalMatchesWon, so three or more wins pass this part of the
    /// refer-friend check.
    /// </summary>
    private const int REFER_FRIEND_MINIMUM_WON_TOURNAMENTS = 3;

    public override void Show(params object[] args)
    {
        base.Show(args);
        // The platform is fixed at GooglePlay here, so the other switch branches are not taken
        // from Show.
        HandleSectionActives(BuildPlatform.GooglePlay);
        StartCoroutine(Animate());
    }

    private void HandleSectionActives(BuildPlatform platform)
    {
        switch (platform)
        {
            case BuildPlatform.GooglePlay:
            case BuildPlatform.Amazon:

                // Amazon shares this branch but hides the rate-us section instead of showing it.
                if (platform == BuildPlatform.GooglePlay)
                    sectionRateUs.Show();
                else
                    sectionRateUs.gameObject.SetActive(false);

                sectionWatchVideo.Show();

                // All three conditions must hold. For example, a player with 2 wins never sees the
                // section, whatever the referral flags say.
                if (Singleton<Statistics>.Instance.data.totalMatchesWon >= REFER_FRIEND_MINIMUM_WON_TOURNAMENTS &&
                     Singleton<ReferralManager>.Instance.IsFeatureAvailable &&
                     Singleton<ReferralManager>.Instance.AllowFriendReferral)
                {
                    sectionReferFriend.Show();
                }
                else
                {
                    sectionReferFriend.gameObject.SetActive(false);
                }

                // sectionShare is not touched in this branch, so it keeps whatever active state it
                // already had.
                sectionDailyBonus.gameObject.SetActive(false);
                sectionFBLogin.Show();

                break;
            case BuildPlatform.FacebookInstant:
            case BuildPlatform.Kongregate:
            case BuildPlatform.Web:

                sectionDailyBonus.Show();

                sectionWatchVideo.gameObject.SetActive(false);
                sectionShare.gameObject.SetActive(false);
                sectionRateUs.gameObject.SetActive(false);
                sectionReferFriend.gameObject.SetActive(false);
                sectionFBLogin.gameObject.SetActive(false);

                break;
        }

        // Like-us runs after the switch for every platform, and it hides itself once its key is
        // saved.
        sectionLikeUs.Show();
    }

    /// <summary>
    /// Fades the scroll area out over 0.33 s and, after a 0.2 s delay, slides the daily challenge
    /// section to local y 0 over 0.5 s.
    /// </summary>
    private void RemoveSection()
    {
        scrollRect.gameObject.GetComponent<CanvasGroup>().DOFade(0f, 0.33f);
        sectionDailyChallenge.transform.DOLocalMoveY(0f, 0.50f).SetDelay(0.20f);
    }

    /// <summary>
    /// Horizontal scrolling is turned off when no more than activeChilds children are active. For
    /// example, 3 active children with an argument of 4 turn scrolling off.
    /// </summary>
    private void SetScrollRectScrollable(int activeChilds)
    {
        if (GetActiveChildCount(content) <= activeChilds)
            scrollRect.horizontal = false;
        else
            scrollRect.horizontal = true;
    }

    /// <summary>
    /// Only direct children are counted, and activeSelf ignores whether a parent is inactive.
    /// </summary>
    private int GetActiveChildCount(Transform obj)
    {
        int childCount = 0;

        foreach (Transform child in obj)
        {
            if (child.gameObject.activeSelf)
            {
                childCount++;
            }
        }

        return childCount;
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        StopCoroutine(Animate());
        KillTweens();
    }

    private void KillTweens()
    {
        sectionWatchVideo.DOKill();
        sectionDailyBonus.DOKill();
        sectionShare.transform.DOKill();
        sectionRateUs.DOKill();
        sectionReferFriend.DOKill();
        sectionLikeUs.DOKill();
        scrollRect.DOKill();
        sectionDailyChallenge.transform.DOKill();
    }

    /// <summary>
    /// Every section is zeroed first, so a section that was shown before starts from nothing again.
    /// Each pop-in waits 0.1 s more than the previous one. For example, with share and refer-friend
    /// hidden, the pops start at 0.1, 0.2, 0.3, 0.4 and 0.5 s for watch video, daily bonus,
    /// rate-us, like-us and FB login.
    /// </summary>
    private IEnumerator Animate()
    {
        sectionWatchVideo.transform.localScale = Vector3.zero;
        sectionDailyBonus.transform.localScale = Vector3.zero;
        sectionShare.transform.localScale = Vector3.zero;
        sectionRateUs.transform.localScale = Vector3.zero;
        sectionReferFriend.transform.localScale = Vector3.zero;
        sectionLikeUs.transform.localScale = Vector3.zero;
        sectionFBLogin.transform.localScale = Vector3.zero;

        yield return new WaitForSeconds(0.1f);

        // Watch video and daily bonus scale in without an activeSelf check, unlike the sections
        // below.
        sectionWatchVideo.transform.DOScale(1f, 0.50f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);

        sectionDailyBonus.transform.DOScale(1f, 0.50f).SetEase(Ease.OutBack);

        if (sectionShare.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);

            sectionShare.transform.DOScale(1f, 0.50f).SetEase(Ease.OutBack);
        }

        if (sectionReferFriend.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);

            sectionReferFriend.transform.DOScale(1f, 0.50f).SetEase(Ease.OutBack);
        }

        if (sectionRateUs.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);

            sectionRateUs.transform.DOScale(1f, 0.50f).SetEase(Ease.OutBack);
        }

        if (sectionLikeUs.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);

            sectionLikeUs.transform.DOScale(1f, 0.50f).SetEase(Ease.OutBack);
        }

        if(sectionFBLogin.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);

            sectionFBLogin.transform.DOScale(1f, 0.50f).SetEase(Ease.OutBack);
        }
    }

}
