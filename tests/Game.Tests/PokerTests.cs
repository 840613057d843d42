using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IxdeTo.PokerEngine.Core;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>Poker rules: hand ranking, bot decisions, the prize split and the blinds.</summary>
public class PokerRulesTests
{
    // "AS KH" style: value (2-9, T, J, Q, K, A) then suit (C, D, H, S).
    static List<CardInfo> Cards(string s)
    {
        return s.Split(' ').Select(c => new CardInfo { Value = "23456789TJQKA".IndexOf(c[0]) + 2, Suit = "CDHS".IndexOf(c[1]) }).ToList();
    }

    static HandValue Rank(string table, string hand)
    {
        return (HandValue)new PokerHandData().GetHandValue(Cards(table), Cards(hand)).HandValue;
    }

    [Fact]
    public void HandsRankByTypeThenKickersAndEqualHandsSplit()
    {
        Assert.Equal(HandValue.HIGH_CARD, Rank("2C 7D 9H JS KC", "3D 4H"));
        Assert.Equal(HandValue.PAIR, Rank("2C 7D 9H JS KC", "KD 4H"));
        Assert.Equal(HandValue.TWO_PAIR, Rank("2C 7D 9H JS KC", "KD 7H"));
        Assert.Equal(HandValue.THREE_OF_KIND, Rank("2C 7D 9H JS KC", "KD KH"));
        Assert.Equal(HandValue.STRAIGHT, Rank("2C 3D 9H JS AC", "4D 5H"));
        Assert.Equal(HandValue.FLUSH, Rank("2C 7C 9H JC KC", "4C 5H"));
        Assert.Equal(HandValue.FULL_HOUSE, Rank("2C 7D 7H JS KC", "KD KH"));
        Assert.Equal(HandValue.FOUR_OF_A_KIND, Rank("2C 7D KS JS KC", "KD KH"));
        Assert.Equal(HandValue.STRAIGHT_FLUSH, Rank("9C TC JC 2D 3H", "QC KC"));
        Assert.Equal(HandValue.ROYAL_FLUSH, Rank("TC JC QC 2D 3H", "KC AC"));

        // The best hand of all seven cards: the ranking cards first, then the kickers.
        HandFunctionRO best = ChanceCalculator.Instance.getBestHand(Cards("2C 7D 9H JS KC KD 4H"), Cards("KD 4H"), 0, 0, "")[0];
        Assert.Equal((int)HandValue.PAIR, best.foundHand[0]);
        Assert.Equal(new[] { 13, 13, 11, 9, 7 }, best.foundHandCards.Select(c => c.Value));

        // Both hold a pair of kings; the ace kicker beats the queen kicker.
        var a = new PokerPlayerInfo { PlayerId = 1, HandCards = Cards("KD AH") };
        var b = new PokerPlayerInfo { PlayerId = 2, HandCards = Cards("KH QS") };
        var c = new PokerPlayerInfo { PlayerId = 3, HandCards = Cards("3H 4S") };
        List<CardInfo> table = Cards("2C 7D 9H JS KC");
        List<PokerHandInfo> winners = new PokerHandData().GetWinners(new List<PokerPlayerInfo> { a, b, c }, table, null);
        Assert.Equal(new[] { 1 }, winners.Select(w => w.PlayerInfo.PlayerId));

        // The board plays for both (a straight to the ace): the pot is split.
        winners = new PokerHandData().GetWinners(new List<PokerPlayerInfo> { a, b },
            Cards("TC JD QH KS AC"), null);
        Assert.Equal(new[] { 1, 2 }, winners.Select(w => w.PlayerInfo.PlayerId).OrderBy(i => i));
    }

    [Fact]
    public void TheBotsOddsFollowTheHandAndAStrongHandCallsWhereAWeakOneFolds()
    {
        double Own(string hand) { return ChanceCalculator.Instance.getInfo(2, 5, "preflop", Cards(hand), new List<CardInfo>(), new List<CardInfo>()).Last().ownRanking; }
        double aa = Own("AS AH"), kk = Own("KS KH"), aks = Own("AS KS"), jts = Own("JH TH"), sevenTwo = Own("7C 2D");
        Assert.True(aa > kk && kk > aks && aks > jts && jts > sevenTwo, aa + " " + kk + " " + aks + " " + jts + " " + sevenTwo);
        Assert.True(aa > 45 && sevenTwo < 15);

        Assert.Equal(PokerAction.FOLD, BotDecision("7C 2D", PlayerTypes.thight_p));
        Assert.Equal(PokerAction.CALL, BotDecision("AS AH", PlayerTypes.thight_p));
    }

    // Five players with 100 in each; seat 1 raises 400 more; the bot in seat 2 (stack 10000) decides.
    static PokerAction BotDecision(string hand, PlayerTypes type)
    {
        var data = new PokerGameData { bigBlindAmount = 100, smallBlindAmount = 50, MinimalBet = 700, RoundNumber = 1,
            RoundState = RoundState.PreFlop, CardData = new PokerCardData(), CurrentHighestTotalBet = 500, CurrentRoundHighestBet = 400 };
        for (int seat = 0; seat < 5; seat++)
            data.Players.Add(new PokerPlayerInfo { PlayerId = 10 + seat, SeatIndex = seat, Stack = seat == 2 ? 10000 : 900, TotalBet = 100, RoundBet = 100,
                LastAction = seat < 2 ? PokerAction.CALL : PokerAction.NONE, Level = 20, PlayerType = type });
        PokerPlayerInfo raiser = data.Players[1];
        raiser.TotalBet = raiser.RoundBet = 500;
        raiser.Stack = 500;
        raiser.LastAction = PokerAction.RAISE;
        raiser.RoundTimesRaised = raiser.TotalTimesRaised = 1;
        data.Players[2].HandCards = Cards(hand);
        data.AddToPot(0, raiser);
        Bot bot = new GameObject("bot").AddComponent<Bot>();
        bot.Init(data.Players[2], data, new PokerMemory());
        return bot.decide(data).action;
    }

    [Fact]
    public void BlindsAreAFortiethOfTheBuyInAndATenthForPushOrFold()
    {
        PokerGameData Blinds(long buyin, PokerType type)
        {
            var handler = new MatchStartHandler();
            var info = new MatchInfo { spotId = "X", buyinChips = buyin, pokerType = type, players = 5 };
            typeof(MatchStartHandler).GetField("_matchInfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(handler, info);
            return (PokerGameData)typeof(MatchStartHandler).GetMethod("GetPokerGameData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(handler, null);
        }
        PokerGameData d = Blinds(4000, PokerType.TEXAS_HOLDEM);
        Assert.Equal((100L, 200L, 100L, 5), (d.smallBlindAmount, d.bigBlindAmount, d.increaseSmallBlindAmount, d.increaseBlindsInterval));
        Assert.Equal(400L, Blinds(4000, PokerType.PUSH_OR_FOLD).smallBlindAmount);
        Assert.Equal(20L, Blinds(1000, PokerType.TEXAS_HOLDEM).smallBlindAmount);
        // Four digits and more round down to tidy steps: 100000 / 40 = 2500 gives 2400.
        Assert.Equal(2400L, Blinds(100000, PokerType.TEXAS_HOLDEM).smallBlindAmount);
        Assert.Equal(10L, Blinds(100, PokerType.TEXAS_HOLDEM).smallBlindAmount);
    }
}

/// <summary>A match at a map spot, played through the game from the world map to its end and back.</summary>
[Collection("game")]
public class PokerTests
{
    public static bool EndPopupShown()
    {
        return Object.FindObjectsOfType<BaseMenu>().Any(m => m.gameObject.activeInHierarchy && m.GetType().Name.StartsWith("End"));
    }

    // Plays the user's turns as they come, pressing the decision buttons by name: the given first turns,
    // then all-in until an end popup shows.
    public static int PlayToTheEnd(GameRun run, params string[] firstTurns)
    {
        int turn = 0;
        for (int i = 0; i < 6000 && !EndPopupShown(); i++)
        {
            run.Wait(0.5f);
            FoldButton fold = Object.FindObjectOfType<FoldButton>();
            if (fold == null || !fold.isActiveAndEnabled) continue;
            if (turn < firstTurns.Length) Assert.Equal("tapped " + firstTurns[turn], run.Tap(firstTurns[turn]));
            else
            {
                // All-in: the whole stack as a bet, or the middle button when only all-in is left.
                run.Tap("AllInPreset");
                if (run.Tap("BetButton").StartsWith("no active")) run.Tap("CheckButton");
            }
            turn++;
        }
        run.Wait(3); // the popup counts its rewards in before it can be closed
        return turn;
    }

    // A PlayerPrefs file for a second start: the map intro seen and the given saves.
    public static string Prefs(int tickets, string saves)
    {
        string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.Guid.NewGuid() + ".json");
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
        System.IO.File.WriteAllText(file, "{\"IntroAnimationDone\": {\"int\": 1}, \"UserChips\": {\"string\": \"20000\"}, \"UserReputation\": {\"string\": \"0\"}, \"UserTickets\": {\"string\": \"" + tickets + "\"}, " + saves + "}");
        return file;
    }

    [Fact]
    public void PrizesAreSplitByPlaceAndOnlyWinningPlacesPay()
    {
        using var run = new GameRun();
        MatchManager mm = MatchManager.Instance;
        Spot Make(SpotType type, int finishedAt)
        {
            return new Spot { spotType = type, spotId = "X", data = new SpotData { finishedAtPosition = finishedAt },
                matchInfo = new MatchInfo { spotId = "X", players = 5, buyinChips = 1000, ticketReward = 2, reputationReward = 1000 } };
        }
        // Five players in region 1: 1st gets 60 % of the 5000 pool; 2nd and 3rd get 42 % and 18 %, at a main spot only.
        Spot normal = Make(SpotType.Normal, 0), main = Make(SpotType.MainSpot, 0);
        Assert.Equal(new long[] { 3000, 0, 0, 0 }, new[] { 1, 2, 3, 4 }.Select(p => mm.GetChipsPrize(normal, p)));
        Assert.Equal(new long[] { 3000, 2100, 900, 0 }, new[] { 1, 2, 3, 4 }.Select(p => mm.GetChipsPrize(main, p)));
        Assert.Equal(0, mm.GetChipsPrize(main, -1));
        Assert.Equal(new[] { 2, 0, 0, 0 }, new[] { 1, 2, 3, 4 }.Select(p => mm.GetTicketPrize(main, p)));
        // Reputation pays the shares of every place better than the earlier best: 50 + 35 + 15, or 50 + 35 after an earlier 3rd.
        Assert.Equal(1000f, mm.GetReputationPrize(main, 1));
        Assert.Equal(850f, mm.GetReputationPrize(Make(SpotType.MainSpot, 3), 1));
        Assert.Equal(0f, mm.GetReputationPrize(Make(SpotType.MainSpot, 1), 1));
        Assert.Equal(0f, mm.GetReputationPrize(normal, 2));
        // The first-place share depends on the region and the number of players; heads-up takes all.
        Assert.Equal(40f, MatchWinPercentages.GetPercentage(2, 5, 1));
        Assert.Equal(21f, MatchWinPercentages.GetPercentage(1, 8, 2), 3);
        Assert.Equal(100f, MatchWinPercentages.GetPercentage(3, 2, 1));
    }

    [Fact]
    public void ASpotMatchChargesTheBuyInPlaysHandsAndPaysTheFinalStackOfACashGame()
    {
        using var run = new GameRun();
        run.Wait(30); // the map intro of a first start
        long before = PlayerManager.Instance.UserChips;
        Assert.Equal("clicked MIAMI", run.Tap("MIAMI"));
        run.Wait(1);
        Assert.Equal("tapped BuyIn", run.Tap("BuyIn"));
        run.Wait(2);
        Assert.Equal("Poker", run.Scene);
        Assert.Equal(before - 500, PlayerManager.Instance.UserChips);
        Assert.True(Singleton<SaveAndLoadProxy>.Instance.HasKey("PokerGameSaveData"));
        run.Tap("SpeedToggle");
        run.Tap("SpeedToggle");
        Assert.Equal(3f, PokerController.Instance.GetSpeed());

        // The top bar's exit asks first; staying keeps the match going.
        run.Tap("ExitButton");
        Assert.True(MenuManager.Instance.MenuOpen("LeavePokerMenu"));
        run.Tap("StayButton");
        Assert.False(MenuManager.Instance.MenuOpen("LeavePokerMenu"));

        Assert.True(PlayToTheEnd(run, "FoldButton", "BetButton") >= 3);
        Assert.True(EndPopupShown());
        PokerPlayerInfo user = PokerController.Instance.GetPlayers().First(p => p.PlayerId == PlayerManager.Instance.UserInfo.PlayerId);
        // A cash game pays the final stack, whatever the place.
        Assert.Equal(before - 500 + user.Stack, PlayerManager.Instance.UserChips);
        Assert.False(Singleton<SaveAndLoadProxy>.Instance.HasKey("PokerGameSaveData"));
        Assert.Equal(1, MatchManager.Instance.AmountMatchesFinished);
        Assert.Equal(user.Rank, MatchManager.Instance.LastResult.placeNumber);

        Assert.Equal("tapped ContinueButton", run.Tap("ContinueButton"));
        run.Wait(8);
        Assert.Equal("WorldSceneNewV3", run.Scene);
    }
}
