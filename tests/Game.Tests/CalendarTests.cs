using System.Collections.Generic;
using System.Linq;
using IxdeTo.PokerWorld.Chests;
using IxdeTo.PokerWorld.Chests.Spines;
using IxdeTo.PokerWorld.Items;
using Prime31;
using Xunit;

[Collection("game")]
public class CalendarTests
{
    static Reward R(float percentage, int level, params (string id, long amount)[] items)
    {
        return new Reward(percentage, level, items.Select(i => new Item("", "", i.id) { amount = i.amount }).ToList());
    }

    [Fact]
    public void ADayDoneAtTheTableIsClaimedOnceItsChestLandsInTheInventoryAndRemindMeSchedules()
    {
        using var run = new GameRun();
        run.Wait(30);
        Assert.True(CalendarManager.Instance.Online, "the calendar's connection check failed");
        CalendarDay today = CalendarManager.Instance.GetCurrentDay();
        Assert.Equal(CalendarObjectiveType.PLAY_HANDS, today.objective.type);

        // Today's objective: one hand at MIAMI played without folding; then leave the table.
        run.Tap("MIAMI");
        run.Wait(1);
        run.Tap("BuyIn");
        run.Wait(10);
        for (int i = 0; i < 30 && today.state != CalendarDayState.COMPLETED; i++)
        {
            run.Tap("CheckButton");
            run.Wait(5);
        }
        Assert.Equal(CalendarDayState.COMPLETED, today.state);
        run.Tap("HamburgerButton");
        run.Tap("LeaveRoom");
        run.Wait(1);
        run.Tap("LeaveButton");
        run.Wait(8);
        run.Tap("ContinueButton");
        run.Wait(10);
        Assert.Equal("WorldSceneNewV3", run.Scene);

        // The claim opens today's chest: 1,000 chips (x1 in region 1), a super spin token and an avatar.
        long chips = PlayerManager.Instance.UserChips;
        run.Tap("CalendarHUDButton.OnClick");
        run.Wait(3);
        run.Errors.Clear();
        Assert.Equal("tapped ClaimButton", run.Tap("ClaimButton"));
        Assert.True(MenuManager.Instance.MenuOpen("ChestPopupMenu"));
        Assert.Equal(chips + 1000, PlayerManager.Instance.UserChips);
        Assert.Equal(1, Inventory.Instance.GetItem("superSpinToken").amount);
        Assert.True(Inventory.Instance.ContainsItem("custom_avatar_1"));
        Assert.Contains("\"claimed\":true", Singleton<SaveAndLoadProxy>.Instance.Load("CalendarSaveData"));
        run.Wait(30);
        run.Tap("Summary");
        run.Wait(3);
        // The chest's avatar was added to the closed profile without an error.
        Assert.Empty(run.Errors);

        // A second claim of the day: no claim button, and the claim itself is refused.
        run.Tap("CalendarHUDButton.OnClick");
        run.Wait(3);
        Assert.Equal("no active button ClaimButton", run.Tap("ClaimButton"));
        run.Tap("CalendarDayItem.OnClickClaim");
        run.Wait(1);
        Assert.False(MenuManager.Instance.MenuOpen("ChestPopupMenu"));
        Assert.Equal(chips + 1000, PlayerManager.Instance.UserChips);
        Assert.Equal(1, Inventory.Instance.GetItem("superSpinToken").amount);

        // Remind me: off, then on again schedules the next-day reminder.
        run.Tap("RemindMe");
        Assert.False(LocalNotificationManager.Instance.IsNotificationActive(LocalNotificationType.CALENDAR_PLAY_NEXT_DAY));
        int scheduled = EtceteraAndroid.ScheduledNotifications.Count;
        run.Tap("RemindMe");
        Assert.True(LocalNotificationManager.Instance.IsNotificationActive(LocalNotificationType.CALENDAR_PLAY_NEXT_DAY));
        Assert.Equal(LanguageManager.GetText("CALENDAR_PLAY_NEXT_DAY_NOTIFICATION"), EtceteraAndroid.ScheduledNotifications.Skip(scheduled).Single().subtitle);

        // The chest's avatar is in the profile.
        run.Tap("CloseButton");
        run.Wait(1);
        run.Tap("ProfileButton");
        run.Wait(1);
        Assert.Equal("tapped custom_avatar_1", run.Tap("custom_avatar_1"));
    }

    [Fact]
    public void ChestRewardIsPickedByWeightAndLevelAndItsChipsScaleByRegion()
    {
        using var run = new GameRun();
        ChestManager chests = ChestManager.Instance;

        // A zero weight never wins; the picked chest's items come from the item library.
        Chest chest = chests.CalculateReward(new List<Reward> { R(0, 1, ("currency_chips", 100)), R(100, 1, ("superSpinToken", 2)) });
        Assert.Equal("superSpinToken", Assert.Single(chest.items).id);
        Assert.Equal(Category.SPINTOKEN, chest.items[0].category);
        Assert.Equal(2, chest.items[0].amount);

        var byLevel = new List<Reward> { R(100, 1, ("currency_chips", 100)), R(100, 2, ("currency_chips", 500), ("currency_tickets", 3)) };
        Assert.Equal(2, chests.CalculateReward(byLevel, 2).level);
        Assert.Equal(500, chests.CalculateReward(byLevel, 2).items[0].amount);
        Assert.Null(chests.CalculateReward(byLevel, 3));

        // Chips scale by region (x1, 2, 8, 25, 50, 80 for regions 1-6, clamped); tickets do not.
        foreach (var (region, factor) in new[] { (3, 8), (0, 1), (9, 80) })
        {
            long chips = PlayerManager.Instance.UserChips;
            int tickets = PlayerManager.Instance.UserTickets;
            chests.OpenChest(1, new List<Item> { ItemLibrary.GetItem("currency_chips", 1000), ItemLibrary.GetItem("currency_tickets", 2) }, SkinName.black, "test", region);
            Assert.Equal(chips + 1000 * factor, PlayerManager.Instance.UserChips);
            Assert.Equal(tickets + 2, PlayerManager.Instance.UserTickets);
        }

        // An avatar the player owns already is taken out of the chest.
        chests.OpenChest(1, new List<Item> { ItemLibrary.GetItem("custom_avatar_1") }, SkinName.black, "test", 1);
        var again = new List<Item> { ItemLibrary.GetItem("custom_avatar_1"), ItemLibrary.GetItem("megaSpinToken") };
        chests.OpenChest(1, again, SkinName.black, "test", 1);
        Assert.Equal("megaSpinToken", Assert.Single(again).id);
        Assert.Equal(1, Inventory.Instance.GetItem("custom_avatar_1").amount);
        Assert.Equal(1, Inventory.Instance.GetItem("megaSpinToken").amount);
        // A chest holding only an avatar the player owns opens empty.
        var owned = new List<Item> { ItemLibrary.GetItem("custom_avatar_1") };
        chests.OpenChest(1, owned, SkinName.black, "test", 1);
        Assert.Empty(owned);
    }
}
