/*
 * Keeps lifetime play statistics in a StatisticsData object, loaded from and saved to storage
 * under the key StatisticsData. After Init loads it, Start subscribes handlers to GameEvents,
 * MapEvents and scene loading. Each handler updates counters in data, and most save at once, so
 * storage follows every change. Trophy counts are not taken from events; they are recomputed from
 * the world map's spots when a trophy is clicked and on a qualifying world scene load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Statistics : Singleton<Statistics>
{

#region members

    /// <summary>
    /// Each Load replaces this object, so any reference kept to the old instance stops seeing
    /// updates.
    /// </summary>
    [SerializeField]
    public StatisticsData data;

#endregion
#region unity callbacks

#endregion
#region public
    public void Init()
    {
        Load();
    }

    /// <summary>
    /// Reloads from storage, replacing data with the last saved state.
    /// </summary>
    public void Reset()
    {
        Load();
    }

#endregion
#region private

#endregion 
#region system callbacks
    private void Start()
    {
        // Events raised before Start are not counted. This list must match the removals in
        // OnDestroy.
        GameEvents.OnUserBustedPlayer += OnUserBustedPlayer;
        GameEvents.OnUserHandWon += OnUserHandWon;
        GameEvents.OnUserHandPlayed += OnUserHandPlayed;
        GameEvents.OnUserPotWon += OnUserPotWon;
        GameEvents.OnUserWonRound += OnUserWonRound;
        GameEvents.OnTournamentFinished += OnTournamentFinished;
        GameEvents.OnTournamentCompleted += OnTournamentCompleted;
        GameEvents.OnObjectiveStarted += OnObjectiveStarted;
        GameEvents.OnObjectiveCompleted += OnObjectiveCompleted;
        GameEvents.OnObjectiveFailed += OnObjectiveFailed;
        GameEvents.OnBlackjackEndRound += OnBlackjackEndRound;

        MapEvents.OnClickedTrophy += OnClickedTrophy;

        SceneManager.sceneLoaded += OnSceneLoaded;

    }

    /// <summary>
    /// Removes every handler added in Start, so the static delegates stop holding this destroyed
    /// object.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        GameEvents.OnUserBustedPlayer -= OnUserBustedPlayer;
        GameEvents.OnUserHandWon -= OnUserHandWon;
        GameEvents.OnUserHandPlayed -= OnUserHandPlayed;
        GameEvents.OnUserPotWon -= OnUserPotWon;
        GameEvents.OnUserWonRound -= OnUserWonRound;
        GameEvents.OnTournamentFinished -= OnTournamentFinished;
        GameEvents.OnTournamentCompleted -= OnTournamentCompleted;
        GameEvents.OnObjectiveStarted -= OnObjectiveStarted;
        GameEvents.OnObjectiveCompleted -= OnObjectiveCompleted;
        GameEvents.OnObjectiveFailed -= OnObjectiveFailed;
        GameEvents.OnBlackjackEndRound -= OnBlackjackEndRound;

        MapEvents.OnClickedTrophy -= OnClickedTrophy;

        SceneManager.sceneLoaded -= OnSceneLoaded;

    }

    /// <summary>
    /// Recomputes the trophies, saves them locally, and then asks SocialManager to save the player
    /// to the backend.
    /// </summary>
    private void OnClickedTrophy(Spot spot)
    {
        SetTrophyData();
        Save();
        SocialManager.Instance.BackendSavePlayer();
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Fills in trophy counts when the world scene loads for a save that has progress but no
        // trophy counted yet; once any count is non-zero, this is skipped.
        if(scene.name == "WorldSceneNewV3" && GameProgressInfo.Instance.GameProgress > 0 && 
            data.trophyGoldCount == 0 &&
            data.trophySilverCount == 0 &&
            data.trophyBronzeCount == 0)
        {
            SetTrophyData();
            Save();
        }
    }

    private void OnObjectiveFailed(ObjectiveData obj)
    {
        data.objectivesFailed++;
        Save();
        ObjectivesManager.ObjectiveStatisticsSaved("ObjectiveFailed", obj);
    }

    private void OnObjectiveCompleted(ObjectiveData obj)
    {
        data.objectivesCompleted++;
        Save();
        ObjectivesManager.ObjectiveStatisticsSaved("ObjectiveCompleted", obj);
    }

    private void OnObjectiveStarted(ObjectiveData obj)
    {
        data.objectivesStarted++;
        Save();
        ObjectivesManager.ObjectiveStatisticsSaved("ObjectiveStarted", obj);
    }

    private void OnTournamentCompleted(MatchInfo arg1, int arg2)
    {
        // Daily challenge spots have their own won counter. The event arguments are not used, so
        // the match must still be current when this fires.
        if (MatchManager.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
            data.totalDailyChallengesWon++;
        else
            data.totalMatchesWon++;

        Save();
    }

    private void OnTournamentFinished(MatchInfo arg1, int arg2, int arg3)
    {
        if (MatchManager.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
            data.totalDailyChallengesPlayed++;
        else
            data.totalMatchesPlayed++;

        Save();

    }

    private void OnUserHandPlayed(bool userFolded)
    {
        data.totalHandsPlayed++;
        Save();
    }

    private void OnUserPotWon(long chipsWon)
    {
        // Saves only when this is a new maximum, and the long is cast to int when stored.
        if(chipsWon > data.biggestPotWon)
        {
            data.biggestPotWon = (int)chipsWon;
            Save();
        }
    }

    private void OnUserHandWon(HandValue handWon)
    {
        // bestHandWon starts at -1, so the first hand won always replaces it. Save runs even when
        // nothing changed.
        if((int)handWon > data.bestHandWon)
        {
            data.bestHandWon = (int)handWon;
        }
        Save();
    }

    private void OnUserWonRound()
    {
        data.totalHandsWon++;
        Save();
    }

    private void OnBlackjackEndRound(List<int> results)
    {
        // Every entry counts as played, and values other than -1, 0 and 1 count only as played;
        // for example, [1, -1, 0, 2] adds 4 played, 1 won, 1 lost and 1 tied.
        for (int i = 0; i < results.Count; i++)
        {
            data.blackjackHandsPlayed++;
            switch (results[i])
            {
                case -1:
                    data.blackjackHandsLost++;

                    break;
                case 0:

                    data.blackjackHandsTied++;
                    break;
                case 1:

                    data.blackjackHandsWon++;
                   
                    break;
                default:
                    break;
            }
        }
        Save();
    }

    /// <summary>
    /// Rebuilds the three counts from scratch and overwrites the stored ones rather than adding to
    /// them. It does not save, so callers save afterwards.
    /// </summary>
    private void SetTrophyData()
    {
        var listMapSpots = WorldManager.Instance.GetAllSpots();
        int goldCount = 0;
        int silverCount = 0;
        int bronzeCount = 0;
        foreach (Spot spot in listMapSpots)
        {
            // Notorious spots are left out; on other spots, finishing positions 1, 2 and 3 count
            // as gold, silver and bronze. For example, positions 1, 3, 1 and 5 give 2 gold, 0
            // silver and 1 bronze.
            if(spot.spotType != SpotType.NotoriousSpot)
            { 
                switch (spot.data.finishedAtPosition)
                {
                    case 1:
                        goldCount++;
                        break;
                    case 2:
                        silverCount++;
                        break;
                    case 3:
                        bronzeCount++;
                        break;
                    default:
                        break;
                }
            }
        }
        data.trophyGoldCount = goldCount;
        data.trophySilverCount = silverCount;
        data.trophyBronzeCount = bronzeCount;
    }
    private void OnUserBustedPlayer()
    {
        data.playerBusted++;
        Save();
    }
    #endregion
    #region SaveLoad
    private void Save()
    {
        SaveAndLoadProxy.Instance.Save("StatisticsData", JsonUtility.ToJson(data));
    }

    /// <summary>
    /// Missing or empty saved text starts a new StatisticsData with its default values.
    /// </summary>
    private void Load()
    {
        string saveData = SaveAndLoadProxy.Instance.Load("StatisticsData");
        if (string.IsNullOrEmpty(saveData))
        {
            data = new StatisticsData();
            return;
        }

        data = JsonUtility.FromJson<StatisticsData>(saveData);
    }
    #endregion
}

/// <summary>
/// Serializable with public fields, so JsonUtility writes and reads every counter as JSON.
/// </summary>
[System.Serializable]
public class StatisticsData
{
    public int totalMatchesPlayed = 0;
    public int totalMatchesWon = 0;

    public int totalDailyChallengesPlayed = 0;
    public int totalDailyChallengesWon = 0;

    public int playerBusted = 0;

    public int totalHandsPlayed = 0;
    public int totalHandsWon = 0;

    public int biggestPotWon = 0;
    /// <summary>
    /// -1 marks that no hand has been won yet, so any hand value of 0 or more replaces it.
    /// </summary>
    public int bestHandWon = -1;

    public int objectivesStarted = 0;
    public int objectivesCompleted = 0;
    public int objectivesFailed = 0;

    public int blackjackHandsPlayed = 0;
    public int blackjackHandsWon = 0;
    public int blackjackHandsLost = 0;
    public int blackjackHandsTied = 0;

    public int trophyGoldCount = 0;
    public int trophySilverCount = 0;
    public int trophyBronzeCount = 0;
}
