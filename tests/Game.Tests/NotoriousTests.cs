using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>A notorious challenge from the map, played to its end; a win climbs the ladder.</summary>
[Collection("game")]
public class NotoriousTests
{
    static bool Shown<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>().Any(m => m.gameObject.activeInHierarchy);
    }

    [Fact]
    public void AChallengeCostsATicketAndAWinPaysAndClimbsTheLadder()
    {
        // A returning player with no wins doesn't see the ladder's HUD button.
        using (var fresh = new GameRun(PokerTests.Prefs(3, "\"StatisticsData\": {\"string\": \"{\\\"totalMatchesWon\\\":0}\"}")))
        {
            fresh.Wait(10);
            Assert.Equal("no active button NotoriousButton", fresh.Tap("NotoriousButton"));
        }
        // MIAMI won fulfils HAWAII's requirement (a trophy in region 1) and brought its challenge message; rank 10 makes HAWAII's player the next one.
        using var run = new GameRun(PokerTests.Prefs(3, "\"MIAMI\": {\"string\": \"{\\\"finishedAtPosition\\\":1}\"}, \"StatisticsData\": {\"string\": \"{\\\"totalMatchesWon\\\":1}\"}, \"LastNotoriousChallenge\": {\"int\": 9}"));
        run.Tap("NotoriousButton");
        run.Wait(1);
        Assert.True(Shown<NotoriousMenu>());
        string rows = run.Show();
        Assert.Contains("Bar9/Name: <b>Big Sam Walker</b>", rows);
        Assert.Contains("Bar9/MessageHolder/Message: " + LanguageManager.GetText("NOTORIOUS_CHALLENGE_9"), rows);
        run.Tap("NotoriousMenu.Hide");
        run.Wait(1);
        // A player higher up the list is not ready for the challenge yet; its popup opens the ladder.
        run.Tap("BERMUDA");
        run.Wait(1);
        Assert.Equal("tapped ListButton", run.Tap("ListButton"));
        run.Wait(1);
        Assert.True(Shown<NotoriousMenu>());
        // The rival directly above the player (HAWAII's) has the challenge button, which opens that spot's popup.
        Assert.Equal("tapped ChallengeButton", run.Tap("ChallengeButton"));
        run.Wait(1);
        Assert.False(Shown<NotoriousMenu>());
        Assert.Equal("tapped AcceptButton", run.Tap("AcceptButton"));
        run.Wait(3);
        Assert.Equal("Poker", run.Scene);
        Assert.Equal(SpotType.NotoriousSpot, MatchManager.Instance.CurrentSpot.spotType);
        // The buy-in is a ticket; no chips are charged.
        Assert.Equal((2, 20000L), (PlayerManager.Instance.UserTickets, PlayerManager.Instance.UserChips));
        run.Tap("StartNotoriousPokerPopup");

        PokerTests.PlayToTheEnd(run);
        bool won = Shown<EndNotoriousPokerPopup>();
        Assert.True(won || Shown<EndNotoriousPokerLostPopup>());
        // Heads-up, 1st place takes the whole pool of 2 x 2000 chips and the 2 tickets.
        Assert.Equal(won ? (4, 24000L) : (2, 20000L), (PlayerManager.Instance.UserTickets, PlayerManager.Instance.UserChips));
        if (won)
        {
            run.Tap("EndNotoriousPokerPopup.OkClicked");
            bool ladder = false;
            for (int i = 0; i < 60 && run.Scene == "Poker"; i++) { run.Wait(0.5f); ladder |= Shown<NotoriousMenu>(); }
            Assert.True(ladder);
        }
        else run.Tap("EndNotoriousPokerLostPopup.OkClicked");
        run.Wait(8);
        Assert.Equal("WorldSceneNewV3", run.Scene);
        Assert.Equal(won ? 9 : 10, NotoriousList.Instance.UserNotoriousPosition);

        // After a win (its trophy overlay closed) the next player (BERMUDA) asks for a golden trophy at ATLANTICCITY first.
        if (won) run.Tap("TrophyButton");
        run.Wait(4);
        run.Tap(won ? "BERMUDA" : "HAWAII");
        run.Wait(1);
        Assert.True(won ? Shown<NotoriousRequirementPopup>() : Shown<NotoriousChallengePopup>());
        if (!won)
        {
            // A second challenge, ended in first place through the engine's forced end, climbs the ladder too.
            run.Tap("AcceptButton");
            run.Wait(3);
            run.Tap("StartNotoriousPokerPopup");
            run.Wait(2);
            Object.FindObjectOfType<PokerController>().ForceEndPokerGame(1);
            run.Wait(5);
            run.Tap("EndNotoriousPokerPopup.OkClicked");
            for (int i = 0; i < 60 && run.Scene == "Poker"; i++) run.Wait(0.5f);
            run.Wait(8);
            run.Tap("TrophyButton");
            run.Wait(4);
        }
        // On the ladder the player's row (No. 10 now) keeps no rival message; the rival above shows its requirement.
        run.Tap("NotoriousButton");
        run.Wait(1);
        rows = run.Show();
        Assert.Contains("Bar9/Name: <b>YOU</b>", rows);
        Assert.DoesNotContain("Bar9/MessageHolder", rows);
        Assert.Contains("Bar8/MessageHolder/Message: " + LanguageManager.GetText("NOTORIOUS_REQUIREMENT_8"), rows);
    }
}
