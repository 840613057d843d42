using UnityEngine;
using Xunit;

[Collection("game")]
public class CheatsTests
{
    [Fact]
    public void ADebugBuildRunsItsKeysAndThePokerCheatsButKeepsTheCheatMenuAndMatchPopupCheatsOff()
    {
        using var run = new GameRun();
        run.Wait(30);
        run.Key(KeyCode.Escape); run.Wait(1);
        long chips = PlayerManager.Instance.UserChips;
        run.Key(KeyCode.UpArrow); run.Key(KeyCode.UpArrow); run.Key(KeyCode.DownArrow);
        Assert.Equal(chips + 1000, PlayerManager.Instance.UserChips);
        run.Key(KeyCode.I);
        Assert.True(Singleton<Inventory>.Instance.ContainsItem("custom_avatar_1"));

        // cheatsEnabled is false: the C key opens nothing, CheatMenu and MatchPopupCheats stay inactive
        run.Key(KeyCode.C);
        Assert.False(CheatMenu.Instance.cheats.gameObject.activeInHierarchy);
        Assert.Equal("no active CheatMenu", run.Tap("CheatMenu.CompleteClusters"));
        run.Tap("MIAMI"); run.Wait(1);
        Assert.Contains(Object.FindObjectsOfType<SpotInfoPopup>(), p => p.isActiveAndEnabled);
        Assert.Equal("no active MatchPopupCheats", run.Tap("MatchPopupCheats.Clicked 1"));

        // the table's cheat panel (not gated by the build flags) ends the match as won
        run.Tap("SpotInfoPopup.StartClicked"); run.Wait(8);
        Assert.Equal("Poker", run.Scene);
        run.Tap("CheatButton"); run.Tap("ForceWin"); run.Wait(5);
        Assert.True(MenuManager.Instance.MenuOpen("EndPokerPopup"));
    }
}
