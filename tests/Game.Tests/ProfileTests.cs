/*
 * Checks that profile choices outlast a restart: each test plays a first run through taps, keeps
 * its run.PrefsFile, and then opens a new GameRun on that file to see what the next start loads.
 * The avatar test compares the sprite name in three places: the HUD button, the profile menu and
 * PlayerManager.UserAvatar. The status symbol test first saves won-match statistics so the symbol
 * button shows on the next start. It then buys one symbol and is refused a second, and a third
 * start reads back what is owned and spends more chips from new levels.
 */
using IxdeTo.PokerWorld.Buttons;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class ProfileTests
{
    /// <summary>
    /// Follows the first ProfileHUDButton to its "Avatar" child image. If either is missing, the
    /// chain fails with a null reference instead of returning a name.
    /// </summary>
    static string HudAvatar() { return Object.FindObjectOfType<ProfileHUDButton>().transform.Find("Avatar").GetComponent<Image>().sprite.name; }

    [Fact]
    public void AnAvatarChosenInTheProfileIsShownAfterARestart()
    {
        // Declared outside the first using block so that the second run can start from the file
        // the first run wrote.
        string prefs;
        using (var run = new GameRun())
        {
            // Gives the first start time to reach the map before the HUD is tapped.
            run.Wait(20);
            run.Tap("ProfileHUDButton.OnClick");
            run.Wait(1);
            // Checking Tap's reply makes a missing bot_03 tile fail here, not later at the name
            // check.
            Assert.Equal("tapped bot_03", run.Tap("bot_03"));
            run.Wait(4);
            run.Tap("SocialMenu.Hide");
            Assert.Equal("bot_03", PlayerManager.Instance.UserAvatar.name);
            // Read while the run is still alive; the second GameRun is built from this file.
            prefs = run.PrefsFile;
        }
        using (var run = new GameRun(prefs))
        {
            // Read at once with no wait, so the HUD has to show the saved avatar as soon as it is
            // loaded.
            Assert.Equal("bot_03", HudAvatar());
            run.Tap("ProfileHUDButton.OnClick");
            run.Wait(4);
            Assert.Equal("bot_03", Object.FindObjectOfType<ProfileMenuSocial>().profileAvatar.sprite.name);
            Assert.Equal("bot_03", PlayerManager.Instance.UserAvatar.name);
        }
    }

    [Fact]
    public void AStatusSymbolIsBoughtWithChipsForReputationAndOneTooDearIsRefused()
    {
        string prefs;
        using (var run = new GameRun())
        {
            // A player with three matches won, when the status symbol button appears.
            run.Wait(20);
            // The count goes into the shared statistics and is saved under "StatisticsData". It
            // only counts for the next start, so the purchases happen in a second run.
            StatisticsData stats = Singleton<Statistics>.Instance.data;
            stats.totalMatchesPlayed = stats.totalMatchesWon = 3;
            Singleton<SaveAndLoadProxy>.Instance.Save("StatisticsData", JsonUtility.ToJson(stats));
            prefs = run.PrefsFile;
        }
        using (var run = new GameRun(prefs))
        {
            Assert.Equal("tapped StatusSymbolHUDButton.OnClick", run.Tap("StatusSymbolHUDButton.OnClick"));
            run.Wait(1);
            // The first jewelry symbol (the last tile of the first row): 5,000 chips for 250 reputation, a level up.
            run.Tap("Item2");
            run.Wait(1);
            // 15000 is a starting 20000 less the symbol's 5,000.
            Assert.Equal(15000, PlayerManager.Instance.UserChips);
            Assert.Equal(250, PlayerManager.Instance.UserReputation);
            Assert.Equal(2, Singleton<LevelManager>.Instance.GetUserLevel());
            // The next one costs 50,000: refused with the not-enough-chips message.
            run.Tap("Item1");
            run.Wait(1);
            // The refusal appears in the DecisionMenu. Chips stay at 15000 and item "1_1" stays
            // AVAILABLE, so nothing was charged.
            Assert.True(MenuManager.Instance.MenuOpen("DecisionMenu"));
            Assert.Equal(15000, PlayerManager.Instance.UserChips);
            Assert.Equal(StatusSymbolState.AVAILABLE, StatusSymbolManager.Instance.GetItem("1_1").state);
        }
        using (var run = new GameRun(prefs))
        {
            // A third start reads ownership back from the save: "1_0" is owned after Item2 was
            // bought, and "1_1" is not.
            Assert.True(StatusSymbolManager.Instance.UserOwnsItem("1_0"));
            Assert.False(StatusSymbolManager.Instance.UserOwnsItem("1_1"));
            Assert.Equal(15000, PlayerManager.Instance.UserChips);

            // At a level past the vehicles' (3) and the houses' (5), the first of each is bought from its own row.
            PlayerManager.Instance.UserChips = 200000;
            PlayerManager.Instance.UserReputation = 20000;
            run.Tap("StatusSymbolHUDButton.OnClick");
            run.Wait(1);
            Assert.Equal("tapped Item2#2", run.Tap("Item2#2"));
            Assert.Equal("tapped Item2#3", run.Tap("Item2#3"));
            run.Wait(1);
            // 200000 down to 75000 means 125000 in chips was spent on the two symbols, and
            // reputation rose from 20000 by 3300.
            Assert.Equal((75000L, 23300f), (PlayerManager.Instance.UserChips, PlayerManager.Instance.UserReputation));
        }
    }
}
