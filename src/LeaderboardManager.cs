/*
 * Tracks local best values for win-streak, busted-player and chip-stack leaderboards, stores them
 * as JSON through SaveAndLoadProxy under "LeaderboardData", and submits new values through
 * GameServicesManager. Awake loads saved data and then subscribes to map and game events. Each
 * handler updates the LeaderboardInfo entries of its type, and SetLeaderboardProgress stores the
 * value and submits it. The leaderboardInfo list and data.leaderboardInfo are the same list, so an
 * entry change is what Save writes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// One leaderboard entry; progress is the best value recorded locally, and of the three ids only
/// GPGS_id is submitted.
/// </summary>
[System.Serializable]
public class LeaderboardInfo
{
    public LeaderboardType type;
    public long progress;
    
    public string GPGS_id;
    public string steam_id;
	public string GC_id;
}

/// <summary>
/// Root object of the saved JSON; tournamentsWonInARow is the running streak, separate from the
/// best streak kept in the WinStreak entry's progress.
/// </summary>
public class LeaderboardData
{
    public List<LeaderboardInfo> leaderboardInfo;
    public int tournamentsWonInARow;
}

public class LeaderboardManager : MonoBehaviour
{
    public static LeaderboardManager instance;
    public List<LeaderboardInfo> leaderboardInfo = new List<LeaderboardInfo>();

    private GameServicesManager gameService;
    
    private LeaderboardData data;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Destroy(this) removes only this component and takes effect at the end of the frame,
            // so a duplicate still runs Load and subscribes below; its OnDestroy then removes
            // those handlers again.
            Destroy(this);    
        }

        Load();
        
        MapEvents.OnClickedTrophy += OnTournamentCompleted;
        GameEvents.OnTournamentLost += OnTournamentLost;
        GameEvents.OnBustedPlayer += OnBustedPlayer;
        GameEvents.OnUserChipsChanged += OnUserChipsChanged;
    }

    private void OnDestroy()
    {
        MapEvents.OnClickedTrophy -= OnTournamentCompleted;
        GameEvents.OnTournamentLost -= OnTournamentLost;
        GameEvents.OnBustedPlayer -= OnBustedPlayer;
        GameEvents.OnUserChipsChanged -= OnUserChipsChanged;
    }

    /// <summary>
    /// Re-reads saved data and drops unsaved changes; with nothing saved, the current in-memory
    /// list is kept.
    /// </summary>
    public void Reset()
    {
        Load();
    }

    private void OnTournamentCompleted(Spot spot)
    {
        // The streak is incremented inside the loop, once per WinStreak entry, so two such entries
        // add 2 per completion.
        for (int i = 0; i < leaderboardInfo.Count; i++)
        {
            if (leaderboardInfo[i].type == LeaderboardType.WinStreak)
            {
                data.tournamentsWonInARow++;
                
                // Submits only a new best: with best 5 and the streak going from 2 to 3, nothing
                // is sent; with best 3 and the streak going from 3 to 4, 4 is stored and sent.
                if (leaderboardInfo[i].progress < data.tournamentsWonInARow)
                {
                    SetLeaderboardProgress(leaderboardInfo[i], data.tournamentsWonInARow);
                }
            }
        }
        
        Save();
    }

    /// <summary>
    /// Resets the streak and saves it.
    /// </summary>
    private void OnTournamentLost(MatchInfo matchInfo, int placeNumber)
    {
        // Only the running streak is cleared; the best streak in progress stays.
        data.tournamentsWonInARow = 0;
        Save();
    }

    /// <summary>
    /// Accumulates: progress 10 plus amount 3 stores and submits 13. Save runs once after the loop
    /// even if no entry matched.
    /// </summary>
    private void OnBustedPlayer(int amount)
    {
        for (int i = 0; i < leaderboardInfo.Count; i++)
        {
            if (leaderboardInfo[i].type == LeaderboardType.BustedPlayers)
            {
                // Progress is saved right after it changes.
                SetLeaderboardProgress(leaderboardInfo[i], leaderboardInfo[i].progress + amount);
            }
        }

        Save();
    }

    /// <summary>
    /// Keeps the highest chip count seen, and before is ignored: with progress 5000, current 4200
    /// changes nothing, while 6000 is stored, submitted and saved.
    /// </summary>
    private void OnUserChipsChanged(long before, long current)
    {
        for (int i = 0; i < leaderboardInfo.Count; i++)
        {
            if (leaderboardInfo[i].type == LeaderboardType.ChipStack)
            {
                if(current > leaderboardInfo[i].progress)
                {
                    SetLeaderboardProgress(leaderboardInfo[i], current);
                    Save();
                }
            }
        }
    }

    private void SetLeaderboardProgress(LeaderboardInfo leaderboardInfo, long progress)
    {
        leaderboardInfo.progress = progress;
        UpdateLeaderboard(leaderboardInfo);
    }

    private void UpdateLeaderboard(LeaderboardInfo info)
    {
        if (GameServicesManager.instance != null)
        {
            // The cast keeps the low 32 bits of the long, so a progress above 2,147,483,647 is
            // submitted as a different, possibly negative number. Without a manager the value is
            // only kept locally.
            GameServicesManager.instance.SubmitToLeaderboard((int)info.progress, info.GPGS_id);
        }
    }

    private void Save()
    {
        // Points data at the current list, which Load may have replaced, before it is serialized.
        data.leaderboardInfo = leaderboardInfo;
        
        string saveContents = JsonUtility.ToJson(data);
        Singleton<SaveAndLoadProxy>.Instance.Save("LeaderboardData", saveContents);
    }

    private void Load()
    {
        string loadContents = Singleton<SaveAndLoadProxy>.Instance.Load("LeaderboardData");

        // A null or empty string means nothing was saved yet, so the Inspector list becomes the
        // data.
        if (string.IsNullOrEmpty(loadContents))
        {
            data = new LeaderboardData();
            data.leaderboardInfo = leaderboardInfo;
            return;
        }

        data = JsonUtility.FromJson<LeaderboardData>(loadContents);
        // The saved list replaces the Inspector list completely, so entries added in the Inspector
        // later are not picked up while saved data exists.
        leaderboardInfo = data.leaderboardInfo;
    }
}
