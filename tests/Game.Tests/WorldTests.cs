/*
 * Two tests check the world map through GameRun. The first starts a fresh prefs file, checks that
 * the intro ran, and reopens that file while counting intro log lines to show the intro does not
 * run again. In that second run it taps spots by name and checks which popup class opens. The
 * second test sets spot fields and player reputation directly, then calls SetState to recompute
 * each lock state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class WorldTests
{
    /// <summary>
    /// This returns the class name of the last active InfoPopup found, or null if none is active.
    /// </summary>
    static string OpenPopup()
    {
        return Object.FindObjectsOfType<InfoPopup>().Where(p => p.isActiveAndEnabled).Select(p => p.GetType().Name).LastOrDefault();
    }

    [Fact]
    public void TheIntroRunsOnTheFirstStartOnlyAndSpotsOpenThePopupOfTheirState()
    {
        string prefs;
        using (var run = new GameRun())
        {
            // The file is kept so the second run loads the state the first run saved after its
            // intro.
            prefs = run.PrefsFile;
            Assert.Equal("WorldSceneNewV3", run.Scene);
            run.Wait(30);
            Assert.True(ClusterAnimationManager.IsIntroAnimationDone);
            Assert.Contains("$20,000", run.Show());
        }
        int intros = 0;
        // The handler is removed in finally, so it stops counting even if an assertion in the run
        // fails.
        Application.LogCallback count = (m, s, t) => { if (m.StartsWith("PlayIntroAnimation")) intros++; };
        Application.logMessageReceived += count;
        try
        {
            using (var run = new GameRun(prefs))
            {
                run.Tap("MIAMI"); run.Wait(1);
                Assert.Equal("SpotInfoPopup", OpenPopup());
                run.Tap("NASHVILLE"); run.Wait(1);
                Assert.Equal("SpotLockedByLevelInfoPopup", OpenPopup());
                // Its info button queues the buddy's word on levels, shown once the open message is closed.
                run.Tap("InfoButton");
                run.Tap("PersonalMessageMenu.CloseButtonClicked"); run.Wait(2);
                Assert.Contains("Your level is too low", run.Show());
                run.Tap("JACKSONVILLE"); run.Wait(1);
                Assert.Equal("SpotLockedByLinkedInfoPopup", OpenPopup());
                run.Tap("BOAT_1"); run.Wait(1);
                Assert.Equal("BoatPlayPopup", OpenPopup());
                run.Tap("BOAT_2"); run.Wait(1);
                Assert.Equal("BoatLockedPopup", OpenPopup());
            }
        }
        finally { Application.logMessageReceived -= count; }
        Assert.Equal(0, intros);
    }

    [Fact]
    public void ASpotIsLockedByItsLinksItsLevelAndThePreviousClusterUntilTheyAreMet()
    {
        using (var run = new GameRun())
        {
            run.Wait(30);
            WorldManager world = WorldManager.Instance;
            Spot miami = world.GetSpot("MIAMI"), jacksonville = world.GetSpot("JACKSONVILLE"), chicago = world.GetSpot("CHICAGO"), bogota = world.GetSpot("BOGOTA");
            Assert.Equal(SpotState.LockedByLinks, jacksonville.state);
            Assert.Equal(SpotState.LockedByLevelAndLinks, chicago.state);
            Assert.Equal(SpotState.LockedByCluster, bogota.state);

            // Finishing Miami does not change Jacksonville by itself, so the test calls SetState
            // on each spot that depends on it.
            miami.data.finishedAtPosition = 1;
            miami.SetState();
            jacksonville.SetState();
            Assert.Equal(SpotState.Unlocked, jacksonville.state);

            jacksonville.data.finishedAtPosition = 1;
            jacksonville.SetState();
            chicago.SetState();
            Assert.Equal(SpotState.LockedByLevel, chicago.state);
            // Once Jacksonville is finished, only the level lock is left, and a reputation of 200
            // clears it in this run.
            PlayerManager.Instance.UserReputation = 200;
            chicago.SetState();
            Assert.Equal(SpotState.Unlocked, chicago.state);
        }
    }
}
