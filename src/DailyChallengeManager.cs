/*
 * Runs the daily-challenge cycle. It loads or creates saved DailyChallengeData, listens for
 * tournament results and the challenge button, and polls once per second. A win moves to the next
 * challenge in the cluster's table with a four-hour cooldown, and after the last challenge it
 * starts over. A loss keeps the index with a ten-minute cooldown, and an expired window resets to
 * the first challenge. Every change is saved as JSON and announced through OnChallengeChanged.
 * Init must run before the other public calls, since only Load sets data.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DailyChallengeManager : Singleton<DailyChallengeManager>
{
    private DailyChallengeData data;
    private int _lastRealTime;

    private const string SAVE_KEY = "DailyChallengeData";
    /// <summary>
    /// Durations below are in TimeManager.RealTime units, written as hours and minutes times 60
    /// times 60, e.g. 4 * 60 * 60 = 14400.
    /// </summary>
    private const int CHALLENGE_WON_COOLDOWN_DURATION = 4 * 60 * 60;
    private const int CHALLENGE_LOST_COOLDOWN_DURATION = 10 * 60;
    private const int AVAILABLE_DURATION = 24 * 60 * 60;
    private const int AVAILABLE_DURATION_FIRST_CHALLENGE = 48 * 60 * 60;
    private const int ALMOST_EXPIRE_TIME = 2 * 60 * 60;

    public static Action<DailyChallengeNotificationType, DailyChallengeData> OnChallengeChanged;
    public static Action OnChallengeStarted;

    public void Init()
    {
        Load();
        GameEvents.OnTournamentCompleted += OnTournamentCompleted;
        GameEvents.OnTournamentLost += OnTournamentLost;
        DailyChallenge.OnClickedChallenge += StartDailyChallenge;

        // Calls HeartBeat by name, first after one second and then every second.
        InvokeRepeating("HeartBeat", 1, 1);
    }

    public override void OnDestroy()
    {
        GameEvents.OnTournamentCompleted -= OnTournamentCompleted;
        GameEvents.OnTournamentLost -= OnTournamentLost;
        DailyChallenge.OnClickedChallenge -= StartDailyChallenge;
        base.OnDestroy();
    }
    
    private void HeartBeat()
    {
        int currentTime = Singleton<TimeManager>.Instance.RealTime;
        if (data == null)
            return;

        // Comparing the previous tick with the current one makes COOLDOWN_COMPLETED fire only on
        // the tick that crosses cooldownEndTime. _lastRealTime starts at 0, so the first tick
        // after loading fires it once if the cooldown has already passed.
        if (_lastRealTime < data.cooldownEndTime)
        {
            if (currentTime >= data.cooldownEndTime)
                OnChallengeChanged?.Invoke(DailyChallengeNotificationType.COOLDOWN_COMPLETED, data);
        }
        else
        {
            // Expiry is acted on only while the world scene is active. In other scenes it is
            // simply checked again on every tick.
            if (currentTime >= data.dailyChallengeEndTime)
            {
                if (SceneManager.GetActiveScene().name == "WorldSceneNewV3")
                {
                    OnChallengeChanged?.Invoke(DailyChallengeNotificationType.AVAILABILITY_EXPIRED, data);
                    // true makes the new cooldown start from the expired window's end instead of
                    // from now.
                    ResetAll(true);
                }
            }
        }
        _lastRealTime = currentTime;
    }

    private void OnTournamentCompleted(MatchInfo matchInfo, int amountMatchesCompleted)
    {
        // Only tournaments played from a daily-challenge spot count.
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
        {
            GameEvents.FreeChipsEarned(matchInfo.chipsReward);
            EndDailyChallenge(true);
        }
    }

    private void OnTournamentLost(MatchInfo matchInfo, int placeNumber)
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
            EndDailyChallenge(false);
    }

    private void EndDailyChallenge(bool won)
    {
        // GetDailyMatch stores the zero-based world index as clusterId, so it indexes
        // _dailyChallenges directly.
        int clusterId = Singleton<MatchManager>.Instance.CurrentMatchInfo.clusterId;
        if (won)
        {
            // With seven challenges, indexes 0..5 advance, and a win at index 6 restarts the cycle
            // through ResetAll.
            if (data.challengeIndex < _dailyChallenges[clusterId].Length - 1)
            {
                // Winning the third or a later challenge turns notifications off, and nothing here
                // turns them back on.
                if (data.challengeIndex >= 2)
                    data.showNotifications = false;
                NextChallenge();
            }
            else
                ResetAll();
        }
        else
            ResetChallenge();
    }

    public void StartDailyChallenge()
    {
        int currentTime = Singleton<TimeManager>.Instance.RealTime;
        if (currentTime < data.cooldownEndTime)
        {
            Debug.LogError("ERROR: CHALLENGE COULD NOT BE STARTED BECAUSE COOLDOWN WAS STILL ACTIVE, current time= " + currentTime + " cooldownEndTime= " + data.cooldownEndTime);
            return;
        }
        MatchInfo matchInfo = GetDailyMatch();
        // The map side opens the tournament for this match. OnChallengeStarted fires right after
        // the request.
        MapEvents.OnRequestTournament.Invoke(matchInfo);
        OnChallengeStarted?.Invoke();
    }

    private void NextChallenge()
    {
        data.challengeIndex++;
        data.cooldownEndTime = Singleton<TimeManager>.Instance.RealTime + CHALLENGE_WON_COOLDOWN_DURATION;
        // The play window opens after the cooldown, e.g. a win at 1000 gives a cooldown end of
        // 15400 and a window end of 101800.
        data.dailyChallengeEndTime = data.cooldownEndTime + AVAILABLE_DURATION;
        Save();
        OnChallengeChanged?.Invoke(DailyChallengeNotificationType.COOLDOWN_STARTED, data);
    }

    private void ResetChallenge()
    {
        data.cooldownEndTime = Singleton<TimeManager>.Instance.RealTime + CHALLENGE_LOST_COOLDOWN_DURATION;

        // Only the first challenge gets the 48-hour window.
        if (data.challengeIndex == 0)
            data.dailyChallengeEndTime = data.cooldownEndTime + AVAILABLE_DURATION_FIRST_CHALLENGE;
        else
            data.dailyChallengeEndTime = data.cooldownEndTime + AVAILABLE_DURATION;
        Save();
        OnChallengeChanged?.Invoke(DailyChallengeNotificationType.COOLDOWN_STARTED, data);
    }

    private void ResetAll(bool challegeExpired = false)
    {
        data.challengeIndex = 0;
        // When the window expired, the cooldown is measured from its end, e.g. an end of 101800
        // gives 116200, then a window end of 116200 + 172800 = 289000.
        if (challegeExpired && data != null)
            data.cooldownEndTime = data.dailyChallengeEndTime + CHALLENGE_WON_COOLDOWN_DURATION;
        else
            data.cooldownEndTime = Singleton<TimeManager>.Instance.RealTime + CHALLENGE_WON_COOLDOWN_DURATION;
        
        data.dailyChallengeEndTime = data.cooldownEndTime + AVAILABLE_DURATION_FIRST_CHALLENGE;
        Save();
        OnChallengeChanged?.Invoke(DailyChallengeNotificationType.COOLDOWN_STARTED, data);
    }

    public DailyChallengeData GetDailyChallengeData()
    {
        return data;
    }

    public DailyChallengeInfo[] GetChallenges()
    {
        if (WorldManager.Instance == null)
        {
            return null;
        }
        // The active cluster minus one picks the table row, so cluster value 1 maps to row 0.
        int worldId = (int) WorldManager.Instance.GetActiveCluster() - 1;
        return _dailyChallenges[worldId];
    }

    public void DailyChallengeButtonIsAvailable()
    {
        if (GameManager.Instance == null)
            return;


        int currentTime = Singleton<TimeManager>.Instance.RealTime;
        if (currentTime >= data.cooldownEndTime && currentTime < data.dailyChallengeEndTime)
        {
            // AVAILABLE is sent only right after the start screen and with more than two hours
            // left. ALMOST_EXPIRED is sent whenever two hours or less remain.
            if (SceneLoader.Instance.PreviousSceneName == "StartScreen" && currentTime < (data.dailyChallengeEndTime - ALMOST_EXPIRE_TIME))
            {
                OnChallengeChanged?.Invoke(DailyChallengeNotificationType.AVAILABLE, data);
            }
            else if (currentTime >= (data.dailyChallengeEndTime - ALMOST_EXPIRE_TIME))
            {
                OnChallengeChanged?.Invoke(DailyChallengeNotificationType.AVAILABILITY_ALMOST_EXPIRED, data);
            }
        }
    }

    private MatchInfo GetDailyMatch()
    {
        int worldId = (int) WorldManager.Instance.GetActiveCluster() - 1;
        DailyChallengeInfo challenge = _dailyChallenges[worldId][data.challengeIndex];
        // The match id combines the world and the challenge index, e.g. "DAILYCHALLENGE_0_3".
        return new MatchInfo("DAILYCHALLENGE_" + worldId + "_" + data.challengeIndex, PokerType.TEXAS_HOLDEM, 0, challenge.buyinChips, 0, 2, 0, false, TableSize.FIVE , challenge.ticketRewardAmount, 0, challenge.chipsRewardAmount) {clusterId = worldId};
    }

    /// <summary>
    /// Six clusters with seven challenges each. The seventh gives one ticket and no chips.
    /// </summary>
    private DailyChallengeInfo[][] _dailyChallenges = 
    {
        new []
        {
            new DailyChallengeInfo(500, 1000, 0),   //challenge 1
            new DailyChallengeInfo(600, 1200, 0),   //challenge 2
            new DailyChallengeInfo(750, 1500, 0),   //challenge 3
            new DailyChallengeInfo(900, 1800, 0),   //challenge 4
            new DailyChallengeInfo(1100, 2200, 0),  //challenge 5
            new DailyChallengeInfo(1400, 2800, 0),  //challenge 6
            new DailyChallengeInfo(1400, 0, 1),     //challenge 7
        },

        new []
        {
            new DailyChallengeInfo(2500, 5000 ,0), //challenge 1
            new DailyChallengeInfo(3000, 6000 ,0), //challenge 2
            new DailyChallengeInfo(3750, 7500 ,0), //challenge 3
            new DailyChallengeInfo(5000, 9000 ,0), //challenge 4
            new DailyChallengeInfo(6250, 11000 ,0), //challenge 5
            new DailyChallengeInfo(7500, 14000 ,0), //challenge 6
            new DailyChallengeInfo(7500, 0, 1) //challenge 7
        },

        new []
        {
            new DailyChallengeInfo(8000, 16000 ,0), //challenge 1
            new DailyChallengeInfo(9600, 19200 ,0), //challenge 2
            new DailyChallengeInfo(12000, 24000 ,0), //challenge 3
            new DailyChallengeInfo(15000, 30000 ,0), //challenge 4
            new DailyChallengeInfo(18000, 36000 ,0), //challenge 5
            new DailyChallengeInfo(23000, 46000 ,0), //challenge 6
            new DailyChallengeInfo(23000, 0, 1) //challenge 7
        },

        new []
        {
            new DailyChallengeInfo(20000, 40000 ,0), //challenge 1
            new DailyChallengeInfo(24000, 48000 ,0), //challenge 2
            new DailyChallengeInfo(30000, 60000 ,0), //challenge 3
            new DailyChallengeInfo(35000, 70000 ,0), //challenge 4
            new DailyChallengeInfo(45000, 90000 ,0), //challenge 5
            new DailyChallengeInfo(55000, 110000 ,0), //challenge 6
            new DailyChallengeInfo(60000, 0, 1) //challenge 7
        },

        new []
        {
            new DailyChallengeInfo(40000, 80000 ,0), //challenge 1
            new DailyChallengeInfo(48000, 96000 ,0), //challenge 2
            new DailyChallengeInfo(60000, 120000 ,0), //challenge 3
            new DailyChallengeInfo(75000, 150000 ,0), //challenge 4
            new DailyChallengeInfo(90000, 180000 ,0), //challenge 5
            new DailyChallengeInfo(120000, 240000 ,0), //challenge 6
            new DailyChallengeInfo(120000, 0, 1) //challenge 7
        },

        new []
        {
            new DailyChallengeInfo(60000, 120000 ,0), //challenge 1
            new DailyChallengeInfo(72000, 144000 ,0), //challenge 2
            new DailyChallengeInfo(90000, 180000 ,0), //challenge 3
            new DailyChallengeInfo(110000, 220000 ,0), //challenge 4
            new DailyChallengeInfo(130000, 260000 ,0), //challenge 5
            new DailyChallengeInfo(160000, 320000 ,0), //challenge 6
            new DailyChallengeInfo(160000, 0, 1) //challenge 7
        },
    };

    void Save()
    {
        // JsonUtility writes the public fields of DailyChallengeData.
        string jsonString = JsonUtility.ToJson(data);
        Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, jsonString);
    }

    void Load()
    {
        string jsonString = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);

        // No saved data yet starts a fresh cycle.
        if (String.IsNullOrEmpty(jsonString))
        {
            CreateNewData();
            return;
        }

        try
        {
            data = JsonUtility.FromJson<DailyChallengeData>(jsonString);
        }
        catch (ArgumentException)
        {
            data = null;
        }
        if (data == null)
            CreateNewData();
    }

    void CreateNewData()
    {
        data = new DailyChallengeData();
        data.challengeIndex = 0;
        // A fresh cycle opens its first challenge 120 units after creation, with the 48-hour
        // window.
        data.cooldownEndTime = 120 + Singleton<TimeManager>.Instance.RealTime;
        data.dailyChallengeEndTime = data.cooldownEndTime + AVAILABLE_DURATION_FIRST_CHALLENGE;

        Save();
    }
}
