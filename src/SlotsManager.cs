/*
 * Runs the slots tournament from the world map. It picks bet amounts by region and chip count,
 * saves the session, and loads the Slots scene. Init loads any saved session and subscribes to
 * scene-load, engine, bet, win, spin and level-up events. The session is stored as JSON under one
 * key, rewritten on every bet or win change, and deleted when the engine stops. When the Slots
 * scene loads, the saved GameData is handed to the slots Controller. A free spin becomes available
 * on the world scene once the stored free-spin time has passed, and the next spin pushes that time
 * forward again.
 */
using GameSparks.Core;
using IxdeTo.PokerWorld.Slots;
using IxdeTo.PokerWorld.Slots.Responses;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

/// <summary>
/// Top-level JSON container written by SaveGame and read by LoadGame.
/// </summary>
public class SlotsSaveData
{
    public GameData gameData;
    public SlotsInfo slotsInfo;
}

public class SlotsManager : Singleton<SlotsManager>, ITournamentManager
{
    public static Action<bool> OnFreeSpinAvailable;

    #region VARIABLES

    /// <summary>
    /// The outer index picks a tier (0 low, 1 high), the middle index the region, and the inner
    /// list the four ascending bets offered. Both tiers have six regions.
    /// </summary>
    private List<List<List<int>>> _bettingAmountsByRegion = new List<List<List<int>>>()
    {
        new List<List<int>>(){new List<int>(){500,1000,2000,5000},new List<int>(){1000,2000,5000,10000},new List<int>(){2000,5000,10000,20000},new List<int>(){5000,10000,20000,50000},new List<int>(){10000,20000,50000,100000},new List<int>(){20000,50000,100000,200000},},
        new List<List<int>>(){new List<int>(){2000,5000,10000,20000},new List<int>(){5000,10000,20000,50000},new List<int>(){10000,20000,50000,100000},new List<int>(){20000,50000,100000,200000},new List<int>(){50000,100000,200000,500000},new List<int>(){100000,200000,500000,1000000}}
    };

    /// <summary>
    /// Read at RegionIndex, so each region from 0 to 5 has one entry.
    /// </summary>
    private List<int> _freeSpinValues = new List<int>()
    {
        500,1000,2000,5000,10000,15000
    };

    private List<int> _autoSpinValues = new List<int>()
    {
        5,20,50,100
    };

    private SlotsSaveData _saveData;
    private SlotsInfo _currentMatch;

    private const string SLOTS_SAVE_KEY = "slotsSaveKey";

    /// <summary>
    /// Added to the current real time to set when the next free spin unlocks.
    /// </summary>
    private const int FREE_SPIN_COOLDOWN = 82800;
    private const string FREE_SPIN_TIME = "freeSpinTimeSaveKey";
    private bool _freeSpinAvailable = false;

    #endregion

    #region BASE

    /// <summary>
    /// Call this once: every call subscribes all handlers again, and nothing in this class removes
    /// them.
    /// </summary>
    public void Init()
    {
        LoadGame();
        SceneManager.sceneLoaded += OnSceneLoaded;
        Events.OnEngineStop += OnEngineStop;
        Events.OnBetUpdated += OnBetUpdated;
        Events.OnLatestWinAmountChanged += OnLatestWinAmountChanged;
        Events.OnSpin += OnSpin;
        GameEvents.OnUserLevelUp += OnUserLevelUp;
    }

    /// <summary>
    /// The first bet is the smallest, since the lists are ascending. Having exactly that many chips
    /// still counts as enough.
    /// </summary>
    private bool NotEnoughChips(SlotsInfo tournamentInfo)
    {
        if (tournamentInfo.bettingAmounts[0] > PlayerManager.Instance.UserChips)
        {
            return true;
        }

        return false;
     }
   
    #endregion

    #region CUSTOM

    public SlotsInfo CurrentSlotsInfo
    {
        get { return _currentMatch; }
    }

    private int RegionIndex
    {
        get
        {
            // Region is treated as 1-based and clamped to 0..5. For example, region 0 gives index
            // 0 and region 9 gives index 5.
            int regionIndex = Singleton<GameProgressInfo>.Instance.Region - 1;

            if (regionIndex < 0)
            {
                regionIndex = 0;
            }

            if (regionIndex >= _bettingAmountsByRegion[0].Count)
            {
                regionIndex = _bettingAmountsByRegion[0].Count - 1;
            }

            return regionIndex;
        }
    }

    private void TrySettingFreeSpin()
    {
        // Only evaluated on the world scene; on any other scene the flag is left as it was.
        if (SceneManager.GetActiveScene().name == "WorldSceneNewV3")
        {
            _freeSpinAvailable = false;
            // Free spins stay locked until the user's level reaches the level lock of this boat
            // spot.
            BoatSpot boatSpot = WorldManager.Instance.GetBoatSpot("BOAT_2");
            if (Singleton<LevelManager>.Instance.GetUserLevel() < boatSpot.UserLevelLock)
            {
                return;
            }
            // Listeners are told only when the spin unlocks. While locked or cooling down, the
            // flag is just cleared and no event is raised.
            if (Singleton<TimeManager>.Instance.RealTime > FreeSpinTime)
            {
                if (null != OnFreeSpinAvailable)
                {
                    OnFreeSpinAvailable(true);
                }

                _freeSpinAvailable = true;
            }   
        }
    }

    public bool IsFreeSpinAvailable
    {
        get { return _freeSpinAvailable; }
    }

    public long GetFreeSpinValue
    {
        get { return _freeSpinValues[RegionIndex]; }
    }

    public List<int> GetAutoSpinValues
    {
        get { return _autoSpinValues; }
    }

    /// <summary>
    /// OnSpin calls this, so any spin taken while a free spin is pending uses it up and restarts
    /// the cooldown.
    /// </summary>
    private void SetNewFreeSpinTime()
    {
        if (null != OnFreeSpinAvailable)
        {
            OnFreeSpinAvailable(false);
        }

        _freeSpinAvailable = false;
        FreeSpinTime = Singleton<TimeManager>.Instance.RealTime + FREE_SPIN_COOLDOWN;
    }

    #endregion

    #region INTERFACE IMPLEMENTATION

    /// <summary>
    /// Resumes the stored session if the player can still afford its smallest bet; otherwise the
    /// save is discarded.
    /// </summary>
    public bool StartSavedTournament()
    {
        if (null != _saveData)
        {
            if (!NotEnoughChips(_saveData.slotsInfo))
            {
                StartTournament(_saveData.slotsInfo);
                return true;
            }

            DeleteSaveData();
            return false;
        }

        return false;
    }

    public bool StartTournament(TournamentInfo tournamentInfo)
    {
        // Info for other tournament types is rejected without changing any state.
        if (!(tournamentInfo is SlotsInfo))
        {
            return false;
        }

        _currentMatch = tournamentInfo as SlotsInfo;

        int region = RegionIndex;

        // The high tier is used only when chips are at least twice the region's largest high-tier
        // bet. In region 0 the top bet is 10000: with 20000 chips, 10000 > 10000 is false, so the
        // high tier is used; with 19999 chips, 10000 > 9999.5, so the low tier (500 to 5000) is
        // used.
        if (_bettingAmountsByRegion[1][region][_bettingAmountsByRegion[1][region].Count - 1] >
            PlayerManager.Instance.UserChips / 2d)
        {
            _currentMatch.bettingAmounts = _bettingAmountsByRegion[0][region];
        }
        else
        {
            _currentMatch.bettingAmounts = _bettingAmountsByRegion[1][region];
        }

        // A pending free spin lets the player in even without enough chips for the smallest bet.
        // Otherwise a message offering the chip shop is queued and the start is refused.
        if (!IsFreeSpinAvailable && NotEnoughChips(_currentMatch))
        {
            Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(
                PersonalMessageType.Buddy,
                 "NOT_ENOUGH_CHIPS_MESSAGE",
                 null,
                 "GET_MORE",
                 Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenShopOnChips],
                 "NO_THANKS",
                 Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]));

            return false;
        }

        // Saving before the scene load ensures _saveData exists when OnSceneLoaded passes its
        // GameData to the Controller.
        SaveGame();
        SceneLoader.Instance.LoadScene("Slots");
        GameManager.Instance.LastPlayedMatch = _currentMatch.spotId;
        SoundManager.Instance.FadeOut("WorldMusic");
        return true;
    }

    public void EndTournament()
    {
        Controller.Instance.StopSlots();
    }

    private void OnSpin(SpinResponseModel obj)
    {
        if (IsFreeSpinAvailable)
        {
            SetNewFreeSpinTime();
        }
    }
    /// <summary>
    /// Win and bet changes both rewrite the save straight away, so the stored session tracks the
    /// latest values.
    /// </summary>
    private void OnLatestWinAmountChanged(long lastChipsWon)
    {
        SaveGame();
    }

    private void OnBetUpdated(long lastBet, bool arg2, bool arg3)
    {
        SaveGame();
    }

    /// <summary>
    /// The save is deleted before returning to the world scene, so a finished session cannot be
    /// resumed.
    /// </summary>
    private void OnEngineStop()
    {
        DeleteSaveData();
        SceneLoader.Instance.LoadScene("WorldSceneNewV3");
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        // Runs on every scene load, so free-spin availability is checked again whenever the world
        // scene returns.
        TrySettingFreeSpin();

        if (scene.name == "Slots")
        {
            Controller.Instance.StartSlots(_saveData.gameData);
        }
    }

    private void OnUserLevelUp(int obj)
    {
        TrySettingFreeSpin();
    }

    /// <summary>
    /// Read and written through the save proxy on every access; no copy is kept in this class.
    /// </summary>
    private int FreeSpinTime
    {
        get
        {
                return Singleton<SaveAndLoadProxy>.Instance.LoadInt(FREE_SPIN_TIME);
        }

        set
        {
            Singleton<SaveAndLoadProxy>.Instance.SaveInt(FREE_SPIN_TIME, value);
        }
    }

    #endregion

    #region SAVE AND LOAD


    private void DeleteSaveData()
    {
        Singleton<SaveAndLoadProxy>.Instance.Delete(SLOTS_SAVE_KEY);
        _saveData = null;
        _currentMatch = null;
    }
    /// <summary>
    /// Creates the container on first use, then copies the current match and its bet amounts into
    /// it. This needs _currentMatch to be set.
    /// </summary>
    private void SaveGame()
    {
        
        if (_saveData == null)
        {
            _saveData = new SlotsSaveData();
            _saveData.gameData = new GameData();
        }
        _saveData.slotsInfo = _currentMatch;
        _saveData.gameData.m_BettingAmounts = _currentMatch.bettingAmounts;

        // JsonUtility writes the public fields of GameData and SlotsInfo, which are both marked
        // Serializable.
        string json = JsonUtility.ToJson(_saveData);

        Singleton<SaveAndLoadProxy>.Instance.Save(SLOTS_SAVE_KEY, json);
    }

    public void LoadGame()
    {
        // Cleared first so an empty store leaves no stale session. When nothing loads,
        // _currentMatch keeps its earlier value.
        _saveData = null;

        string json = Singleton<SaveAndLoadProxy>.Instance.Load(SLOTS_SAVE_KEY);

        if (!string.IsNullOrEmpty(json))
        {

            _saveData = JsonUtility.FromJson<SlotsSaveData>(json);
            _currentMatch = _saveData.slotsInfo;
        }
    }

    #endregion

}
