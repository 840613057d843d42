using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>Timed objectives and achievements.</summary>
[Collection("game")]
public class ObjectivesTests
{
    static ObjectiveData Config(string id) { return ObjectivesConfig.objectDataList.Find(o => o.id == id); }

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
    }

    [Fact]
    public void AStatusSymbolBoughtWhileSignedInIsReportedAsAnAchievementToGooglePlayGames()
    {
        using var run = new GameRun();
        run.Wait(45);
        run.Tap("HamburgerMenu.ShowHamburgerMenu");
        run.Tap("HamburgerMenuGPGSSignInButton.OnClick");
        run.Wait(1);
        Assert.True(GameServicesManager.instance.signedIn);
        Assert.False(PlayGamesPlatform.Instance.GetAchievement(GPGSIds.achievement_bling_bling).IsUnlocked);

        // The first status symbol spends the 5000 chips that the achievement asks for.
        run.Tap("HamburgerMenu.HideHamburgerMenu");
        run.Tap("StatusSymbolHUDButton.OnClick");
        run.Wait(2);
        Object.FindObjectsOfType<StatusSymbolMenuItem>().First(item => item.info.chips == 5000).Click();
        run.Wait(1);
        Assert.True(PlayGamesPlatform.Instance.GetAchievement(GPGSIds.achievement_bling_bling).IsUnlocked);
        Assert.Contains("\"completed\":true", Singleton<SaveAndLoadProxy>.Instance.Load("AchievementData"));
    }
}
