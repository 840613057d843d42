using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using IxdeTo.PokerWorld.Slots;
using IxdeTo.PokerWorld.Slots.AutoSpin;
using IxdeTo.PokerWorld.Slots.Calculations;
using IxdeTo.PokerWorld.Slots.Responses;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Collection("game")]
public class SlotsTests
{
    [Fact]
    public void FromTheSlotsBoatAFreeSpinAPaidSpinAnAutoSpinOfFiveThenLeave()
    {
        // A level-2 player (the slots boat's level lock) on the world map.
        string prefs = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid() + ".json");
        PlayerPrefs.StoragePath = prefs;
        PlayerPrefs.SetInt("IntroAnimationDone", 1);
        PlayerPrefs.SetString("UserReputation", "200");
        PlayerPrefs.SetString("UserChips", "20000");
        PlayerPrefs.SetString("UserTickets", "0");
        using var run = new GameRun(prefs);
        var spins = new List<SpinResponseModel>();
        Action<SpinResponseModel> onSpin = spins.Add;
        Events.OnSpin += onSpin;
        long[] betOptions = null;
        Action<InitResponseModel> onStart = start => betOptions = start.betOptions;
        Events.OnEngineStart += onStart;
        try
        {
            run.Tap("BoatButton");
            run.Tap("GoToSlots");
            run.Wait(2);
            run.Tap("PlayButton");
            run.Wait(4);
            Assert.Equal("Slots", run.Scene);
            // 20000 chips is under the second bet tier's 40000, so the engine starts with the first tier's bets.
            Assert.Equal(new long[] { 500, 1000, 2000, 5000 }, betOptions);

            // The free spin of the day costs nothing, pays on the region's free spin value and is next due in 23 h.
            long chips = PlayerManager.Instance.UserChips;
            Assert.Equal("tapped FreeSpin", run.Tap("FreeSpin"));
            run.Wait(6);
            Assert.True(spins[0].freeSpin);
            Assert.Equal(500, spins[0].betAmount);
            Assert.Equal(chips + spins[0].totalWinAmount, PlayerManager.Instance.UserChips);
            Assert.InRange(Singleton<SaveAndLoadProxy>.Instance.LoadInt("freeSpinTimeSaveKey") - Singleton<TimeManager>.Instance.RealTime, 82790, 82800);

            // A paid spin at the second bet: the bet is taken and the spin's win paid.
            run.Tap("IncreaseBet");
            chips = PlayerManager.Instance.UserChips;
            Assert.Equal("tapped Spin", run.Tap("Spin"));
            run.Wait(6);
            Assert.False(spins[1].freeSpin);
            Assert.Equal(1000, spins[1].betAmount);
            Assert.Equal(spins[1].winAmounts.Sum(), spins[1].totalWinAmount);
            Assert.Equal(chips - 1000 + spins[1].totalWinAmount, PlayerManager.Instance.UserChips);
            SlotsSaveData save = JsonUtility.FromJson<SlotsSaveData>(Singleton<SaveAndLoadProxy>.Instance.Load("slotsSaveKey"));
            Assert.Equal(1000, save.gameData.m_BetAmount);

            // The dropdown's "5": five spins on their own, then it stops.
            chips = PlayerManager.Instance.UserChips;
            Object.FindObjectsOfType<AutoSpinDropdownItem>().First(i => i.value == 5).GetComponent<Button>().onClick.Invoke();
            run.Wait(60);
            Assert.Equal(7, spins.Count);
            Assert.All(spins.Skip(2), s => Assert.True(s.autoSpin && s.betAmount == 1000));
            Assert.Equal(chips + spins.Skip(2).Sum(s => s.totalWinAmount - 1000), PlayerManager.Instance.UserChips);

            run.Tap("LeaveButton");
            run.Tap("LeaveSlotsMenu.LeaveClicked");
            run.Wait(5);
            Assert.Equal("WorldSceneNewV3", run.Scene);
            Assert.False(Singleton<SaveAndLoadProxy>.Instance.HasKey("slotsSaveKey"));
        }
        finally
        {
            Events.OnSpin -= onSpin;
            Events.OnEngineStart -= onStart;
        }
    }

    // A spin in a running game on the shipped slots config with other reel strips: its 5 paylines and its pay table,
    // read by the game's Config.
    static SpinResponseModel Spin(long bet, int[][] reels, int[] stops = null)
    {
        JsonNode config = JsonNode.Parse(Resources.Load<TextAsset>("Slots/SlotsConfig").text);
        config["reelConfigs"] = new JsonArray(reels.Select(r => (JsonNode)new JsonArray(r.Select(v => (JsonNode)v).ToArray())).ToArray());
        var go = new GameObject("Slots");
        go.SetActive(false);
        Controller controller = go.AddComponent<Controller>();
        typeof(Controller).GetField("m_ConfigFile", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, new TextAsset(config.ToJsonString()));
        go.SetActive(true);
        try
        {
            if (stops != null)
            {
                // Replays the spin's random steps so that the reels stop at the given indexes.
                SaveAndLoadProxy proxy = SaveAndLoadProxy.Instance;
                Random.State state = Random.state;
                int[] start = stops.Select((s, i) => (s + Random.Range(0, reels[i].Length)) % reels[i].Length).ToArray();
                Random.state = state;
                proxy.Save("CURRENT_REEL_INDEXES", JsonUtility.ToJson(new ReelIndexesSaveData(start)));
            }
            SpinResponseModel spin = new Calculator().DoSpinForUser(false, bet);
            if (stops != null) Assert.Equal(stops, spin.newSlotIndexes);
            return spin;
        }
        finally
        {
            Object.DestroyImmediate(go);
            Controller.Instance = null;
        }
    }

    [Fact]
    public void ALineOfMatchingSymbolsPaysItsPayTableMultipleOfTheLineBet()
    {
        using var run = new GameRun();
        // Bet 1000 on 5 lines: 200 a line. Symbol 5 pays 5 for two and 50 for three, symbol 3 pays 2 for two.
        SpinResponseModel three = Spin(1000, new[] { new[] { 5 }, new[] { 5 }, new[] { 5 } });
        Assert.Equal(new[] { 3, 3, 3, 3, 3 }, three.winLengths);
        Assert.Equal(new long[] { 10000, 10000, 10000, 10000, 10000 }, three.winAmounts);
        Assert.Equal(50000, three.totalWinAmount);

        SpinResponseModel two = Spin(1000, new[] { new[] { 3 }, new[] { 3 }, new[] { 4 } });
        Assert.Equal(new[] { 2, 2, 2, 2, 2 }, two.winLengths);
        Assert.Equal(2000, two.totalWinAmount);

        // CHIP (0) is a symbol of its own with the top payout, 100 for three.
        Assert.Equal(5 * 100 * 100, Spin(500, new[] { new[] { 0 }, new[] { 0 }, new[] { 0 } }).totalWinAmount);
    }

    [Fact]
    public void NonMatchingSymbolsPayNothingAndOnlyARunFromTheLeftCounts()
    {
        using var run = new GameRun();
        SpinResponseModel none = Spin(1000, new[] { new[] { 1 }, new[] { 2 }, new[] { 1 } });
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, none.winLengths);
        Assert.Equal(0, none.totalWinAmount);

        // Reels 2 and 3 match, but the line starts on reel 1; CHIP is no wild either side.
        Assert.Equal(0, Spin(1000, new[] { new[] { 2 }, new[] { 1 }, new[] { 1 } }).totalWinAmount);
        Assert.Equal(0, Spin(1000, new[] { new[] { 0 }, new[] { 1 }, new[] { 1 } }).totalWinAmount);
        Assert.Equal(0, Spin(1000, new[] { new[] { 1 }, new[] { 0 }, new[] { 1 } }).totalWinAmount);
    }

    [Fact]
    public void EachPaylineReadsItsOwnRowsOfTheStoppedReels()
    {
        using var run = new GameRun();
        // A reel stopped at index i shows rows i-2 (top), i-1 (middle) and i (bottom).
        // Top row 5 1 1, middle 1 5 2, bottom 2 2 5: the diagonal from the top left wins three 5s,
        // the bottom line two 2s; lines: middle, top, bottom, diagonal down, diagonal up.
        SpinResponseModel spin = Spin(500, new[] { new[] { 5, 1, 2, 3 }, new[] { 1, 5, 2, 3 }, new[] { 1, 2, 5, 3 } }, new[] { 2, 2, 2 });
        Assert.Equal(new[] { 1, 1, 2, 3, 1 }, spin.winLengths);
        Assert.Equal(new long[] { 0, 0, 100, 5000, 0 }, spin.winAmounts);
        Assert.Equal(5100, spin.totalWinAmount);
    }
}
