using UnityEngine;
using Xunit;

/// <summary>Free chips: video, rate us / like us, the Facebook login reward (the daily bonus and refer-a-friend stay hidden here).</summary>
[Collection("game")]
public class FreeChipsTests
{
    static SaveAndLoadProxy Save { get { return Singleton<SaveAndLoadProxy>.Instance; } }

    static FreeChipsMenu OpenFreeChips(GameRun run)
    {
        run.Tap("FreeChipsHUDButton.OnClick");
        run.Wait(1);
        Assert.True(MenuManager.Instance.MenuOpen("FreeChipsMenu"));
        return Object.FindObjectOfType<FreeChipsMenu>();
    }

    [Fact]
    public void AVideoPaysAMillionChipsAndOpensItsWindow()
    {
        using var run = new GameRun();
        run.Wait(30);
        FreeChipsMenu menu = OpenFreeChips(run);
        // A store build: no daily bonus; refer-a-friend needs three won matches.
        Assert.False(menu.sectionDailyBonus.gameObject.activeSelf);
        Assert.False(menu.sectionReferFriend.gameObject.activeSelf);

        long chips = PlayerManager.Instance.UserChips;
        run.Tap("WatchButton");
        run.Wait(1);
        Assert.Equal(chips + 1000000, PlayerManager.Instance.UserChips);
        Assert.Equal(1, Save.LoadInt("VideosWatchCount"));
        Assert.InRange(Save.LoadInt("WatchVideoIntervalTime") - TimeManager.Instance.RealTime, 82790, 82800);
        // The leaderboards' best chip stack is kept at once, not only on the next trophy.
        Assert.Contains(JsonUtility.FromJson<LeaderboardData>(Save.Load("LeaderboardData")).leaderboardInfo,
            l => l.type == LeaderboardType.ChipStack && l.progress == chips + 1000000);
        // The reward's particles reach the HUD, whose chips label counts up to the new balance; a second video's too.
        for (int video = 1; video <= 2; video++)
        {
            if (video == 2) run.Tap("WatchButton");
            run.Wait(5);
            Assert.Equal(UITools.StringFormatCurrency(chips + video * 1000000), GameObject.Find("HUD/ChipsButton/Label").GetComponent<UnityEngine.UI.Text>().text);
        }
    }

    [Fact]
    public void VideosStopAtFiveInsideTheWindowAndStartAgainOnceItEnds()
    {
        using var run = new GameRun();
        run.Wait(30);
        FreeChipsMenu menu = OpenFreeChips(run);
        long chips = PlayerManager.Instance.UserChips;
        for (int i = 0; i < 6; i++)
        {
            run.Tap("WatchButton");
            run.Wait(1);
        }
        Assert.Equal(chips + 5 * 1000000, PlayerManager.Instance.UserChips);
        Assert.Equal(5, Save.LoadInt("VideosWatchCount"));
        Assert.False(menu.sectionWatchVideo.button.interactable);
        Assert.Equal(LanguageManager.GetText("TRY_AGAIN_LATER"), menu.sectionWatchVideo.chipAmountText.text);

        // Once the 23 h window has passed, reopening the menu resets the count and the next video pays again.
        Save.SaveInt("WatchVideoIntervalTime", TimeManager.Instance.RealTime - 1);
        menu.Hide();
        run.Wait(1);
        OpenFreeChips(run);
        Assert.Equal(0, Save.LoadInt("VideosWatchCount"));
        Assert.True(menu.sectionWatchVideo.button.interactable);
        run.Tap("WatchButton");
        run.Wait(1);
        Assert.Equal(chips + 6 * 1000000, PlayerManager.Instance.UserChips);
        Assert.Equal(1, Save.LoadInt("VideosWatchCount"));
    }

    [Fact]
    public void RateUsAndLikeUsPayOnce()
    {
        using var run = new GameRun();
        run.Wait(30);
        OpenFreeChips(run);
        long chips = PlayerManager.Instance.UserChips;
        run.Tap("RateUs");
        run.Tap("RateUs");
        Assert.Equal(chips + 1000, PlayerManager.Instance.UserChips);
        run.Tap("LikeUs");
        run.Tap("LikeUs");
        Assert.Equal(chips + 2000, PlayerManager.Instance.UserChips);

        // Back from the store page: the claims are marked rewarded, and the sections stay hidden next time.
        Host.SendPause(true);
        Host.SendPause(false);
        run.Wait(1);
        Assert.Equal("rewarded", Save.Load(FreeChipsMenu.SAVE_KEY_RATEUS));
        Assert.Equal("rewarded", Save.Load(FreeChipsMenu.SAVE_KEY_LIKEUS));
        FreeChipsMenu menu = Object.FindObjectOfType<FreeChipsMenu>();
        menu.Hide();
        run.Wait(1);
        OpenFreeChips(run);
        Assert.False(menu.sectionRateUs.gameObject.activeSelf);
        Assert.False(menu.sectionLikeUs.gameObject.activeSelf);
        Assert.Equal(chips + 2000, PlayerManager.Instance.UserChips);
    }

    [Fact]
    public void TheFacebookLoginRewardIsPaidOnceAfterTheBackendSignIn()
    {
        using var run = new GameRun();
        run.Wait(30);
        OpenFreeChips(run);
        long chips = PlayerManager.Instance.UserChips;
        run.Tap("FBLogin");
        run.Wait(5);
        Assert.True(Singleton<SocialManager>.Instance.HasAuthentication());
        Assert.Equal("rewarded", Save.Load(FreeChipsMenu.SAVE_KEY_FB_LOGIN));
        Assert.Equal(chips + 1000, PlayerManager.Instance.UserChips);

        // Logging in again through the upsell popup pays nothing more.
        MenuManager.Instance.Show<FacebookUpsellPopupMenu>();
        run.Tap("YesButton");
        run.Wait(5);
        Assert.Equal(chips + 1000, PlayerManager.Instance.UserChips);
    }
}
