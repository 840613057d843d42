using System.Linq;
using System.Reflection;
using GooglePlayGames;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>Timed objectives and achievements.</summary>
[Collection("game")]
public class ObjectivesTests
{
    static ObjectiveData Config(string id) { return ObjectivesConfig.objectDataList.Find(o => o.id == id); }

    [Fact]
    public void ASavedDayInAnotherDateFormatCountsAsANewDayAndObjectivesStillProgress()
    {
        string prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.Guid.NewGuid() + ".json");
        PlayerPrefs.StoragePath = prefs;
        PlayerPrefs.SetInt("IntroAnimationDone", 1);
        PlayerPrefs.SetString("ObjectivesSaveData", "{\"lastDayPlayed\":\"31/12/2025 23:00:00\",\"selectedNewObjectivesCount\":3,\"introduced\":true}");
        using var run = new GameRun(prefs);
        ObjectivesManager objectives = ObjectivesManager.Instance;
        Assert.True(objectives.AreThereNewObjectives());
        objectives.ActivateObjective(new ObjectiveData { id = "allin", objectiveType = ObjectiveType.POKERACTION_ALLIN, targetAmount = 2, duration = 3600 });
        GameEvents.UserAllin();
        Assert.Equal(1, objectives.GetActiveObjective().currentAmount);
    }

    [Fact]
    public void ProgressCountsTheActiveObjectivesOwnEventsUpToItsTargetBeforeTheDeadline()
    {
        using var run = new GameRun();
        ObjectivesManager objectives = ObjectivesManager.Instance;
        objectives.ObjectivesIntroduced = true;
        Spot miami = WorldManager.Instance.GetSpot("MIAMI"), hawaii = WorldManager.Instance.GetSpot("HAWAII");
        MatchManager.Instance.CurrentSpot = miami;

        // Hand objectives count only their own hand value, won (not beaten), and stop at the target.
        objectives.ActivateObjective(Config("15")); // win 2 hands with a flush
        GameEvents.UserHandWon(HandValue.STRAIGHT);
        GameEvents.UserHandDefeated(HandValue.FLUSH);
        GameEvents.UserAllin();
        Assert.Equal(0, objectives.GetActiveObjective().currentAmount);
        GameEvents.UserHandWon(HandValue.FLUSH);
        Assert.Equal(ObjectivesManagerState.IN_PROGRESS, objectives.GetObjectivesState());
        GameEvents.UserHandWon(HandValue.FLUSH);
        GameEvents.UserHandWon(HandValue.FLUSH);
        Assert.Equal(2, objectives.GetActiveObjective().currentAmount);
        Assert.Equal(ObjectivesManagerState.COMPLETED, objectives.GetObjectivesState());
        Assert.Equal("15", objectives.ObjectiveRewardClaimed().id);

        // Trophies count when clicked: golden ones only for a first place, none at a notorious spot.
        objectives.ActivateObjective(Config("3")); // win 3 golden trophies
        miami.data.finishedAtPosition = 2;
        MapEvents.ClickedTrophy(miami);
        miami.data.finishedAtPosition = 1;
        MapEvents.ClickedTrophy(miami);
        hawaii.data.finishedAtPosition = 1;
        MapEvents.ClickedTrophy(hawaii);
        Assert.Equal(1, objectives.GetActiveObjective().currentAmount);
        objectives.ObjectiveFailed();

        // Won chips count the prize of the spot for the finish recorded there.
        objectives.ActivateObjective(Config("37"));
        miami.data.finishedAtPosition = 2;
        MapEvents.ClickedTrophy(miami);
        Assert.Equal(MatchManager.Instance.GetChipsPrize(miami, 2), objectives.GetActiveObjective().currentAmount);
        objectives.ObjectiveFailed();

        // A streak grows with first places and starts again on the next scene after a finish without a trophy.
        objectives.ActivateObjective(new ObjectiveData { id = "streak", objectiveType = ObjectiveType.WIN_TROPHIES_IN_ROW, targetAmount = 3, duration = 3600 });
        miami.data.finishedAtPosition = 1;
        MapEvents.ClickedTrophy(miami);
        MapEvents.ClickedTrophy(miami);
        Assert.Equal(2, objectives.GetActiveObjective().currentAmount);
        GameEvents.TournamentFinished(miami.matchInfo, 1, 2); // second place does not beat the first
        SceneLoader.Instance.LoadScene("WorldSceneNewV3");
        run.Wait(5);
        Assert.Equal(0, objectives.GetActiveObjective().currentAmount);
        objectives.ObjectiveFailed();

        // Past its deadline an objective fails, unless it had reached its target.
        objectives.ActivateObjective(new ObjectiveData { id = "late", objectiveType = ObjectiveType.POKERACTION_ALLIN, targetAmount = 1, duration = -1 });
        Assert.Equal(ObjectivesManagerState.FAILED, objectives.GetObjectivesState());
        objectives.ObjectiveFailed();
        objectives.ActivateObjective(new ObjectiveData { id = "late", objectiveType = ObjectiveType.POKERACTION_ALLIN, targetAmount = 0, duration = -1 });
        Assert.Equal(ObjectivesManagerState.COMPLETED, objectives.GetObjectivesState());
        objectives.ObjectiveRewardClaimed();

        // Three offers a day, each chosen in the menu (card 1, then 2, then 3): once they are used the menu shows the reminder
        // for the 08:00 refill, on by default; its toggle turns it off.
        for (int i = 0; i < 3; i++)
        {
            Assert.True(objectives.AreThereNewObjectives());
            MenuManager.Instance.Show<ObjectiveMenu>();
            run.Wait(2);
            string chosen = objectives.GetNewObjectives()[i].id;
            Assert.Equal("tapped Item#" + (i + 1), run.Tap("Item#" + (i + 1)));
            run.Tap("StartButton");
            Assert.Equal(chosen, objectives.GetActiveObjective().id);
            run.Tap("OkButton");
            run.Wait(1);
            objectives.ObjectiveFailed();
        }
        Assert.Equal(ObjectivesManagerState.IDLE_WITHOUT_OBJECTIVES, objectives.GetObjectivesState());
        // The save stamps the objective day's time (the day starts at 08:00), which a later start compares for the refill.
        System.DateTime stamp = System.Convert.ToDateTime(JsonUtility.FromJson<ObjectivesSaveData>(Singleton<SaveAndLoadProxy>.Instance.Load("ObjectivesSaveData")).lastDayPlayed);
        Assert.InRange(System.DateTime.Now.AddHours(-8) - stamp, System.TimeSpan.Zero, System.TimeSpan.FromMinutes(1));
        int scheduled = EtceteraAndroid.ScheduledNotifications.Count;
        MenuManager.Instance.Show<ObjectiveMenu>();
        run.Wait(1);
        AndroidNotificationConfiguration reminder = EtceteraAndroid.ScheduledNotifications[scheduled];
        Assert.Equal("New objectives are waiting for you!", reminder.subtitle);
        Assert.InRange(reminder.secondsFromNow, objectives.GetRefillDuration() - 2, objectives.GetRefillDuration() + 2);
        run.Tap("RemindMe");
        Assert.False(LocalNotificationManager.Instance.IsNotificationActive(LocalNotificationType.OBJECTIVES_AVAILABLE));

        // With no offers left a failed objective shows only OK, which clears it; Statistics has counted both failures past a deadline.
        run.Tap("OkButton");
        run.Wait(1);
        objectives.ActivateObjective(new ObjectiveData { id = "late", objectiveType = ObjectiveType.POKERACTION_ALLIN, targetAmount = 1, duration = -1 });
        MenuManager.Instance.Show<ObjectiveMenu>();
        run.Tap("OkButton");
        Assert.Equal(ObjectivesManagerState.IDLE_WITHOUT_OBJECTIVES, objectives.GetObjectivesState());
        Assert.Equal(2, Singleton<Statistics>.Instance.data.objectivesFailed);
    }

    // A finish at the spot (first place by default): its popup's match cheats end the match through the game's own end-of-match path;
    // then the end popup, the trophy and any menu that opens on the map are dismissed as a player would.
    static void WinMatch(GameRun run, string spot, int place = 1)
    {
        run.Tap("PersonalMessageMenu.CloseButtonClicked");
        run.Wait(2);
        run.Tap(spot);
        run.Wait(1);
        InfoPopup popup = Object.FindObjectsOfType<InfoPopup>().SingleOrDefault(p => p.gameObject.activeInHierarchy && p.spot != null && p.spot.spotId == spot);
        Assert.True(popup != null, spot + "\n" + run.Show());
        popup.GetComponentInChildren<MatchPopupCheats>(true).Clicked(place);
        run.Wait(3);
        run.Tap("EndPokerPopup.OkClicked");
        for (int i = 0; i < 8; i++)
        {
            run.Wait(1);
            run.Tap("TrophyAnimationOverlay.Clicked");
            run.Tap("CloseButton");
        }
        run.Wait(6);
    }

    [Fact]
    public void SevenWinsIntroduceObjectivesAndThreeTrophiesCompleteTheChosenOneForItsReward()
    {
        using var run = new GameRun();
        run.Wait(45);
        foreach (string spot in new[] { "MIAMI", "DALLAS", "JACKSONVILLE", "CHICAGO", "NASHVILLE", "ATLANTICCITY" })
            WinMatch(run, spot);
        Assert.False(ObjectivesManager.Instance.ObjectivesIntroduced);
        WinMatch(run, "BOGOTA"); // the comet after the seventh win brings the buddy's introduction
        Assert.True(ObjectivesManager.Instance.ObjectivesIntroduced);
        Assert.Contains("Complete objectives to win extra chips!", run.Show());

        // The three offers are drawn at random; a fixed seed deals the same cards on every run, the trophies first.
        typeof(ObjectivesManager).GetField("_random", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Random(18));
        run.Tap("RightButton");
        run.Wait(4);
        Assert.True(MenuManager.Instance.MenuOpen("ObjectiveMenu"));
        Assert.Equal(3, Object.FindObjectsOfType<ObjectiveItemOffered>().Length);
        Assert.Equal(ObjectiveType.WIN_TROPHIES, ObjectivesManager.Instance.GetNewObjectives()[0].objectiveType);
        run.Tap("Item");
        run.Wait(1);
        run.Tap("StartButton");
        ObjectiveData objective = ObjectivesManager.Instance.GetActiveObjective();
        Assert.Equal(3, objective.targetAmount);
        Assert.Equal(ObjectivesManagerState.IN_PROGRESS, ObjectivesManager.Instance.GetObjectivesState());
        run.Tap("OkButton");
        run.Wait(1);

        // Three trophies at the next main spot: bronze, then silver, then gold.
        WinMatch(run, "SAOPAULO", 3);
        WinMatch(run, "SAOPAULO", 2);
        Assert.Equal(2, ObjectivesManager.Instance.GetActiveObjective().currentAmount);
        WinMatch(run, "SAOPAULO", 1);
        Assert.Equal(ObjectivesManagerState.COMPLETED, ObjectivesManager.Instance.GetObjectivesState());
        run.Tap("ObjectiveHUDButton.OnClick");
        run.Wait(2);
        long chips = PlayerManager.Instance.UserChips;
        run.Tap("ClaimButton");
        Assert.Equal(chips + objective.rewardAmount, PlayerManager.Instance.UserChips);
        Assert.Equal(1, Singleton<Statistics>.Instance.data.objectivesCompleted);
        run.Wait(2);
        Assert.Equal(ObjectivesManagerState.IDLE_WITH_OBJECTIVES, ObjectivesManager.Instance.GetObjectivesState());
        Assert.Contains("\"amountCompleted\":1", Singleton<SaveAndLoadProxy>.Instance.Load("ObjectivesSaveData"));
    }

    [Fact]
    public void AWonMatchWhileSignedInIsReportedToGooglePlayGames()
    {
        using var run = new GameRun();
        run.Wait(45);
        run.Tap("HamburgerMenu.ShowHamburgerMenu");
        run.Tap("HamburgerMenuGPGSSignInButton.OnClick");
        run.Tap("HamburgerMenu.HideHamburgerMenu");
        run.Wait(1);
        Assert.True(GameServicesManager.instance.signedIn);

        // The first won tournament and first golden trophy unlock their achievements.
        WinMatch(run, "MIAMI");
        Assert.True(PlayGamesPlatform.Instance.GetAchievement(GPGSIds.achievement_rookie).IsUnlocked);
        Assert.True(PlayGamesPlatform.Instance.GetAchievement(GPGSIds.achievement_golden_boy).IsUnlocked);
        Assert.Contains("\"completed\":true", Singleton<SaveAndLoadProxy>.Instance.Load("AchievementData"));
    }
}
