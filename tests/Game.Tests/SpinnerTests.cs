/*
 * Each test starts the game through GameRun, taps named click handlers, waits, and then checks
 * chips and tickets from PlayerManager, open menus from MenuManager and the spin button state from
 * SpinnerManager. The second and third tests first write a new prefs file under the temp
 * directory, so the game starts from a chosen saved spinner track. The second test then opens the
 * same file in a new run to check what was saved. The tests share the "game" collection, so xUnit
 * runs them one after another rather than in parallel.
 */
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

[Collection("game")]
public class SpinnerTests
{
    /// <summary>
    /// These are read live on each access, so a value saved to a local before a tap can be compared
    /// with the value after it.
    /// </summary>
    static long Chips { get { return PlayerManager.Instance.UserChips; } }
    static int Tickets { get { return PlayerManager.Instance.UserTickets; } }

    [Fact]
    public void AFreeSpinPaysAPaidSpinWithoutATokenEndsUnpaidAndATokenSpinPays()
    {
        using var run = new GameRun();
        run.Wait(30);
        long chips = Chips;
        int tickets = Tickets;
        run.Tap("SpinHUDButton.OnClick");
        run.Wait(2);
        Assert.True(MenuManager.Instance.MenuOpen("SpinMenu"));
        // A spin can pay in either currency, so a rise in either one passes.
        Assert.True(Chips > chips || Tickets > tickets);
        // After a paid spin the button is in cooldown, which sends the next Spinner tap to the
        // progress menu instead of the wheel.
        Assert.Equal(SpinState.Cooldown, SpinnerManager.Instance.spinButtonState);
        run.Tap("Spinner.OnClick");
        run.Wait(15);
        Assert.True(MenuManager.Instance.MenuOpen("SpinProgressMenu"));

        // In cooldown "spin now" leads to the spin shop; billing answers unpaid.
        run.Tap("SpinProgressMenu.OnClickSpinNow");
        run.Wait(3);
        // Chips are read again here because the first spin already changed them; being equal
        // afterwards shows the failed purchase paid nothing.
        chips = Chips;
        run.Tap("SpinShopMenu.OnClickSuperSpin");
        run.Wait(2);
        Assert.Contains("PURCHASE FAILED", run.Show());
        Assert.Equal(chips, Chips);

        // The debug chest (key V) puts two super spin tokens into the inventory; a super spin uses one.
        run.Key(KeyCode.V);
        run.Wait(30);
        Assert.Equal(2, Inventory.Instance.GetItem("superSpinToken").amount);
        chips = Chips;
        tickets = Tickets;
        run.Tap("SpinShopMenu.OnClickSuperSpin");
        run.Wait(1);
        Assert.True(MenuManager.Instance.MenuOpen("SpinMenu"));
        // This passes if chips rose by at least 800 or if tickets rose by exactly 3.
        Assert.True(Chips >= chips + 800 || Tickets == tickets + 3);
        Assert.Equal(1, Inventory.Instance.GetItem("superSpinToken").amount);
    }

    [Fact]
    public void TheSixthFreeSpinIsTheJackpotThenTheTrackRestartsBehindAFourHourCooldown()
    {
        // A returning player whose cooldown is over, on the last step of the track.
        string prefs = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid() + ".json");
        // StoragePath is set before the writes below so they go into the new file, which GameRun
        // then loads.
        PlayerPrefs.StoragePath = prefs;
        PlayerPrefs.SetInt("IntroAnimationDone", 1);
        // This is Unix time in seconds; a cooldown end one second in the past means the button
        // should start Active.
        int now = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
        PlayerPrefs.SetString("SpinnerProgressData", JsonUtility.ToJson(new SpinnerProgressData { index = 5, cooldownEndTime = now - 1 }));

        using (var run = new GameRun(prefs))
        {
            Assert.Equal(SpinState.Active, SpinnerManager.Instance.spinButtonState);
            // The list is cleared so that Last() below returns the notification set by this spin.
            EtceteraAndroid.ScheduledNotifications.Clear();
            run.Tap("SpinHUDButton.OnClick");
            run.Wait(2);
            Assert.Contains("Value: 6,000", run.Show());
            SpinnerProgressData data = SpinnerManager.Instance.progressData;
            Assert.Equal(0, data.index);
            // 14400 seconds is four hours; the lower bound allows ten seconds to pass between the
            // spin and this check.
            Assert.InRange(data.cooldownEndTime - TimeManager.Instance.RealTime, 14390, 14400);
            Assert.Equal(SpinState.Cooldown, SpinnerManager.Instance.spinButtonState);
            // The bonus-spin reminder is set for the end of the cooldown.
            Assert.InRange(EtceteraAndroid.ScheduledNotifications.Last().secondsFromNow, 14390, 14400);

            // In cooldown the button opens the progress menu and pays nothing.
            run.Tap("Spinner.OnClick");
            run.Wait(15);
            long chips = Chips;
            run.Tap("SpinHUDButton.OnClick");
            run.Wait(1);
            Assert.True(MenuManager.Instance.MenuOpen("SpinProgressMenu"));
            Assert.Equal(chips, Chips);
        }

        // The cooldown is kept for the next start.
        using (var again = new GameRun(prefs))
            Assert.Equal(SpinState.Cooldown, SpinnerManager.Instance.spinButtonState);
    }

    [Fact]
    public void AnUnreadableSavedTrackStartsANewOneAndTheWheelOpens()
    {
        string prefs = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid() + ".json");
        PlayerPrefs.StoragePath = prefs;
        PlayerPrefs.SetInt("IntroAnimationDone", 1);
        // This JSON is cut off, and the test expects the track to restart at index 0 rather than
        // fail.
        PlayerPrefs.SetString("SpinnerProgressData", "{\"index\":");
        using var run = new GameRun(prefs);
        Assert.Equal(0, SpinnerManager.Instance.progressData.index);
        run.Tap("SpinHUDButton.OnClick");
        run.Wait(2);
        Assert.True(MenuManager.Instance.MenuOpen("SpinMenu"));
    }
}
