using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>From the map's boat to the blackjack table, a round played, saved and resumed, and back to the map.</summary>
[Collection("game")]
public class BlackjackTests
{
    static long Chips { get { return PlayerManager.Instance.UserChips; } }

    static BlackjackSaveData Saved()
    {
        return JsonUtility.FromJson<BlackjackSaveData>(SaveAndLoadProxy.Instance.Load("blackjackSaveKey"));
    }

    [Fact]
    public void ARoundIsPaidByItsResultSavedWithTheDeckResumedAndLeavingReturnsToTheMap()
    {
        string prefs;
        string cards;
        long chips;
        using (var run = new GameRun())
        {
            prefs = run.PrefsFile;
            run.Wait(30);
            run.Tap("PersonalMessageMenu.CloseButtonClicked");
            run.Tap("BoatHUDButton.OnClick");
            run.Tap("GoToBlackjackBoatSpotButton.OnClick");
            run.Wait(1);
            run.Tap("BoatPlayPopup.OnClick");
            run.Wait(3);
            Assert.Equal("Blackjack", run.Scene);
            chips = Chips;

            // The table's maximum (50,000 in region 1) is more than the chips held: refused.
            run.Tap("MaxButton");
            Assert.Contains("[menu] DecisionMenu", run.Show());
            run.Tap("LeftButton");
            // A chip adds its value to the bet (the 500 chip here, after the one the table put in); the remove button takes it off.
            run.Tap("Chip1");
            Assert.Contains("TotalBet/Amount: $1K", run.Show());
            run.Tap("RemoveChipButton");
            run.Tap("DealButton");
            run.Wait(2);

            // The round is saved with the dealt hands and the rest of the four decks (a natural is already paid).
            BlackjackSaveData save = Saved();
            cards = string.Join(" ", save.gameData.Players[0].Hands[0].Cards);
            Assert.Equal(500, save.gameData.Players[0].Hands[0].Bet);
            Assert.Equal(chips - 500 + save.gameData.Players[0].Hands[0].WonChips, Chips);
            Assert.Equal(4 * 52 - 4, save.cardData.Deck.Count);
            Assert.Equal("BOAT_1", save.blackjackInfo.spotId);
        }

        // A second start on the same save is back at the same table with the same cards.
        using (var run = new GameRun(prefs))
        {
            Assert.Equal("Blackjack", run.Scene);
            BlackjackHandInfo hand = Object.FindObjectOfType<BlackjackEngine>().mGameData.Players[0].Hands[0];
            Assert.Equal(cards, string.Join(" ", hand.Cards));

            // (A natural has no decision: it was settled at the deal.)
            run.Tap("StandButton");
            Assert.NotEqual(BlackjackResult.NONE, hand.Result);
            long paid = hand.Result == BlackjackResult.WON ? (hand.Blackjack ? 1250 : 1000) : hand.Result == BlackjackResult.PUSH ? 500 : 0;
            Assert.Equal(paid, hand.WonChips);
            Assert.Equal(chips - 500 + paid, Chips);
            Assert.Equal(paid, Saved().gameData.Players[0].Hands[0].WonChips);

            run.Wait(12);
            run.Tap("LeaveHUDButton.OnClick");
            run.Tap("LeaveButton");
            run.Wait(4);
            Assert.Equal("WorldSceneNewV3", run.Scene);
            Assert.False(SaveAndLoadProxy.Instance.HasKey("blackjackSaveKey"));
        }
    }
}

/// <summary>Blackjack rules, played by the game's engine on a known deck: payouts, pushes, busts and the dealer's draws.</summary>
[Collection("game")]
public class BlackjackRulesTests
{
    public class Round
    {
        public BlackjackHandInfo Hand, Dealer;
        public long ChipsChange;
    }

    // One round on a deck dealt from the front ("A K 9 7": the player's two cards, the dealer's two, then the draws),
    // resumed from a save at the betting state, as the game resumes a saved round.
    static Round Play(long bet, string deck, params BlackjackAction[] actions)
    {
        var player = PlayerManager.Instance.GetBlackjackPlayers()[0];
        player.Hands = new List<BlackjackHandInfo> { new BlackjackHandInfo() };
        var save = new BlackjackSaveData
        {
            gameData = new BlackjackGameData { State = BlackjackState.Betting, Players = { player }, TotalPlayers = { player } },
            cardData = new BlackjackCardData { Deck = deck.Split(' ').Select(c => new CardInfo { Value = "A23456789TJQK".IndexOf(c[0]) + 1 }).ToList() }
        };
        var go = new GameObject("BlackjackEngine");
        BlackjackEngine engine = go.AddComponent<BlackjackEngine>();
        var round = new Round { Hand = player.Hands[0] };
        System.Action<BlackjackGameData> onEnd = g => round.Dealer = g.DealerInfo.Hands[0];
        BlackjackEventHandler.BlackjackEndRoundEvent += onEnd;
        long chips = PlayerManager.Instance.UserChips;
        try
        {
            engine.StartBlackjack(save);
            BlackjackEventHandler.BlackjackPlayerBet(0, bet, new List<List<int>>());
            foreach (BlackjackAction action in actions) BlackjackEventHandler.BlackjackPlayerAction(0, action);
            Assert.NotNull(round.Dealer);
            round.ChipsChange = PlayerManager.Instance.UserChips - chips;
            Assert.Equal(round.ChipsChange, round.Hand.WonChips - round.Hand.Bet);
            return round;
        }
        finally
        {
            BlackjackEventHandler.BlackjackEndRoundEvent -= onEnd;
            Object.DestroyImmediate(go);
        }
    }

    [Fact]
    public void ANaturalPaysThreeToTwoUnlessTheDealerHasOneToo()
    {
        using var run = new GameRun();
        // The dealer's 16 does not draw against a natural; the stake comes back with 1.5 times it.
        Round natural = Play(100, "A K 9 7");
        Assert.True(natural.Hand.Blackjack);
        Assert.Equal(BlackjackResult.WON, natural.Hand.Result);
        Assert.Equal(2, natural.Dealer.Cards.Count);
        Assert.Equal(150, natural.ChipsChange);

        Round both = Play(100, "A Q K A");
        Assert.Equal(BlackjackResult.PUSH, both.Hand.Result);
        Assert.Equal(0, both.ChipsChange);

        // A dealer natural beats a standing 20.
        Round dealer = Play(100, "K Q A K", BlackjackAction.STAND);
        Assert.True(dealer.Dealer.Blackjack);
        Assert.Equal(BlackjackResult.LOST, dealer.Hand.Result);
        Assert.Equal(-100, dealer.ChipsChange);
    }

    [Fact]
    public void AWinPaysEvenMoneyEqualTotalsPushAndABustLosesTheStake()
    {
        using var run = new GameRun();
        Assert.Equal(100, Play(100, "K 9 K 8", BlackjackAction.STAND).ChipsChange);

        Round push = Play(100, "K 8 Q 8", BlackjackAction.STAND);
        Assert.Equal(BlackjackResult.PUSH, push.Hand.Result);
        Assert.Equal(0, push.ChipsChange);

        // The player busts on a hit and loses at once: the dealer does not draw.
        Round bust = Play(100, "K 6 9 7 K 5", BlackjackAction.HIT);
        Assert.Equal(26, bust.Hand.LowValue);
        Assert.Equal(BlackjackResult.LOST, bust.Hand.Result);
        Assert.Equal(2, bust.Dealer.Cards.Count);
        Assert.Equal(-100, bust.ChipsChange);

        // A double takes a second stake and exactly one card; the win pays on both stakes.
        Round doubled = Play(100, "5 6 K 7 K 2", BlackjackAction.DOUBLE);
        Assert.Equal(new[] { 5, 6, 13 }, doubled.Hand.Cards.Select(c => c.Value));
        Assert.Equal(200, doubled.Hand.Bet);
        Assert.Equal(200, doubled.ChipsChange);
    }

    [Fact]
    public void TheDealerDrawsBelowSeventeenAndStandsOnSeventeenSoftOrHard()
    {
        using var run = new GameRun();
        Round draws = Play(100, "K 9 6 5 2 4 K", BlackjackAction.STAND);
        Assert.Equal(new[] { 6, 5, 2, 4 }, draws.Dealer.Cards.Select(c => c.Value));
        Assert.Equal(17, draws.Dealer.HighValue);
        Assert.Equal(100, draws.ChipsChange);

        // Ace and six is a soft 17: the dealer stands and the player's 18 wins.
        Round soft = Play(100, "K 8 A 6 K", BlackjackAction.STAND);
        Assert.Equal(2, soft.Dealer.Cards.Count);
        Assert.Equal(100, soft.ChipsChange);

        // The dealer busts drawing to 16: a standing 12 wins.
        Round bust = Play(100, "K 2 K 6 K", BlackjackAction.STAND);
        Assert.Equal(26, bust.Dealer.HighValue);
        Assert.Equal(BlackjackResult.WON, bust.Hand.Result);
        Assert.Equal(100, bust.ChipsChange);
    }
}
