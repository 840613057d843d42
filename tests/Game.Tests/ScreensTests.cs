using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Screens filled from their asset data: the chips label after a reward, the shop's hint, the last hand, a chest's avatar.</summary>
[Collection("game")]
public class ScreensTests
{
    // The error and exception lines the game logs while the action runs.
    static List<string> Errors(Action action)
    {
        var errors = new List<string>();
        Application.LogCallback log = (m, s, t) => { if (t == LogType.Error || t == LogType.Exception) errors.Add(m); };
        Application.logMessageReceived += log;
        try { action(); }
        finally { Application.logMessageReceived -= log; }
        return errors;
    }

    static string ChipsLabel() { return GameObject.Find("HUD/ChipsButton/Label").GetComponent<Text>().text; }

    [Fact]
    public void AFreeChipsVideoCountsTheHudChipsLabelUpToTheNewBalance()
    {
        using var run = new GameRun();
        run.Wait(30);
        run.Tap("FreeChipsHUDButton.OnClick");
        run.Wait(1);
        Assert.Empty(Errors(() => { run.Tap("FreeChipsWatchVideo.OnClick"); run.Wait(0.5f); }));
        Assert.Equal(UITools.StringFormatCurrency(PlayerManager.Instance.UserChips - 1000000), ChipsLabel());
        run.Wait(4);
        Assert.Equal(UITools.StringFormatCurrency(PlayerManager.Instance.UserChips), ChipsLabel());
    }

    [Fact]
    public void AnOfferSentToTheShopLeavesItsHintUpForTheHintsTime()
    {
        using var run = new GameRun();
        run.Wait(30);
        run.Key(KeyCode.F8);
        run.Wait(1);
        run.Tap("CloseButton");
        run.Wait(2);
        ShopButtonMessage hint = UnityEngine.Object.FindObjectOfType<ShopButtonMessage>();
        Assert.True(hint.transform.Find("Content").gameObject.activeSelf);
        Assert.Contains("HUD/ChipsButton/Message/Content/Title: " + LanguageManager.GetText("OFFER_ADDED"), run.Show());
        run.Wait(6);
        Assert.False(hint.gameObject.activeSelf);
    }

    [Fact]
    public void AShowdownFillsTheLastHandMenuAndTheDaysChestAvatarJoinsTheClosedProfile()
    {
        using var run = new GameRun();
        run.Wait(30);
        run.Tap("MIAMI");
        run.Wait(1);
        run.Tap("BuyIn");
        run.Wait(3);
        LastHandResultDataList last = MatchManager.Instance.GetLastHandResultData();
        for (int i = 0; i < 400 && last.lastHandResultDataList.Count == 0; i++)
        {
            run.Tap("CheckButton");
            run.Wait(0.5f);
        }
        Assert.Empty(Errors(() => { run.Tap("LastHandButton"); run.Wait(1); }));
        Assert.True(MenuManager.Instance.MenuOpen("LastHandMenu"));
        Assert.Equal(last.cardsOnTable.Select(c => (c.Suit, c.Value)),
            UnityEngine.Object.FindObjectsOfType<LastHandCardImage>().Where(c => c.transform.parent.name == "Table").Select(c => (c.CardInfo.Suit, c.CardInfo.Value)));
        Assert.Equal(last.lastHandResultDataList.Count, UnityEngine.Object.FindObjectsOfType<LastHandResult>().Length);
        run.Tap("LastHandMenu.Hide");

        // Today's objective (a hand played) is done: its chest's avatar is added while the profile is closed.
        run.Tap("HamburgerButton");
        run.Tap("LeaveRoom");
        run.Wait(1);
        run.Tap("LeaveButton");
        run.Wait(8);
        run.Tap("ContinueButton");
        run.Wait(10);
        run.Tap("CalendarHUDButton.OnClick");
        run.Wait(3);
        Assert.Empty(Errors(() => { Assert.Equal("tapped ClaimButton", run.Tap("ClaimButton")); run.Wait(30); }));
        run.Tap("Summary");
        run.Wait(3);
        run.Tap("ProfileHUDButton.OnClick");
        run.Wait(1);
        Assert.Equal("tapped custom_avatar_1", run.Tap("custom_avatar_1"));
    }
}
