using System.Collections.Generic;
using System.Linq;
using IxdeTo.PokerWorld.Chests;
using IxdeTo.PokerWorld.Chests.Spines;
using IxdeTo.PokerWorld.Items;
using Xunit;

[Collection("game")]
public class CalendarTests
{
    static Reward R(float percentage, int level, params (string id, long amount)[] items)
    {
        return new Reward(percentage, level, items.Select(i => new Item("", "", i.id) { amount = i.amount }).ToList());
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
    }
}
