/*
 * Two run-driven tests check screens filled from game data: the shop button's message after the
 * debug key adds an offer, and the last hand menu after a showdown in a Miami match.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Screens filled from their asset data: the shop's hint, the last hand.</summary>
[Collection("game")]
public class ScreensTests
{
    [Fact]
    public void AnOfferSentToTheShopLeavesItsHintUpForTheHintsTime()
    {
        using var run = new GameRun();
        run.Wait(30);
        // F8 is the debug key that activates offers; closing the offer menu it opens leaves the
        // shop hint to check.
        run.Key(KeyCode.F8);
        run.Wait(1);
        run.Tap("CloseButton");
        run.Wait(2);
        ShopButtonMessage hint = UnityEngine.Object.FindObjectOfType<ShopButtonMessage>();
        // The hint's Content child is active first; six seconds later the whole hint object has
        // been switched off.
        Assert.True(hint.transform.Find("Content").gameObject.activeSelf);
        Assert.Contains("HUD/ChipsButton/Message/Content/Title: " + LanguageManager.GetText("OFFER_ADDED"), run.Show());
        run.Wait(6);
        Assert.False(hint.gameObject.activeSelf);
    }

    [Fact]
    public void AShowdownFillsTheLastHandMenu()
    {
        using var run = new GameRun();
        run.Wait(30);
        run.Tap("MIAMI");
        run.Wait(1);
        run.Tap("BuyIn");
        run.Wait(3);
        LastHandResultDataList last = MatchManager.Instance.GetLastHandResultData();
        // Checks until the match has recorded a hand result, with at most 400 tries half a second
        // apart.
        for (int i = 0; i < 400 && last.lastHandResultDataList.Count == 0; i++)
        {
            run.Tap("CheckButton");
            run.Wait(0.5f);
        }
        // Drops errors logged during play, so the assertion below sees only errors from opening
        // the menu.
        run.Errors.Clear();
        run.Tap("LastHandButton");
        run.Wait(1);
        Assert.Empty(run.Errors);
        Assert.True(MenuManager.Instance.MenuOpen("LastHandMenu"));
        Assert.Equal(last.cardsOnTable.Select(c => (c.Suit, c.Value)),
            UnityEngine.Object.FindObjectsOfType<LastHandCardImage>().Where(c => c.transform.parent.name == "Table").Select(c => (c.CardInfo.Suit, c.CardInfo.Value)));
        // One LastHandResult object is expected for each recorded result.
        Assert.Equal(last.lastHandResultDataList.Count, UnityEngine.Object.FindObjectsOfType<LastHandResult>().Length);
    }
}
