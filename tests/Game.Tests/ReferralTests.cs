using Referral;
using UnityEngine;
using Xunit;

/// <summary>Refer a friend: past three won matches the free-chips section sends the referral; each friend who joined pays once.</summary>
[Collection("game")]
public class ReferralTests
{
    [Fact]
    public void AReferralIsSentAndEachFriendWhoJoinedPaysOnce()
    {
        string prefs = PokerTests.Prefs(0, "\"StatisticsData\": {\"string\": \"{\\\"totalMatchesWon\\\":3}\"}");
        long chips;
        using (var run = new GameRun(prefs))
        {
            run.Tap("FreeChipsHUDButton.OnClick");
            run.Wait(1);
            FreeChipsReferFriend section = Object.FindObjectOfType<FreeChipsMenu>().sectionReferFriend;
            Assert.True(section.gameObject.activeSelf);
            Assert.Equal("$1,000 Free", section.chipAmountText.text);
            // The button stays locked until the link is sent, and a little after.
            run.Tap("Button");
            Assert.False(section.button.interactable);
            run.Wait(3);
            Assert.True(section.button.interactable);

            chips = PlayerManager.Instance.UserChips;
            ReferralBackend.AddInvitees("anna", "ben");
            run.Wait(1);
            Assert.Contains("ReferFriendMenu/Panel/SubTitle: $2,000", run.Show());
            run.Tap("OkButton");
            chips += 2000;
            Assert.Equal(chips, PlayerManager.Instance.UserChips);
            Assert.Equal("{\"list\":[\"anna\",\"ben\"]}", ReferralBackend.ProcessedInvitees);
        }
        // A second start hears of the same friends and pays nothing.
        using (var run = new GameRun(prefs))
        {
            ReferralBackend.AddInvitees("anna", "ben");
            run.Wait(1);
            Assert.False(MenuManager.Instance.MenuOpen("ReferFriendMenu"));
            Assert.Equal(chips, PlayerManager.Instance.UserChips);
        }
    }
}
