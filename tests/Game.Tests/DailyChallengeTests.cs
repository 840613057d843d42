using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The daily challenge from the free-chips menu, played to its end; index, cooldown and expiry are saved.</summary>
[Collection("game")]
public class DailyChallengeTests
{
    [Fact]
    public void ADailyChallengeIsFreeAndSavesTheNextIndexCooldownAndExpiry()
    {
        using var run = new GameRun(PokerTests.Prefs(0, "\"DailyChallengeData\": {\"string\": \"{\\\"challengeIndex\\\":0,\\\"challengesTotal\\\":7,\\\"cooldownEndTime\\\":0,\\\"dailyChallengeEndTime\\\":2000000000}\"}"));
        run.Tap("FreeChipsHUDButton.OnClick");
        run.Wait(1);
        Assert.Equal("tapped Card1", run.Tap("Card1"));
        run.Wait(3);
        Assert.Equal("Poker", run.Scene);
        Assert.Equal(SpotType.DailyChallengeSpot, MatchManager.Instance.CurrentSpot.spotType);
        Assert.Equal(2, PokerController.Instance.GetPlayers().Count);
        Assert.Equal(20000L, PlayerManager.Instance.UserChips);

        PokerTests.PlayToTheEnd(run);
        bool won = Object.FindObjectsOfType<EndPokerPopup>().Any(m => m.gameObject.activeInHierarchy);
        int now = TimeManager.Instance.RealTime;
        DailyChallengeData data = JsonUtility.FromJson<DailyChallengeData>(Singleton<SaveAndLoadProxy>.Instance.Load("DailyChallengeData"));
        // A win pays the fixed 1000 chips, moves to the next challenge and waits 4 h; a loss waits 10 min.
        Assert.Equal(won ? 21000L : 20000L, PlayerManager.Instance.UserChips);
        Assert.Equal(won ? 1 : 0, data.challengeIndex);
        Assert.InRange(data.cooldownEndTime - now, (won ? 4 * 3600 : 600) - 30, (won ? 4 * 3600 : 600) + 2);
        // The challenge then stays open 24 h (48 h while it is still the first one).
        Assert.Equal(won ? 24 * 3600 : 48 * 3600, data.dailyChallengeEndTime - data.cooldownEndTime);

        run.Tap(won ? "EndPokerPopup.OkClicked" : "EndPokerLostPopup.OkClicked");
        run.Wait(8);
        Assert.Equal("WorldSceneNewV3", run.Scene);
    }
}
