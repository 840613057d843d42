/*
 * Hands tournament requests to the first of several game-type managers that accepts them, and
 * remembers what was played. Init must run first: it restores the last tournament, sets up the
 * match, blackjack and slots managers in that order, then subscribes to map events. A successful
 * start records the spot id (except for daily challenges) and the tournament as JSON through the
 * save proxy. Saved keys also act as flags so that each unlock buddy message is queued at most
 * once.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class TournamentManager : Singleton<TournamentManager>
{
    /// <summary>
    /// Last played tournament. Should be set after we start tournament.
    /// </summary>
    private TournamentInfo _lastPlayedTournament;

    /// <summary>
    /// List of tournament managers
    /// </summary>
    private List<ITournamentManager> _tournamentManagers = new List<ITournamentManager>();

    /// <summary>
    /// Holds the tournament table that GetBoatTournament and ShowUnlockMessage look up by
    /// tournament id.
    /// </summary>
    private TournamentConfig _tournamentConfig = new TournamentConfig();

    /// <summary>
    /// Key for saving last tournament.
    /// </summary>
    private const string SAVE_KEY_LAST_TOURNAMENT = "saveKeyLastTournament";

    /// <summary>
    /// Key for saving last played spot id
    /// </summary>	
    private const string SAVE_KEY_LAST_PLAYED_SPOT = "saveKeyLastPlayedSpot";

    /// <summary>
    /// This class only checks whether these keys exist; the stored 0 is never read here.
    /// </summary>
    private const string SAVE_KEY_SHOWN_LAS_VEGAS_BUDDY_MESSAGE = "shownLasVegasBuddyMessage";
    private const string SAVE_KEY_COMPLETE_MAIN_SPOT_WITHOUT_GOLD = "completeMainSpotWithoutGold";

    public string GetSaveKeyCompleteMainSpotWithoutGold { get { return SAVE_KEY_COMPLETE_MAIN_SPOT_WITHOUT_GOLD; } }

    /// <summary>
    /// Getter or setter for the last played spot
    /// </summary>
    /// <value> id of the spot </value>
    public string LastPlayedSpot
    {
        get
        {
            // Nothing is cached; each get reads storage, so it matches the last value saved under
            // this key.
            string lastPlayedSpot = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY_LAST_PLAYED_SPOT);

            return lastPlayedSpot;
        }

        set
        {
            Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY_LAST_PLAYED_SPOT, value);
        }
    }


    /// <summary>
    /// Load runs before the managers are set up, so LastPlayedTournament is already restored; a
    /// second call would add the managers again and subscribe both handlers twice.
    /// </summary>
    public void Init()
    {
        Load();

        SetupTournamentManagers();

        MapEvents.OnRequestTournament += OnRequestTournament;
        MapEvents.OnSpotStateChanged += OnSpotStateChanged;
    }

    private void OnRequestTournament(TournamentInfo tournamentInfo)
    {
        StartTournament(tournamentInfo);
    }

    /// <summary>
    /// An ATLANTICCITY unlock creates the gold flag if it is absent. A LASVEGAS unlock queues the
    /// buddy message only when that flag exists and the message flag does not; for example, if Las
    /// Vegas unlocks before Atlantic City ever did, it returns early and queues nothing.
    /// </summary>
    private void OnSpotStateChanged(Spot spot)
    {
        if (spot.name == "ATLANTICCITY")
        {
            if (spot.state == SpotState.Unlocked && !Singleton<SaveAndLoadProxy>.Instance.HasKey(SAVE_KEY_COMPLETE_MAIN_SPOT_WITHOUT_GOLD))
            {
                Singleton<SaveAndLoadProxy>.Instance.SaveInt(SAVE_KEY_COMPLETE_MAIN_SPOT_WITHOUT_GOLD, 0);
            }
        }
        else if (spot.name == "LASVEGAS" && spot.state == SpotState.Unlocked)
        {
            if (!Singleton<SaveAndLoadProxy>.Instance.HasKey(SAVE_KEY_COMPLETE_MAIN_SPOT_WITHOUT_GOLD))
            {
                return;
            }

            if (!Singleton<SaveAndLoadProxy>.Instance.HasKey(SAVE_KEY_SHOWN_LAS_VEGAS_BUDDY_MESSAGE))
            {
                // The flag is written before the message is queued, so a repeated Las Vegas unlock
                // event does not queue it again.
                Singleton<SaveAndLoadProxy>.Instance.SaveInt(SAVE_KEY_SHOWN_LAS_VEGAS_BUDDY_MESSAGE, 0);
                Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(
                   PersonalMessageType.Buddy,
                   "BUDDY_UNLOCKED_LAS_VEGAS",
                   null,
                   "OK", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessageWithAnimation],
                   "", null,
                   "", null,
                   null
               ));
            }
        }
    }

    /// <summary>
    /// This order sets priority: both start methods ask match, then blackjack, then slots, and stop
    /// at the first that accepts. Each singleton is reparented under this object.
    /// </summary>
    private void SetupTournamentManagers()
    {
        Singleton<MatchManager>.Instance.Init();
        Singleton<MatchManager>.Instance.transform.SetParent(transform);
        _tournamentManagers.Add(Singleton<MatchManager>.Instance);

        Singleton<BlackJackManager>.Instance.Init();
        Singleton<BlackJackManager>.Instance.transform.SetParent(transform);
        _tournamentManagers.Add(Singleton<BlackJackManager>.Instance);

        Singleton<SlotsManager>.Instance.Init();
        Singleton<SlotsManager>.Instance.transform.SetParent(transform);
        _tournamentManagers.Add(Singleton<SlotsManager>.Instance);
    }

    /// <summary>
    /// Returns true once a manager resumes a saved tournament, without asking the later ones; false
    /// if none does, including when Init has not filled the list.
    /// </summary>
    public bool StartSavedTournament()
    {
        foreach (ITournamentManager tournamentManager in _tournamentManagers)
        {
            if (tournamentManager.StartSavedTournament())
            {
                return true;
            }
        }

        return false;
    }

    public bool StartTournament(TournamentInfo tournamentInfo)
    {
        // The level gate runs before any manager is asked; a level that is too low queues an offer
        // of the status symbol menu and returns false, saving nothing.
        if (NotEnoughLevel(tournamentInfo.userLevelLock))
        {
            Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(
                   PersonalMessageType.Buddy,
                   "NOT_HIGH_ENOUGH_LEVEL_MESSAGE",
                   null,
                   "GET_MORE", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenStatusSymbolMenu],
                   "NO_THANKS", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage],
                   "", null,
                   null
               ));

            return false;
        }

        foreach (ITournamentManager tournamentManager in _tournamentManagers)
        {
            if (tournamentManager.StartTournament(tournamentInfo))
            {
                // Daily challenge spots leave LastPlayedSpot unchanged, but the tournament itself
                // is still recorded and saved.
                if (!tournamentInfo.spotId.Contains("DAILYCHALLENGE"))
                {
                    LastPlayedSpot = tournamentInfo.spotId;
                }

                _lastPlayedTournament = tournamentInfo;
                Save();

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True only when the lock is strictly above the user level: at level 5, a lock of 5 passes and
    /// a lock of 6 is blocked.
    /// </summary>
    public bool NotEnoughLevel(int userLevelLock)
    {
        if (userLevelLock > Singleton<LevelManager>.Instance.GetUserLevel())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Scans the config entries and returns null when no entry matches the id.
    /// </summary>
    public TournamentInfo GetBoatTournament(TournamentID tournamentId)
    {
        foreach (var item in _tournamentConfig.tournaments)
        {
            if (item.Key == tournamentId)
            {
                return item.Value;
            }
        }

        return null;
    }

    public TournamentInfo LastPlayedTournament { get { return _lastPlayedTournament; } }

    #region SpotUnlockMessage
    public void ShowUnlockMessage(string spotId, TournamentID tournamentID)
    {
        // Any stored value other than the -1 default means this spot's message was already
        // handled.
        if (Singleton<SaveAndLoadProxy>.Instance.LoadInt("SPOT_UNLOCKED_MESSAGE_" + spotId, -1) != -1)
        {
            return;
        }

        Action action = () =>
        {
            WorldManager.Instance.GetBoatSpot(spotId).ClickedSpot();
            MenuManager.Instance.Hide(nameof(PersonalMessageMenu));
        };

        string localizationId = "";
        // Only blackjack and slots have unlock texts; any other type logs an error and queues
        // nothing.
        TournamentType tournamentType = _tournamentConfig.tournaments[tournamentID].tournamentType;
        switch (tournamentType)
        {
            case TournamentType.BLACKJACK: localizationId = "BLACKJACK_UNLOCKED"; break;
            case TournamentType.SLOTS: localizationId = "SLOTS_UNLOCKED"; break;
            default: Debug.LogError("UNKNOWN TOURNAMENT UNLOCKED " + tournamentType); break;
        }

        if (localizationId != "")
        {
            Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(
                            PersonalMessageType.Buddy,
                            localizationId,
                            null,
                            "PLAY", action,
                            "OK", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessageWithAnimation],
                            "", null,
                            null
                        ));
        }

        // The flag is saved even when no message was queued, so the spot is not tried again.
        Singleton<SaveAndLoadProxy>.Instance.SaveInt("SPOT_UNLOCKED_MESSAGE_" + spotId, 1);
    }
    #endregion

    /// <summary>
    /// Does nothing while no tournament has been started or loaded, which leaves any earlier saved
    /// JSON in place.
    /// </summary>
    private void Save()
    {
        if (_lastPlayedTournament != null)
        {
            string lastTournamentData = JsonUtility.ToJson(_lastPlayedTournament);
            Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY_LAST_TOURNAMENT, lastTournamentData);
        }
    }

    /// <summary>
    /// A missing key or an empty string leaves the field null until a tournament starts.
    /// </summary>
    private void Load()
    {
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(SAVE_KEY_LAST_TOURNAMENT))
        {
            string data = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY_LAST_TOURNAMENT);
            if (!String.IsNullOrEmpty(data))
            {
                _lastPlayedTournament = JsonUtility.FromJson<TournamentInfo>(data);
            }
        }
    }

}
