using System;
using System.IO;
using Xunit;

/// <summary>The end game: the final spot LASVEGAS won, the end animation and the notorious players' congratulations.</summary>
[Collection("game")]
public class EndGameTests
{
    [Fact]
    public void WinningLasVegasPlaysTheEndAnimationAndTheCongratulationsWaitForTheLockThenOpenTheMessageCenter()
    {
        // The save: every region won up to LASVEGAS, whose main event was just won (the result MatchManager keeps for the map).
        string won = "{\"string\": \"{\\\"finishedAtPosition\\\":1,\\\"sentClusterComet\\\":true}\"}", prefs = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid() + ".json");
        Directory.CreateDirectory(Path.GetDirectoryName(prefs));
        File.WriteAllText(prefs, "{\"IntroAnimationDone\": {\"int\": 1}, \"UserChips\": {\"string\": \"35000\"}, \"UserTickets\": {\"string\": \"4\"}, \"UserReputation\": {\"string\": \"10000\"}, "
            + "\"lastMatchInfo\": {\"string\": \"{\\\"spotId\\\":\\\"LASVEGAS\\\",\\\"placeNumber\\\":1}\"}, "
            + string.Join(", ", Array.ConvertAll(new[] { "MIAMI", "DALLAS", "JACKSONVILLE", "NASHVILLE", "CHICAGO", "ATLANTICCITY", "BOGOTA", "SAOPAULO", "LONDON", "MACAU", "SYDNEY" }, s => "\"" + s + "\": " + won)) + "}");
        using var run = new GameRun(prefs);
        run.Wait(25); // the camera flies along every main spot, then the trophy overlay
        Assert.Equal(SpotState.Completed, WorldManager.Instance.GetSpot("LASVEGAS").state);
        Assert.Equal(1, Singleton<SaveAndLoadProxy>.Instance.LoadInt(ClusterAnimationManager.GetSaveKeyGameCompleted));
        Assert.Contains("TrophyAnimationOverlay/Bottom2: WORLD CHAMPION", run.Show());

        run.Tap("TrophyAnimationOverlay.Clicked");
        Assert.True(MenuManager.Instance.MenuOpen("EndAnimationPopup"));
        // Closed at once, the congratulations are sent while the final region's completion still holds the notification lock.
        Assert.Equal("tapped EndAnimationPopup", run.Tap("EndAnimationPopup"));
        run.Wait(0.8f); // unlocked, the first banner would show 0.53 s after the close
        Assert.Equal(1, NotificationManager.Instance.GetNotificationAmount());
        Assert.False(MenuManager.Instance.MenuOpen("MessageNotification"));
        run.Wait(1.2f);
        Assert.True(MenuManager.Instance.MenuOpen("MessageNotification"));
        Assert.Contains("Big Sam Walker </b></color> - Congratulations on your progress, rookie.", run.Show());

        run.Tap("MessageNotification");
        run.Wait(1);
        Assert.True(MenuManager.Instance.MenuOpen("MessageCenterMenu"));
    }
}
