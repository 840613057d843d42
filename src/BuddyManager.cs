/*
 * Shows one-time buddy hint messages in response to game events and keeps their shown state in
 * saved data. Init subscribes handlers for match results, tournament starts, intro completion,
 * status symbol category completion, comet arrivals, menu openings and key presses, then loads
 * saved tip state into the _tips table. Each handler checks world, statistics and player state and
 * passes a tip id to ShowTip. ShowTip counts the showing, deactivates the tip at its limit, saves,
 * and queues a message with buttons on the PersonalMessageManager. The _tipAlreadyShown flag lets
 * only one tip through until a tournament start clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuddyManager : Singleton<BuddyManager>
{
    public int buddyIndex;
    public NotoriousPlayer buddy;

    /// <summary>
    /// Set by the first ShowTip call and cleared only by OnTournamentStart or the X key, so at most
    /// one ShowTip call gets past the gate between tournament starts, whether or not its tip is
    /// active.
    /// </summary>
    private bool _tipAlreadyShown = false;

    /// <summary>
    /// Persisted as one JSON string under the "buddyTips" key; besides the tip list it tracks the
    /// spot of the current loss streak and its length. LoadTips assigns it, so it is null until
    /// Init or Reset runs.
    /// </summary>
    private BuddyTipSave _saveData;

    /// <summary>
    /// Table of tip definitions keyed by id. Loading overwrites only showCount, active and
    /// shownInMenu, so message keys and actions always come from here. Every entry has showCountMax
    /// 1, so each tip is shown once and then deactivated.
    /// </summary>
    private Dictionary<BuddyTipId, BuddyTip> _tips = new Dictionary<BuddyTipId, BuddyTip>
    {
        {
            BuddyTipId.INTRO,
            new BuddyTip
            {
                id = BuddyTipId.INTRO,
                messageKey = "BUDDYINTRO_1",
                showCountMax = 1
            }
        },
        {
            BuddyTipId.LOST_FIRST_MATCH,
            new BuddyTip
            {
                id = BuddyTipId.LOST_FIRST_MATCH,
                messageKey = "BUDDYTIP_LOST_FIRST_MATCH",
                showCountMax = 1,
            }
        },
        {
            BuddyTipId.NOT_ENOUGH_REPUTATION,
            new BuddyTip
            {
                id = BuddyTipId.NOT_ENOUGH_REPUTATION,
                messageKey = "BUDDYTIP_NOT_HIGH_ENOUGH_LEVEL",
                showCountMax = 1,
                messageAction = "statusSymbolMenu"
            }
        },
        {
            BuddyTipId.NOT_ENOUGH_REPUTATION_2,
            new BuddyTip
            {
                id = BuddyTipId.NOT_ENOUGH_REPUTATION_2,
                messageKey = "BUDDYTIP_NOT_HIGH_ENOUGH_LEVEL_2",
                showCountMax = 1,
                messageAction = "statusSymbolMenu"
            }
        },
        {
            BuddyTipId.CAN_AFFORD_MULTIPLE_STATUS_SYMBOLS,
            new BuddyTip
            {
                id = BuddyTipId.CAN_AFFORD_MULTIPLE_STATUS_SYMBOLS,
                messageKey = "BUDDYTIP_CAN_AFFORD_MULTIPLE_STATUS_SYMBOLS",
                showCountMax = 1,
                messageAction = "statusSymbolMenu"
            }
        },
        {
            BuddyTipId.REPLAY_BRONZE_AND_SILVER,
            new BuddyTip
            {
                id = BuddyTipId.REPLAY_BRONZE_AND_SILVER,
                messageKey = "BUDDYTIP_REPLAY_BRONZE_AND_SILVER",
                showCountMax = 1
            }
        },
        {
            BuddyTipId.BOUGHT_STATUSSYMBOLS,
            new BuddyTip
            {
                id = BuddyTipId.BOUGHT_STATUSSYMBOLS,
                messageKey = "BUDDYTIP_BOUGHT_STATUSSYMBOLS",
                showCountMax = 1
            }
        },
        {
            BuddyTipId.WON_TOURNAMENT_1,
            new BuddyTip
            {
                id = BuddyTipId.WON_TOURNAMENT_1,
                messageKey = "BUDDYTIP_WON_TOURNAMENT_1",
                showCountMax = 1
            }
        },
        {
            BuddyTipId.WON_TOURNAMENT_2,
            new BuddyTip
            {
                id = BuddyTipId.WON_TOURNAMENT_2,
                messageKey = "BUDDYTIP_WON_TOURNAMENT_2",
                showCountMax = 1
            }
        },
        {
            BuddyTipId.WON_TOURNAMENT_3,
            new BuddyTip
            {
                id = BuddyTipId.WON_TOURNAMENT_3,
                messageKey = "BUDDYTIP_WON_TOURNAMENT_3",
                showCountMax = 1
            }
        },
        {
            BuddyTipId.LOST_TOURNAMENT,
            new BuddyTip
            {
                id = BuddyTipId.LOST_TOURNAMENT,
                messageKey = "BUDDYTIP_LOST_TOURNAMENT",
                showCountMax = 1
            }
        },
        {
            BuddyTipId.UNLOCK_CITY_RIODEJANEIRO,
            new BuddyTip
            {
                id = BuddyTipId.UNLOCK_CITY_RIODEJANEIRO,
                messageKey = "BUDDYTIP_UNLOCK_CITY_RIODEJANEIRO",
                showCountMax = 1
            }
        },
        {
            BuddyTipId.UNLOCK_CITY_SAOPAULO,
            new BuddyTip
            {
                id = BuddyTipId.UNLOCK_CITY_SAOPAULO,
                messageKey = "BUDDYTIP_UNLOCK_CITY_SAOPAULO",
                showCountMax = 1
            }
        },
        {
            BuddyTipId.UNLOCK_CITY_LONDON,
            new BuddyTip
            {
                id = BuddyTipId.UNLOCK_CITY_LONDON,
                messageKey = "BUDDYTIP_UNLOCK_CITY_LONDON",
                showCountMax = 1
            }
        },
        {
            BuddyTipId.UNLOCK_CITY_MONACO,
            new BuddyTip
            {
                id = BuddyTipId.UNLOCK_CITY_MONACO,
                messageKey = "BUDDYTIP_UNLOCK_CITY_MONACO",
                showCountMax = 1
            }
        },
        {
            BuddyTipId.UNLOCK_CITY_MACAU,
            new BuddyTip
            {
                id = BuddyTipId.UNLOCK_CITY_MACAU,
                messageKey = "BUDDYTIP_UNLOCK_CITY_MACAU",
                showCountMax = 1
            }
        },
        {
            BuddyTipId.UNLOCK_CITY_PERTH,
            new BuddyTip
            {
                id = BuddyTipId.UNLOCK_CITY_PERTH,
                messageKey = "BUDDYTIP_UNLOCK_CITY_PERTH",
                showCountMax = 1
            }
        },
        {
            BuddyTipId.UNLOCK_CITY_SYDNEY,
            new BuddyTip
            {
                id = BuddyTipId.UNLOCK_CITY_SYDNEY,
                messageKey = "BUDDYTIP_UNLOCK_CITY_SYDNEY",
                showCountMax = 1
            }
        },
        {
            BuddyTipId.UNLOCK_CITY_LOSANGELES,
            new BuddyTip
            {
                id = BuddyTipId.UNLOCK_CITY_LOSANGELES,
                messageKey = "BUDDYTIP_UNLOCK_CITY_LOSANGELES",
                showCountMax = 1
            }
        },
        {
            BuddyTipId.UNLOCK_CITY_LASVEGAS,
            new BuddyTip
            {
                id = BuddyTipId.UNLOCK_CITY_LASVEGAS,
                messageKey = "BUDDYTIP_UNLOCK_CITY_LASVEGAS",
                showCountMax = 1
            }
        }
    };

    /// <summary>
    /// Read only when no "buddyTips" save exists: each id here is then looked up as its own save
    /// key. Ids with no entry in _tips, such as the two CLICKED_SPOT ones, are skipped on load.
    /// </summary>
    private List<BuddyTip> _buddyTips = new List<BuddyTip>
    {
        new BuddyTip
        {
            id = BuddyTipId.LOST_FIRST_MATCH,
            showCountMax = 1,
        },
        new BuddyTip
        {
            id = BuddyTipId.NOT_ENOUGH_REPUTATION,
            showCountMax = 1,
            messageAction = "statusSymbolMenu"
        },
        new BuddyTip
        {
            id = BuddyTipId.CAN_AFFORD_MULTIPLE_STATUS_SYMBOLS,
            showCountMax = 1,
            messageAction = "statusSymbolMenu"
        },
        new BuddyTip
        {
            id = BuddyTipId.CLICKED_SPOT_REQUIRES_TICKET,
            showCountMax = 1,
            messageAction = "notoriousMenu"
        },
        new BuddyTip
        {
            id = BuddyTipId.CLICKED_SPOT_HAS_REPUTATIONLOCK,
            showCountMax = 1,
            messageAction = "statusSymbolMenu"
        },
        new BuddyTip
        {
            id = BuddyTipId.REPLAY_BRONZE_AND_SILVER,
            showCountMax = 1
        }
    };

    /// <summary>
    /// Must run before any event can reach ShowTip, since SaveTips writes into the _saveData that
    /// LoadTips assigns.
    /// </summary>
    public void Init()
    {
        MatchManager.OnMatchPlayed += OnMatchPlayed;
        GameEvents.OnTournamentStart += OnTournamentStart;
        MapEvents.OnIntroCompleted += OnIntroCompleted;
        StatusSymbolManager.OnCategoryCompleted += OnCategoryCompleted;
        MapEvents.OnCometReachedTarget += OnCometReachedTarget;
        BaseMenu.OnMenuOpened += OnMenuOpened;

        InputManager.OnKeyDownInput += OnInput;

        LoadTips();
    }

    /// <summary>
    /// Removes the same seven handlers Init added, so the static events hold no reference to a
    /// destroyed manager.
    /// </summary>
    public override void OnDestroy()
    {
        MatchManager.OnMatchPlayed -= OnMatchPlayed;
        GameEvents.OnTournamentStart -= OnTournamentStart;
        MapEvents.OnIntroCompleted -= OnIntroCompleted;
        StatusSymbolManager.OnCategoryCompleted -= OnCategoryCompleted;
        MapEvents.OnCometReachedTarget -= OnCometReachedTarget;
        BaseMenu.OnMenuOpened -= OnMenuOpened;

        InputManager.OnKeyDownInput -= OnInput;
    }

    /// <summary>
    /// Reloads state from storage; tips that are absent from the save keep their current in-memory
    /// counts.
    /// </summary>
    public void Reset()
    {
        LoadTips();
    }

    void Start()
    {
        buddy.notoriousListPosition = -1;
    }

    void OnInput(KeyCode key)
    {
        // Pressing X reopens the gate, resets the Las Vegas tip's count, reactivates it and shows
        // it on the LASVEGAS spot, bypassing the comet conditions.
        if (key == KeyCode.X)
        {
            _tipAlreadyShown = false;
            Spot l = WorldManager.Instance.GetSpot("LASVEGAS");
            _tips[BuddyTipId.UNLOCK_CITY_LASVEGAS].showCount = 0;
            _tips[BuddyTipId.UNLOCK_CITY_LASVEGAS].active = true;
            ShowTip(BuddyTipId.UNLOCK_CITY_LASVEGAS, l);
        }
    }

    private void OnTournamentStart(MatchInfo obj)
    {
        // A tournament start reopens the gate so the next match result can show one tip.
        _tipAlreadyShown = false;
    }

    private void OnIntroCompleted()
    {
        StartCoroutine(Intro());
    }

    IEnumerator Intro()
    {
        // The intro tip appears half a second after the intro event rather than in the same frame.
        yield return new WaitForSeconds(0.5f);

        ShowTip(BuddyTipId.INTRO);
    }

    private void OnMatchPlayed(object sender, MatchResultEventArgs e)
    {
        // Events without a match result show no tip and leave the loss tracking untouched.
        if (e.matchResult == null)
        {
            return;
        }

        StartCoroutine(CheckShowingTip(e.matchResult));
    }

    private void OnCometReachedTarget(Comet comet, Spot spot)
    {
        // City unlock tips are skipped while cluster 1 or no cluster is active.
        if (WorldManager.Instance.GetActiveCluster() == ClusterID.CLUSTER1 || WorldManager.Instance.GetActiveCluster() == ClusterID.NONE)
        {
            return;
        }

        // They are also skipped when the last played match was at a notorious spot.
        if (WorldManager.Instance.IsSpotIdNotorious(GameManager.Instance.LastPlayedMatch))
        {
            return;
        }

        // Only a comet reaching a spot that is still locked announces the city.
        if (spot.state != SpotState.Locked)
        {
            return;
        }

        // Each case checks active before calling ShowTip because ShowTip closes the one-tip gate
        // even for an inactive tip; without this check an already used city tip would block every
        // later tip until the next tournament start.
        switch (spot.spotId)
        {
            case "RIODEJANEIRO":
                if (!_tips[BuddyTipId.UNLOCK_CITY_RIODEJANEIRO].active) break;
                ShowTip(BuddyTipId.UNLOCK_CITY_RIODEJANEIRO, spot);
                break;

            case "SAOPAULO":
                if (!_tips[BuddyTipId.UNLOCK_CITY_SAOPAULO].active) break;
                ShowTip(BuddyTipId.UNLOCK_CITY_SAOPAULO, spot);
                break;

            case "LONDON":
                if (!_tips[BuddyTipId.UNLOCK_CITY_LONDON].active) break;
                ShowTip(BuddyTipId.UNLOCK_CITY_LONDON, spot);
                break;

            case "MONACO":
                if (!_tips[BuddyTipId.UNLOCK_CITY_MONACO].active) break;
                ShowTip(BuddyTipId.UNLOCK_CITY_MONACO, spot);
                break;

            case "MACAU":
                if (!_tips[BuddyTipId.UNLOCK_CITY_MACAU].active) break;
                ShowTip(BuddyTipId.UNLOCK_CITY_MACAU, spot);
                break;

            case "PERTH":
                if (!_tips[BuddyTipId.UNLOCK_CITY_PERTH].active) break;
                ShowTip(BuddyTipId.UNLOCK_CITY_PERTH, spot);
                break;

            case "SYDNEY":
                if (!_tips[BuddyTipId.UNLOCK_CITY_SYDNEY].active) break;
                ShowTip(BuddyTipId.UNLOCK_CITY_SYDNEY, spot);
                break;

            case "LOSANGELES":
                if (!_tips[BuddyTipId.UNLOCK_CITY_LOSANGELES].active) break;
                ShowTip(BuddyTipId.UNLOCK_CITY_LOSANGELES, spot);
                break;

            case "LASVEGAS":
                if (!_tips[BuddyTipId.UNLOCK_CITY_LASVEGAS].active) break;
                ShowTip(BuddyTipId.UNLOCK_CITY_LASVEGAS, spot);
                break;
        }
    }

    private void OnCategoryCompleted(StatusSymbolCategory category)
    {
        // Same early active check as the city tips, so a used tip does not close the gate.
        if (!_tips[BuddyTipId.BOUGHT_STATUSSYMBOLS].active)
        {
            return;
        }

        // Like the city tips, this tip is not shown in cluster 1 or when no cluster is active.
        if (WorldManager.Instance.GetActiveCluster() != ClusterID.CLUSTER1 && WorldManager.Instance.GetActiveCluster() != ClusterID.NONE)
        {
            ShowTip(BuddyTipId.BOUGHT_STATUSSYMBOLS);
        }
    }

    /// <summary>
    /// Returns the _tips entry for id, or null when the table has no entry for it; an empty table
    /// gives null because the loop never runs.
    /// </summary>
    BuddyTip GetTip(BuddyTipId id)
    {
        for (int i = 0; i < _tips.Count; i++)
        {
            if (_tips.ContainsKey(id))
            {
                return _tips[id];
            }
        }

        return null;
    }

    /// <summary>
    /// Rebuilds the saved list from every _tips value and writes it, together with _saveData's loss
    /// tracking, as one JSON string under "buddyTips".
    /// </summary>
    void SaveTips()
    {
        _saveData.tips = new List<BuddyTip>();

        foreach (var tip in _tips)
        {
            _saveData.tips.Add(tip.Value);
        }

        string data = JsonUtility.ToJson(_saveData);
        SaveAndLoadProxy.Instance.Save("buddyTips", data);
    }

    void LoadTips()
    {
        string json = SaveAndLoadProxy.Instance.Load("buddyTips");

        // A non-empty save is merged onto the defaults: saved entries whose id is in _tips
        // overwrite showCount, active and shownInMenu, and ids not in _tips are ignored.
        if (!string.IsNullOrEmpty(json))
        {
            _saveData = JsonUtility.FromJson<BuddyTipSave>(json);

            for (int i = 0; i < _saveData.tips.Count; i++)
            {
                BuddyTip tip = _saveData.tips[i];

                if (_tips.ContainsKey(tip.id))
                {
                    _tips[tip.id].showCount = tip.showCount;
                    _tips[tip.id].active = tip.active;
                    _tips[tip.id].shownInMenu = tip.shownInMenu;
                }
            }
        }
        else
        {
            // Without a combined save, fresh save data is created and per-tip keys named after
            // each _buddyTips id are read instead; only showCount and active are copied from
            // those.
            _saveData = new BuddyTipSave();

            for (int i = 0; i < _buddyTips.Count; i++)
            {
                BuddyTip check = _buddyTips[i];

                if (SaveAndLoadProxy.Instance.HasKey(check.id.ToString()))
                {
                    var obj = SaveAndLoadProxy.Instance.Load(check.id.ToString());
                    var loadedBuddyTip = JsonUtility.FromJson<BuddyTip>(obj);

                    if (_tips.ContainsKey(check.id))
                    {
                        _tips[check.id].showCount = loadedBuddyTip.showCount;
                        _tips[check.id].active = loadedBuddyTip.active;
                    }
                }
            }

            // Writing the combined save here means that later loads take the first branch.
            SaveTips();
        }
    }

    /// <summary>
    /// Decides which tip a finished match triggers. Tips are tried in a fixed order and the first
    /// one shown ends the coroutine: for a won match replay, then level, then tournament wins; for
    /// a lost match the loss streak; after either outcome, the affordable status symbols tip.
    /// </summary>
    IEnumerator CheckShowingTip(MatchResult matchResult)
    {
        // This snippet is for tutorial match, which has no spot, so this would either break it.
        if (string.IsNullOrEmpty(matchResult.spotId))
        {
            yield break;
        }

        // Waits 0.4 seconds after the match result before checking anything.
        yield return new WaitForSeconds(0.4f);

        if (matchResult.spotId.Contains("DAILYCHALLENGE"))
        {
            yield break;
        }

        Spot spot = WorldManager.Instance.GetSpot(matchResult.spotId);

        // Matches at notorious, daily challenge and main spots never lead to a tip here.
        if (
            (spot != null && (
            spot.spotType == SpotType.NotoriousSpot ||
            spot.spotType == SpotType.DailyChallengeSpot)) ||
            spot.spotType == SpotType.MainSpot
        )
        {
            yield break;
        }

        bool spotWon = CheckMatchWon(spot, matchResult.placeNumber);

        if (spotWon)
        {
            // Replay tip: the match was won but not in first place, after more than four matches
            // played. For example, second place on a Normal spot in the fifth match. The spot is
            // passed so the replay button can reopen it.
            if (_tips[BuddyTipId.REPLAY_BRONZE_AND_SILVER].active &&
                matchResult.placeNumber != 1 &&
                Statistics.Instance.data.totalMatchesPlayed > 4)
            {
                ShowTip(BuddyTipId.REPLAY_BRONZE_AND_SILVER, spot);
                yield break;
            }

            // The value comes from CheckEnoughLevel, which compares user level, not reputation.
            bool enoughReputation = CheckEnoughLevel();

            if (!enoughReputation &&
                Statistics.Instance.data.totalMatchesPlayed > 5)
            {
                // A cluster 1 spot gets the first level tip; once that tip is used, cluster 1 and
                // every other cluster except NONE get the second.
                if (_tips[BuddyTipId.NOT_ENOUGH_REPUTATION].active &&
                spot.clusterId == ClusterID.CLUSTER1)
                {
                    ShowTip(BuddyTipId.NOT_ENOUGH_REPUTATION);
                    yield break;
                }

                if (_tips[BuddyTipId.NOT_ENOUGH_REPUTATION_2].active &&
                    spot.clusterId != ClusterID.NONE)
                {
                    ShowTip(BuddyTipId.NOT_ENOUGH_REPUTATION_2);
                    yield break;
                }
            }

            // Tournament win tips need a spot outside cluster 1 and NONE, at least 10% progress in
            // its cluster, and a total win count divisible by 6, such as 6, 12 or 18.
            if (spot.clusterId != ClusterID.CLUSTER1 &&
                spot.clusterId != ClusterID.NONE &&
                WorldManager.Instance.GetClusterProgress(spot.clusterId) >= 0.1f &&
                Statistics.Instance.data.totalMatchesWon % 6 == 0)
            {
                // Picks the first of the three tournament win tips that is still active; if all
                // three are used, no tip is shown.
                var tipId = BuddyTipId.WON_TOURNAMENT_1;
                if (!_tips[tipId].active) tipId = BuddyTipId.WON_TOURNAMENT_2;
                if (!_tips[tipId].active) tipId = BuddyTipId.WON_TOURNAMENT_3;

                if (_tips[tipId].active)
                {
                    ShowTip(tipId);
                    yield break;
                }
            }

            // Reset spot id and amount losts, spot was won
            _saveData.latestLostMatchId = "";
            // Reached only when no win tip was shown. The cleared values are written at the next
            // SaveTips.
            _saveData.latestLostMatchAmount = 0;
        }
        else if (_tips[BuddyTipId.LOST_TOURNAMENT].active && matchResult.placeNumber != -1)
        {
            // User lost and the same spot is lost multiple times
            if (matchResult.spotId == _saveData.latestLostMatchId)
            {
                // Consecutive losses at one spot: the first loss sets the count to 1 and the
                // second to 2. The third reaches 3, shows the tip and clears the streak.
                _saveData.latestLostMatchAmount++;

                if (_saveData.latestLostMatchAmount >= 3)
                {
                    ShowTip(BuddyTipId.LOST_TOURNAMENT);
                    _saveData.latestLostMatchId = "";
                    _saveData.latestLostMatchAmount = 0;
                    yield break;
                }
            }
            else
            {
                // A loss at a different spot restarts the streak at 1. Once the loss tip is used,
                // losses are no longer counted, and results with place -1 are never counted.
                _saveData.latestLostMatchId = matchResult.spotId;
                _saveData.latestLostMatchAmount = 1;
            }
        }

        // Reached after a win or a loss that showed no earlier tip. Needs more than five total
        // wins and at least four affordable status symbols.
        if (_tips[BuddyTipId.CAN_AFFORD_MULTIPLE_STATUS_SYMBOLS].active &&
            Statistics.Instance.data.totalMatchesWon > 5 &&
            CanBuyStatusSymbols())
        {
            ShowTip(BuddyTipId.CAN_AFFORD_MULTIPLE_STATUS_SYMBOLS);
            yield break;
        }
    }

    /// <summary>
    /// Sets the gate before checking active, so a call with an inactive tip still blocks later tips
    /// until the gate is cleared.
    /// </summary>
    void ShowTip(BuddyTipId id, Spot spot = null)
    {
        if (_tipAlreadyShown)
        {
            return;
        }

        _tipAlreadyShown = true;
        BuddyTip tip = GetTip(id);

        if (!tip.active)
        {
            return;
        }

        tip.showCount++;

        // With showCountMax 1, the first showing raises showCount to 1 and deactivates the tip.
        if (tip.showCount >= tip.showCountMax)
        {
            tip.active = false;
        }

        // Saved before the message is built, so the used state is stored as soon as the tip is
        // counted.
        SaveTips();

        System.Action buttonNegativeAction = null;
        System.Action buttonPositiveAction = null;
        string actionNegativeText = "";
        string actionPositiveText = "";
        string actionNegativeSpotId = "";

        // Chooses button texts and callbacks for each tip. Empty texts and null actions are passed
        // on unchanged.
        switch (id)
        {
            case BuddyTipId.CAN_AFFORD_MULTIPLE_STATUS_SYMBOLS:
                buttonNegativeAction = Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage];
                buttonPositiveAction = Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenStatusSymbolMenu];
                actionNegativeText = "NO_THANKS";
                actionPositiveText = "GET_REPUTATION";
                break;

            case BuddyTipId.REPLAY_BRONZE_AND_SILVER:
                buttonNegativeAction = Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage];
                // Captures the spot that CheckShowingTip passed in, so this callback needs that
                // spot when the button is clicked.
                buttonPositiveAction = delegate ()
                {
                    spot.ClickedSpot();
                    MenuManager.Instance.Hide("PersonalMessageMenu");
                };
                actionNegativeText = "OK";
                actionPositiveText = "REPLAY";
                break;

            case BuddyTipId.INTRO:
                buttonPositiveAction = delegate ()
                {
                    // The intro's play button opens the MIAMI spot directly.
                    WorldManager.Instance.GetSpot("MIAMI").ClickedSpot();
                    MenuManager.Instance.Hide("PersonalMessageMenu");
                };
                actionPositiveText = "PLAY";
                break;

            case BuddyTipId.WON_TOURNAMENT_1:
            case BuddyTipId.WON_TOURNAMENT_2:
            case BuddyTipId.WON_TOURNAMENT_3:
                buttonPositiveAction = Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage];
                actionPositiveText = "THANKS";
                break;

            case BuddyTipId.UNLOCK_CITY_RIODEJANEIRO:
            case BuddyTipId.UNLOCK_CITY_SAOPAULO:
            case BuddyTipId.UNLOCK_CITY_LONDON:
            case BuddyTipId.UNLOCK_CITY_MONACO:
            case BuddyTipId.UNLOCK_CITY_MACAU:
            case BuddyTipId.UNLOCK_CITY_PERTH:
            case BuddyTipId.UNLOCK_CITY_SYDNEY:
            case BuddyTipId.UNLOCK_CITY_LOSANGELES:
            case BuddyTipId.UNLOCK_CITY_LASVEGAS:

                // City tips read spot immediately, so callers must pass the spot the comet
                // reached.
                actionNegativeSpotId = spot.spotId;
                buttonPositiveAction = Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage];
                actionPositiveText = "OK";
                break;
            case BuddyTipId.BOUGHT_STATUSSYMBOLS:
            case BuddyTipId.LOST_TOURNAMENT:
                buttonPositiveAction = Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage];
                actionPositiveText = "OK";
                break;
            case BuddyTipId.NOT_ENOUGH_REPUTATION:
            case BuddyTipId.NOT_ENOUGH_REPUTATION_2:
                buttonNegativeAction = Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage];
                actionNegativeText = "REPLAY";
                actionPositiveText = "GET_REPUTATION";
                break;
            // LOST_FIRST_MATCH and any other unlisted id get a message with no button texts or
            // actions.
            case BuddyTipId.LOST_FIRST_MATCH:
            default:
                break;
        }

        // Arguments are positional; actionNegativeSpotId is non-empty only for city unlock tips.
        PersonalMessageParams messageParams = new PersonalMessageParams(
            PersonalMessageType.Buddy,
            tip.messageKey,
            null,
            actionPositiveText,
            buttonPositiveAction,
            actionNegativeText,
            buttonNegativeAction,
            actionNegativeSpotId,
            null,
            null
        );

        // The message is queued on the PersonalMessageManager rather than shown here.
        Singleton<PersonalMessageManager>.Instance.EnqueueMessage(messageParams);
    }

    /// <summary>
    /// A Normal spot counts as won at places 1 to 3 and any other spot type only at place 1; place
    /// -1 is never a win. For example, place 3 wins on a Normal spot but not on other types.
    /// </summary>
    bool CheckMatchWon(Spot spot, int placeNumber)
    {
        if (placeNumber == -1)
        {
            return false;
        }

        if (spot.spotType == SpotType.Normal)
        {
            return placeNumber <= 3;
        }
        else
        {
            return placeNumber <= 1;
        }
    }

    bool CheckEnoughReputation()
    {
        List<Spot> spots = WorldManager.Instance.GetAllSpotsWithState(SpotState.Unlocked);

        for (int i = 0; i < spots.Count; i++)
        {
            if (spots[i].matchInfo.reputationLock > PlayerManager.Instance.UserReputation)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns false as soon as one unlocked spot needs a higher user level than the player has;
    /// with no unlocked spots it returns true.
    /// </summary>
    bool CheckEnoughLevel()
    {
        List<Spot> spots = WorldManager.Instance.GetAllSpotsWithState(SpotState.Unlocked);

        for (int i = 0; i < spots.Count; i++)
        {
            if (spots[i].matchInfo.userLevelLock > LevelManager.Instance.GetUserLevel())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Walks categories and items in list order and spends a running chip budget on each unowned
    /// item it can afford, returning true once four are counted. Example: 1000 chips and prices
    /// 300, 500, 200, 100 take 300, 500 and 200, which leaves 0, so the 100 item is skipped and the
    /// count stays 3.
    /// </summary>
    bool CanBuyStatusSymbols()
    {
        List<StatusSymbolCategory> categories = StatusSymbolManager.Instance.CategoryList;
        int symbolsAffordCount = 0;

        long userChips = PlayerManager.Instance.UserChips;

        for (int i = 0; i < categories.Count; i++)
        {
            List<StatusSymbolInfo> items = categories[i].items;

            for (int j = 0; j < items.Count; j++)
            {
                if (items[j].state != StatusSymbolState.OWNED && items[j].chips <= userChips)
                {
                    symbolsAffordCount++;
                    userChips -= items[j].chips;
                }

                // The check runs after every item, so the walk stops at the fourth affordable
                // item.
                if (symbolsAffordCount >= 4)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Opening the buddy messages menu marks every tip that reached its limit as seen there, then
    /// saves.
    /// </summary>
    void OnMenuOpened(string id)
    {
        if (id != "BuddyMessagesMenu")
        {
            return;
        }

        // set tips as shown in the menu
        foreach (var tip in _tips)
        {
            if (tip.Value.showCount >= tip.Value.showCountMax)
            {
                tip.Value.shownInMenu = true;
            }
        }

        SaveTips();
    }

    /// <summary>
    /// Lists the tips that reached their show limit, leaving out the city unlock tips.
    /// </summary>
    public List<BuddyTip> GetShownTips()
    {
        var tips = new List<BuddyTip>();

        foreach (var tip in _tips)
        {
            var tipModel = tip.Value;

            if (!IsUnlockMessage(tipModel.id) && tipModel.showCount >= tipModel.showCountMax)
            {
                tips.Add(tipModel);
            }
        }

        return tips;
    }

    /// <summary>
    /// True only for the nine city unlock ids.
    /// </summary>
    private bool IsUnlockMessage(BuddyTipId id)
    {
        switch (id)
        {
            case BuddyTipId.UNLOCK_CITY_RIODEJANEIRO:
            case BuddyTipId.UNLOCK_CITY_SAOPAULO:
            case BuddyTipId.UNLOCK_CITY_LONDON:
            case BuddyTipId.UNLOCK_CITY_MONACO:
            case BuddyTipId.UNLOCK_CITY_MACAU:
            case BuddyTipId.UNLOCK_CITY_PERTH:
            case BuddyTipId.UNLOCK_CITY_SYDNEY:
            case BuddyTipId.UNLOCK_CITY_LOSANGELES:
            case BuddyTipId.UNLOCK_CITY_LASVEGAS:
                return true;
        }

        return false;
    }
}
