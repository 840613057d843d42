/*
 * Turns game events into progress for the single active objective. The constructor takes
 * ObjectivesManager and subscribes to poker, map, scene and save events. Each handler checks
 * through TryToGetObjectiveInProgress that an objective is IN_PROGRESS and that its type matches
 * the event. It then raises OnUpdateProgress with an increment, or OnResetProgress for a broken
 * streak. Two flags carry state between events: _saveDataExists is set between OnSaveDataFound and
 * the next ContinueEvent, and _finishedMatchWithoutTrophy is set at tournament end and used up on
 * the next scene load.
 */
using System;
using UnityEngine.SceneManagement;

public class ObjectiveProgressChecker
{
    /// <summary>
    /// Raised with the amount to add: 1 for each qualifying event, or the chip prize for WIN_CHIPS.
    /// </summary>
    public Action<int> OnUpdateProgress;
    /// <summary>
    /// Raised only for the two in-a-row trophy objectives, after a tournament ended without a
    /// trophy.
    /// </summary>
    public Action OnResetProgress;

    private ObjectivesManager _objectivesManager;
    /// <summary>
    /// Scratch slot written by every TryToGetObjectiveInProgress call and read right after it. It
    /// holds only the result of the latest check and is null when no objective is in progress.
    /// </summary>
    private ObjectiveData _objectiveInProgress;

    /// <summary>
    /// While set, all-in, bust, on-fire and big-stack events give no credit. Hand won or defeated,
    /// status symbol and trophy events ignore this flag.
    /// </summary>
    private bool _saveDataExists;
    private bool _finishedMatchWithoutTrophy;

    public ObjectiveProgressChecker()
    {
        _objectivesManager = Singleton<ObjectivesManager>.Instance;

        // Subscribes at construction to static events, so every live instance raises progress for
        // the same event.
        HandleListeners(true);
    }

    /// <summary>
    /// Keep the add and remove branches in step: a handler missing from the remove branch stays
    /// attached to the static events.
    /// </summary>
    private void HandleListeners(bool add)
    {
        if (add)
        {
            GameEvents.OnSaveDataFound += OnSaveDataFound;
            PokerEventHandler.ContinueEvent += ContinueEvent;
            MapEvents.OnClickedTrophy += OnClickedTrophy;
            GameEvents.OnUserAllin += OnUserAllin;
            GameEvents.OnUserBustedPlayer += OnUserBustedPlayer;
            GameEvents.OnStatusSymbolBought += OnStatusSymbolBought;
            GameEvents.OnUserHandWon += OnUserHandWon;
            GameEvents.OnTournamentFinished += OnTournamentFinished;
            SceneManager.sceneLoaded += OnSceneLoaded;
            GameEvents.OnPlayerIsBigStackBully += OnPlayerIsBigStackBully;
            GameEvents.OnPlayerIsOnFire += OnPlayerIsOnFire;
            GameEvents.OnUserHandDefeated += OnUserHandDefeated;
        }
        else
        {
            GameEvents.OnSaveDataFound -= OnSaveDataFound;
            PokerEventHandler.ContinueEvent -= ContinueEvent;
            MapEvents.OnClickedTrophy -= OnClickedTrophy;
            GameEvents.OnUserAllin -= OnUserAllin;
            GameEvents.OnUserBustedPlayer -= OnUserBustedPlayer;
            GameEvents.OnStatusSymbolBought -= OnStatusSymbolBought;
            GameEvents.OnUserHandWon -= OnUserHandWon;
            GameEvents.OnTournamentFinished -= OnTournamentFinished;
            SceneManager.sceneLoaded -= OnSceneLoaded;
            GameEvents.OnPlayerIsBigStackBully -= OnPlayerIsBigStackBully;
            GameEvents.OnPlayerIsOnFire -= OnPlayerIsOnFire;
            GameEvents.OnUserHandDefeated -= OnUserHandDefeated;
        }
    }

    private void OnUserHandDefeated(HandValue handValue)
    {
        // Daily challenge spots never count toward hand objectives.
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
        {
            return;
        }

        // Only these three hand values map to defeat objectives; any other value gives no credit.
        switch (handValue)
        {
            case HandValue.THREE_OF_KIND:
                CheckHandDefeatedObjective(ObjectiveType.DEFEAT_THREE_OF_KIND);
                break;
            case HandValue.FLUSH:
                CheckHandDefeatedObjective(ObjectiveType.DEFEAT_FLUSH);
                break;
            case HandValue.STRAIGHT:
                CheckHandDefeatedObjective(ObjectiveType.DEFEAT_STRAIGHT);
                break;
            default:
                break;
        }
    }

    private void CheckHandDefeatedObjective(ObjectiveType objectiveType)
    {
        if (TryToGetObjectiveInProgress(out _objectiveInProgress) == false)
        {
            return;
        }

        // Credits only when the event's objective type is the active one; other types are ignored.
        if (_objectiveInProgress.objectiveType == objectiveType)
        {
            OnUpdateProgress?.Invoke(1);
        }
    }

    private void OnSaveDataFound()
    {
        _saveDataExists = true;
    }

    private void ContinueEvent()
    {
        _saveDataExists = false;
    }

    private void OnPlayerIsOnFire()
    {
        // No credit on daily challenge spots, or while save data has been found and no continue
        // has followed.
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot || _saveDataExists)
        {
            return;
        }

        if (TryToGetObjectiveInProgress(out _objectiveInProgress) == false)
        {
            return;
        }
        if (_objectiveInProgress.objectiveType != ObjectiveType.POKER_STATE_ONFIRE)
        {
            return;
        }

        OnUpdateProgress?.Invoke(1);
    }

    private void OnPlayerIsBigStackBully()
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot || _saveDataExists)
        {
            return;
        }

        if (TryToGetObjectiveInProgress(out _objectiveInProgress) == false)
        {
            return;
        }
        if (_objectiveInProgress.objectiveType != ObjectiveType.POKER_STATE_BIG_STACK_BULLY)
        {
            return;
        }

        OnUpdateProgress?.Invoke(1);
    }

    private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        // Acts on the first scene load after a tournament ended without a trophy. Example: a
        // tournament ends without a trophy and sets the flag; on the next load a
        // WIN_TROPHIES_IN_ROW objective is reset, other types are left alone, and the flag is
        // cleared either way.
        if (_finishedMatchWithoutTrophy == false)
        {
            return;
        }
        if (TryToGetObjectiveInProgress(out _objectiveInProgress) == false)
        {
            // Clears the flag even when no objective is in progress, so a later objective is not
            // reset for this match.
            _finishedMatchWithoutTrophy = false;
            return;
        }

        switch (_objectiveInProgress.objectiveType)
        {
            case ObjectiveType.WIN_TROPHIES_IN_ROW:
            case ObjectiveType.WIN_GOLDEN_TROPHIES_IN_ROW:
                OnResetProgress?.Invoke();
                break;
            default:
                break;
        }

        _finishedMatchWithoutTrophy = false;
    }

    private void OnTournamentFinished(MatchInfo matchInfo, int seed, int placement)
    {
        Spot spot = Singleton<MatchManager>.Instance.CurrentSpot;

        // Set first and cleared only for a won match that beats the stored finishing position.
        // Example: stored 3 and placement 1 clears it; placement 3 again leaves it set. A stored
        // position of 0 clears it for any winning placement.
        _finishedMatchWithoutTrophy = true;
        if (Singleton<MatchManager>.Instance.CheckMatchWon(spot, placement))
        {
            if (placement < spot.data.finishedAtPosition || spot.data.finishedAtPosition == 0)
            {
                _finishedMatchWithoutTrophy = false;
            }
        }
    }

    private void OnUserHandWon(HandValue handValue)
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
        {
            return;
        }

        // Five hand values map to hand objectives; any other value is ignored.
        switch (handValue)
        {
            case HandValue.THREE_OF_KIND:
                CheckHandWonObjecive(ObjectiveType.HAND_THREE_OF_KIND);
                break;
            case HandValue.FOUR_OF_A_KIND:
                CheckHandWonObjecive(ObjectiveType.HAND_FOUR_OF_A_KIND);
                break;
            case HandValue.FULL_HOUSE:
                CheckHandWonObjecive(ObjectiveType.HAND_FULL_HOUSE);
                break;
            case HandValue.FLUSH:
                CheckHandWonObjecive(ObjectiveType.HAND_FLUSH);
                break;
            case HandValue.STRAIGHT:
                CheckHandWonObjecive(ObjectiveType.HAND_STRAIGHT);
                break;
            default:
                break;
        }
    }

    private void CheckHandWonObjecive(ObjectiveType objectiveType)
    {
        if (TryToGetObjectiveInProgress(out _objectiveInProgress) == false)
        {
            return;
        }

        if (_objectiveInProgress.objectiveType == objectiveType)
        {
            OnUpdateProgress?.Invoke(1);
        }
    }

    /// <summary>
    /// Counts every purchase, whatever the symbol, with no daily challenge or save data check.
    /// </summary>
    private void OnStatusSymbolBought(StatusSymbolInfo statusSymbolInfo)
    {
        if (TryToGetObjectiveInProgress(out _objectiveInProgress) == false)
        {
            return;
        }

        if (_objectiveInProgress.objectiveType == ObjectiveType.BUY_STATUS_SYMBOL)
        {
            OnUpdateProgress?.Invoke(1);
        }
    }

    private void OnUserBustedPlayer()
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot || _saveDataExists)
        {
            return;
        }

        if (TryToGetObjectiveInProgress(out _objectiveInProgress) == false)
        {
            return;
        }
        if (_objectiveInProgress.objectiveType != ObjectiveType.POKERACTION_BUST)
        {
            return;
        }

        OnUpdateProgress?.Invoke(1);
    }

    private void OnUserAllin()
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot || _saveDataExists)
        {
            return;
        }

        if (TryToGetObjectiveInProgress(out _objectiveInProgress) == false)
        {
            return;
        }
        if (_objectiveInProgress.objectiveType != ObjectiveType.POKERACTION_ALLIN)
        {
            return;
        }

        OnUpdateProgress?.Invoke(1);
    }

    /// <summary>
    /// Progress is credited when the trophy is clicked, not when the tournament ends. WIN_CHIPS is
    /// credited with the prize for the spot's recorded finishing position. Notorious spots advance
    /// only DEFEAT_WORLDTOP_PLAYERS. All other spots advance trophy and streak objectives.
    /// </summary>
    private void OnClickedTrophy(Spot spot)
    {
        // WIN_CHIPS is checked whatever the spot type, so a notorious spot can credit chips as
        // well. The prize is looked up for the spot's stored finishing position and narrowed to
        // int for the event.
        if (TryToGetObjectiveInProgress(out _objectiveInProgress) == true)
        {
            switch (_objectiveInProgress.objectiveType)
            {
                case ObjectiveType.WIN_CHIPS:
                    if (OnUpdateProgress != null)
                    {
                        long chipsWon = Singleton<MatchManager>.Instance.GetChipsPrize(spot, spot.data.finishedAtPosition);
                        OnUpdateProgress((int)chipsWon);
                    }
                    break;
            }
        }

        // A second lookup picks the trophy objectives. A WIN_CHIPS objective matches no case here,
        // so it is not credited twice.
        if (spot.spotType == SpotType.NotoriousSpot)
        {
            if (TryToGetObjectiveInProgress(out _objectiveInProgress) == true)
            {
                switch (_objectiveInProgress.objectiveType)
                {
                    case ObjectiveType.DEFEAT_WORLDTOP_PLAYERS:
                        if (OnUpdateProgress != null)
                        {
                            OnUpdateProgress(1);
                        }
                        break;
                }
            }
        }
        else
        {
            if (TryToGetObjectiveInProgress(out _objectiveInProgress) == true)
            {
                switch (_objectiveInProgress.objectiveType)
                {
                    // Plain trophies count at any finishing position.
                    case ObjectiveType.WIN_TROPHIES:
                        if (OnUpdateProgress != null)
                        {
                            OnUpdateProgress(1);
                        }
                        break;
                    case ObjectiveType.WIN_GOLDEN_TROPHIES:
                    case ObjectiveType.WIN_TROPHIES_IN_ROW:
                    case ObjectiveType.WIN_GOLDEN_TROPHIES_IN_ROW:
                        // Only a first-place finish advances golden trophies and a trophy streak.
                        if (spot.data.finishedAtPosition == 1)
                        {
                            if (OnUpdateProgress != null)
                            {
                                OnUpdateProgress(1);
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Only the IN_PROGRESS state yields an objective. Any other state gives false and null, and
    /// every caller returns before reading the result.
    /// </summary>
    private bool TryToGetObjectiveInProgress(out ObjectiveData objectiveInProgress)
    {
        if (_objectivesManager.GetObjectivesState() == ObjectivesManagerState.IN_PROGRESS)
        {
            objectiveInProgress = _objectivesManager.GetActiveObjective();
            return true;
        }

        objectiveInProgress = null;
        return false;
    }

    private void Update()
    {
    }

    private void OnDisable()
    {
        // Detaches every handler that the constructor's HandleListeners(true) call attached.
        HandleListeners(false);
    }
}
