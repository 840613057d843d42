/*
 * Runs the life of a single poker match: it checks the buy-in, loads the Poker scene, hands the
 * spot (and any saved game state) to MatchStartHandler, and when the game ends records the
 * placement, updates persisted counters and raises win or loss events. Mid-game state is written
 * as JSON whenever SaveGameEvent fires, and restored in Init when the app starts outside the Poker
 * scene. While a save is held, buy-in checks pass and StartTournament resumes the saved spot and
 * match instead of the one it is given. Init subscribes the event handlers and OnDestroy removes
 * them, so Init must run before any of this reacts to game events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

    public class MatchManager : Singleton<MatchManager>, ITournamentManager
    {
        /// <summary>
        /// Raised each time the world scene loads while a last result is stored, carrying that
        /// stored result.
        /// </summary>
        public static event EventHandler<MatchResultEventArgs> OnMatchPlayed = delegate { };
        /// <summary>
        /// Invoked after a game that counts as a win under CheckMatchWon and was not ended by
        /// leaving the table.
        /// </summary>
        public static Action<MatchInfo> OnMatchWon;

        private MatchStartHandler _matchStartHandler = new MatchStartHandler();
        private MatchEndHandler _matchEndHandler = new MatchEndHandler();

        private MatchInfo _currentMatch;
        private Spot _currentSpot;
        /// <summary>
        /// Non-null means a game is in progress and can be resumed. It is set by SaveMatchData or
        /// LoadMatchData and cleared by DeleteSaveMatchData when a game ends.
        /// </summary>
        private PokerGameSaveData _pokerSave;
        private LastHandResultDataList _lastHandResultData;
        /// <summary>
        /// True only after LoadMatchData found a save. StartMatch clears it, so
        /// StartSavedTournament can resume a loaded save at most once.
        /// </summary>
        private bool _matchLoaded;

        private const string POKER_SAVE_KEY = "PokerGameSaveData";

        /// <summary>
        /// Stored as JSON under "lastMatchInfo"; each get parses the stored text again, so callers
        /// get a new object and changing it does not update storage.
        /// </summary>
        public MatchResult LastResult
        {
            get
            {
                var json = SaveAndLoadProxy.Instance.Load("lastMatchInfo");
                return JsonUtility.FromJson<MatchResult>(json);
            }

            set
            {
                var json = JsonUtility.ToJson(value);
                SaveAndLoadProxy.Instance.Save("lastMatchInfo", json);
            }
        }

        /// <summary>
        /// Percentage splits read through first, second and third by the reward methods below; each
        /// share is applied as value / 100.
        /// </summary>
        private RewardData chipsReward = new RewardData(50, 35, 15);
        private RewardData ticketReward = new RewardData(100, 0, 0);
        private RewardData reputationReward = new RewardData(50, 35, 15);

        public void Init()
        {
            PokerEventHandler.PokerRoomEndGameEvent += OnPokerGameEnded;
            PokerEventHandler.SaveGameEvent += SaveMatchData;
            MapEvents.OnSpotCompleted += OnSpotCompleted;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;

            _currentSpot = new Spot();
            _lastHandResultData = new LastHandResultDataList();

            // When Init runs with the Poker scene already active, a fixed default match and spot
            // are built and started at once, with no world-map selection.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Poker")
            {
                _currentSpot.matchInfo = _currentMatch = new MatchInfo
                {
                    spotId = "ANCHORAGE",
                    pokerType = PokerType.TEXAS_HOLDEM,
                    buyinChips = 1000,
                    buyinTickets = 0,
                    players = 8,
                    tableSize = TableSize.EIGHT,
                    ticketReward = 2,
                    chipsReward = 1000
                };

                _currentSpot.clusterId = ClusterID.CLUSTER1;
                _currentSpot.spotType = SpotType.Normal;
                _currentSpot.spotId = _currentSpot.matchInfo.spotId;
                _currentSpot.data = new SpotData();

                // The check only decides whether LastPlayedMatch is recorded; StartMatch runs even
                // if the buy-in check fails.
                if (CheckAllowedToPlayMatch(_currentSpot))
                {
                    GameManager.Instance.LastPlayedMatch = _currentMatch.spotId;
                }

                StartMatch();
            }
            else
            {
                // Outside the Poker scene, any saved mid-game state is restored so it can be
                // resumed later.
                LoadMatchData();
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            PokerEventHandler.PokerRoomEndGameEvent -= OnPokerGameEnded;
            PokerEventHandler.SaveGameEvent -= SaveMatchData;
            MapEvents.OnSpotCompleted -= OnSpotCompleted;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        /// <summary>
        /// Clearing the stored result stops later world-scene loads from raising OnMatchPlayed
        /// again for a spot that is already finished.
        /// </summary>
        private void OnSpotCompleted(Spot spot)
        {
            SaveAndLoadProxy.Instance.Delete("lastMatchInfo");
            LastResult = null;
        }

        private void OnSceneLoaded(UnityEngine.SceneManagement.Scene args1, UnityEngine.SceneManagement.LoadSceneMode args2)
        {
            // Entering the Poker scene, whether from StartTournament or from any other scene load,
            // starts the current match.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Poker")
            {
                StartMatch();
            }
            else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "WorldSceneNewV3")
            {
                if (LastResult != null)
                {
                   OnMatchPlayed?.Invoke(this, new MatchResultEventArgs(LastResult));
                }

                // _currentSpot must be non-null here; Init creates it, so a scene load before Init
                // would fail at this line.
                if (_currentSpot.spotType == SpotType.DailyChallengeSpot)
                {
                    CameraControl.Instance.RevertToDefault(0f);
                }
            }
        }

        /// <summary>
        /// A fresh match gets an empty hand history; a resumed one passes the saved game data and
        /// memory to the start handler.
        /// </summary>
        private void StartMatch()
        {
            if (_pokerSave == null)
            {
                _lastHandResultData = new LastHandResultDataList();
                _lastHandResultData.cardsOnTable = new List<CardInfo>();
                _matchStartHandler.Execute(CurrentSpot);
            }
            else
            {
                _matchStartHandler.Execute(CurrentSpot, _pokerSave.pokerGameData, _pokerSave.pokerMemory);
            }

            _matchLoaded = false;
        }

        private void OnPokerGameEnded(List<PokerPlayerInfo> players, bool leftTable)
        {
            // The save is deleted before anything else so a finished game can't be resumed and
            // CheckAllowedToPlayMatch charges the buy-in again next time.
            DeleteSaveMatchData();
            _matchEndHandler.Execute(CurrentMatchInfo, players, leftTable);

            PokerPlayerInfo human = players[0];
            // The placement starts at -1 and stays -1 if no player is marked human. If more than
            // one is, the last human's rank wins.
            MatchResult result = new MatchResult(-1);
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].IsHuman)
                {
                    result.spotId = CurrentMatchInfo.spotId;
                    result.placeNumber = players[i].Rank;
                }
            }

            if (leftTable)
            {
                // Leaving the table forces -1, which CheckMatchWon always treats as a loss,
                // whatever rank was recorded.
                result.placeNumber = -1;
            }

            AmountMatchesFinished++;
            GameEvents.TournamentFinished(CurrentMatchInfo, AmountMatchesFinished, result.placeNumber);
            LastResult = result;
            
            // Example: a human ranked 2 wins on a main spot (top three) but loses on a normal
            // spot, which needs 1st.
            if (CheckMatchWon(CurrentSpot,result.placeNumber) && !leftTable)
            {
                // The AmountMatchesCompleted setter also raises TournamentCompleted with the new
                // count.
                AmountMatchesCompleted++;
                OnMatchWon?.Invoke(CurrentMatchInfo);
            }
            else
            {
                GameEvents.TournamentLost(CurrentMatchInfo, result.placeNumber);
            }
        }

        /// <summary>
        /// A placement below 1 (-1 when the player left or no place was found, 0 for a cash game
        /// left before it ended, which gets no rank) is never a win.
        /// Main spots, and spots that qualify in CanCompleteMainSpotWithoutGold, accept the top
        /// three. Every other spot needs 1st place.
        /// </summary>
        public bool CheckMatchWon(Spot spot, int userPlacement)
        {
            if (userPlacement < 1)
            {
                return false;
            }

            if (spot.spotType == SpotType.MainSpot || CanCompleteMainSpotWithoutGold(spot))
            {
                return userPlacement <= 3;
            }
            
            return userPlacement <= 1;
        }

        /// <summary>
        /// The pool is calculatedChipsPrizePool when positive, else players × buyinChips; daily
        /// challenges use chipsReward instead. Example: 8 players at 1000 chips give 8000, and a 50
        /// percent share returns 4000. Losing places get 0.
        /// </summary>
        public long GetChipsPrize(Spot spot, int placement)
        {
            var match = spot.matchInfo;
            var prizePool = match.calculatedChipsPrizePool > 0
                ? match.calculatedChipsPrizePool
                : match.players * match.buyinChips;

            if (spot.spotType == SpotType.DailyChallengeSpot)
            {
                prizePool = match.chipsReward;
            }

            var winAmount = 0f;
            if (CheckMatchWon(spot, placement))
            {
                winAmount = MatchWinPercentages.GetPercentage(spot.clusterId, spot.matchInfo.players, placement);
            }

            // The product is a float, and Convert.ToInt64 rounds it to the nearest whole chip,
            // with halves going to the even number.
            return Convert.ToInt64(prizePool * winAmount / 100);
        }

        /// <summary>
        /// Sums the reputation shares for every place from the given place up to 3, but stops
        /// before the best place already recorded for the spot, so only improvement is paid.
        /// </summary>
        public float GetReputationPrize(Spot spot, int place)
        {
            var match = spot.matchInfo;
            // An unset position (0 or less) becomes 1000, which never stops the loop.
            var finishedAt = spot.data.finishedAtPosition > 0 ? spot.data.finishedAtPosition : 1000;
            var winAmount = 0f;

            if (CheckMatchWon(spot, place))
            {
                // Example: with no earlier finish, place 2 earns the second and third shares; with
                // an earlier 3rd, place 1 earns only the first and second shares, since i = 3
                // reaches finishedAt and breaks.
                for (int i = place; i <= 3; ++i)
                {
                    if (i >= finishedAt)
                        break;

                    switch (i)
                    {
                        case 1:
                            winAmount += match.reputationReward * reputationReward.first / 100f;
                            break;

                        case 2:
                            winAmount += match.reputationReward * reputationReward.second / 100f;
                            break;

                        case 3:
                            winAmount += match.reputationReward * reputationReward.third / 100f;
                            break;
                    }
                }
            }

            return winAmount;
        }

        /// <summary>
        /// Unlike the chip and reputation prizes, this does not call CheckMatchWon: places 1 to 3
        /// always get their share and every other place gets 0.
        /// </summary>
        public int GetTicketPrize(Spot spot, int place)
        {
            var match = spot.matchInfo;
            var perc = 0f;
            var prizePool = match.ticketReward;

            switch (place)
            {
                case 1:
                    perc = ticketReward.first;
                    break;

                case 2:
                    perc = ticketReward.second;
                    break;

                case 3:
                    perc = ticketReward.third;
                    break;
            }

            // Example: a ticketReward of 2 at a 100 percent share gives 2; fractions are rounded
            // by Convert.ToInt32.
            return Convert.ToInt32(prizePool * perc / 100);
        }

        /// <summary>
        /// Queues a buddy message explaining the shortfall and returns false when the player can't
        /// pay the buy-in. A held save always passes, because resuming charges nothing here.
        /// </summary>
        public bool CheckAllowedToPlayMatch(Spot spot)
        {
            if (_pokerSave != null)
            {
                return true;
            }

            // Chips are only checked when the match costs no tickets; a ticket match is judged on
            // tickets alone.
            if (spot.matchInfo.buyinTickets == 0 && NotEnoughChips(spot))
            {
                PersonalMessageManager.Instance.EnqueueMessage(new PersonalMessageParams(PersonalMessageType.Buddy,
                    "NOT_ENOUGH_CHIPS_MESSAGE", null, "GET_MORE",
                    PersonalMessageManager.Instance.ButtonActions[PersonalMessageButtonAction.OpenShopOnChips],
                    "NO_THANKS", PersonalMessageManager.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]));

                return false;
            }

            if (spot.matchInfo.buyinTickets > 0 && NotEnoughTickets(spot))
            {
                // When a notorious challenge is available the message offers that instead of the
                // ticket shop.
                if (NotoriousList.Instance.IsChallengeAvailable())
                {
                    PersonalMessageManager.Instance.EnqueueMessage(new PersonalMessageParams(PersonalMessageType.Buddy,
                    "NOT_ENOUGH_TICKETS_MESSAGE_2", null, "CHALLENGE",
                    PersonalMessageManager.Instance.ButtonActions[PersonalMessageButtonAction.OpenNotoriousMenu],
                    "NO_THANKS", PersonalMessageManager.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]));
                }
                else
                {
                    PersonalMessageManager.Instance.EnqueueMessage(new PersonalMessageParams(PersonalMessageType.Buddy,
                    "NOT_ENOUGH_TICKETS_MESSAGE", null, "GET_MORE",
                    PersonalMessageManager.Instance.ButtonActions[PersonalMessageButtonAction.OpenShopOnTickets],
                    "NO_THANKS", PersonalMessageManager.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]));
                }

                return false;
            }

            return true;
        }

        public bool NotEnoughChips(Spot spot)
        {
            // Daily challenges are never blocked for chips.
            if (spot.spotType == SpotType.DailyChallengeSpot)
            {
                return false;
            }

            if (spot.matchInfo.buyinChips > PlayerManager.Instance.UserInfo.TotalChips)
            {
                return true;
            }

            return false;
        }

        public bool NotEnoughTickets(Spot spot)
        {
            if (spot.matchInfo.buyinTickets > PlayerManager.Instance.UserInfo.TotalTickets)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Persisted counter that OnPokerGameEnded increments once per finished game, win or loss,
        /// before raising TournamentFinished.
        /// </summary>
        public int AmountMatchesFinished
        {
            get => SaveAndLoadProxy.Instance.LoadInt("AmountMatchesFinished");
            set => SaveAndLoadProxy.Instance.SaveInt("AmountMatchesFinished", value);
        }

        /// <summary>
        /// Persisted counter of won games; writing it also raises TournamentCompleted with the
        /// current match.
        /// </summary>
        public int AmountMatchesCompleted
        {
            get => SaveAndLoadProxy.Instance.LoadInt("AmountMatchesCompleted");
            set
            {
                SaveAndLoadProxy.Instance.SaveInt("AmountMatchesCompleted", value);
                GameEvents.TournamentCompleted(CurrentMatchInfo, value);
            }
        }


        public MatchInfo CurrentMatchInfo
        {
            get
            {
                return _currentMatch;
            }
            set
            {
                _currentMatch = value;
            }
        }

        public Spot CurrentSpot
        {
            get => _currentSpot;
            set => _currentSpot = value;
        }

        /// <summary>
        /// Loading the world scene makes OnSceneLoaded raise OnMatchPlayed if a last result is
        /// stored.
        /// </summary>
        public void ExitMatch()
        {
            SceneLoader.Instance.LoadScene("WorldSceneNewV3");
        }
        private void SaveAndQuitMatch()
        {
            Application.Quit();
        }
        public PokerGameSaveData GetPokerGameSaveData()
        {
            return _pokerSave;
        }
        public LastHandResultDataList GetLastHandResultData()
        {
            return _lastHandResultData;
        }
        /// <summary>
        /// Snapshots the current spot fields, match, hand history and the given game state into
        /// _pokerSave and stores it as JSON, replacing any earlier save.
        /// </summary>
        private void SaveMatchData(PokerGameData gameData, PokerMemory pokerMemory)
        {
            PokerGameSaveData saveObj = new PokerGameSaveData();
            saveObj.spotSaveData = new SpotSavedata()
            {
                spotId = _currentSpot.spotId,
                spotType = _currentSpot.spotType,
                data = _currentSpot.data,
                clusterId = _currentSpot.clusterId
            };
            saveObj.matchInfo = _currentMatch;
            saveObj.pokerGameData = gameData;
            saveObj.pokerMemory = pokerMemory;
            saveObj.lastHandResultData = _lastHandResultData;
            _pokerSave = saveObj;

            var gameDataJson = JsonUtility.ToJson(_pokerSave);
            SaveAndLoadProxy.Instance.Save(POKER_SAVE_KEY, gameDataJson);
        }
        /// <summary>
        /// Both the stored JSON and the in-memory copy are cleared, so checks that look at
        /// _pokerSave stop treating a game as resumable.
        /// </summary>
        private void DeleteSaveMatchData()
        {
            SaveAndLoadProxy.Instance.Delete(POKER_SAVE_KEY);
            _pokerSave = null;
        }
        /// <summary>
        /// Fills the existing _currentSpot in place rather than replacing it, so Init must create
        /// the spot before this runs.
        /// </summary>
        private void LoadMatchData()
        {
            var json = SaveAndLoadProxy.Instance.Load(POKER_SAVE_KEY);

            // A missing or empty save leaves nothing to resume and clears the loaded flag.
            if(string.IsNullOrEmpty(json))
            {
                _pokerSave = null;
                _matchLoaded = false;
                return;
            }

            _pokerSave = JsonUtility.FromJson< PokerGameSaveData>(json);
            _currentMatch = _pokerSave.matchInfo;
            _lastHandResultData = _pokerSave.lastHandResultData;
            _currentSpot.spotId = _pokerSave.spotSaveData.spotId;
            _currentSpot.spotType = _pokerSave.spotSaveData.spotType;
            _currentSpot.data = _pokerSave.spotSaveData.data;
            _currentSpot.clusterId = _pokerSave.spotSaveData.clusterId;
            _currentSpot.matchInfo = _currentMatch;
            GameManager.Instance.LastPlayedMatch = _currentMatch.spotId;
            _matchLoaded = true;
        }

        /// <summary>
        /// Anything not a MatchInfo is refused. With a save held, the argument only passes the type
        /// check: the saved spot and match are used instead.
        /// </summary>
        public bool StartTournament(TournamentInfo tournamentInfo)
        {
            if (tournamentInfo is MatchInfo == false)
            {
                return false;
            }
            Spot spot = null;
            MatchInfo match = tournamentInfo as MatchInfo;

            if (_pokerSave == null)
            {
                // Daily challenge ids carry this prefix and have no world spot, so a spot is built
                // for them in the player's current cluster.
                if (tournamentInfo.spotId.Contains("DAILYCHALLENGE_"))
                {
                    spot = new Spot();
                    spot.matchInfo = match;
                    spot.clusterId = GameProgressInfo.Instance.ClusterID;
                    spot.spotType = SpotType.DailyChallengeSpot;
                    spot.spotId = match.spotId;
                    spot.data = new SpotData();
                }
                else
                {
                    spot = WorldManager.Instance.GetSpot(tournamentInfo.spotId);
                }
            }
            else
            {
                spot = _currentSpot;
                match = _pokerSave.matchInfo;
            }

            if (CheckAllowedToPlayMatch(spot))
            {
               
                // Current spot and match are replaced only after the check passes. The Poker scene
                // load then reaches StartMatch through OnSceneLoaded.
                _currentSpot = spot;
                _currentMatch = match;
                SceneLoader.Instance.LoadScene("Poker");
                GameManager.Instance.LastPlayedMatch = _currentMatch.spotId;
                SoundManager.Instance.FadeOut("WorldMusic");
                GameEvents.TournamentStarted(_currentMatch);
                return true;
            }

            return false;
        }

        public void EndTournament()
        {
        }

        /// <summary>
        /// Resumes a save found at startup by passing the saved match back through StartTournament.
        /// It returns true whenever a save was loaded, even if StartTournament turned it down.
        /// </summary>
        public bool StartSavedTournament()
        {
            if (_matchLoaded)
            {
                StartTournament(CurrentSpot.matchInfo);
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the stored key named by TournamentManager exists, the spot is a main
        /// spot, and its id is not "LASVEGAS".
        /// </summary>
        public bool CanCompleteMainSpotWithoutGold(Spot spot)
        {
            if (SaveAndLoadProxy.Instance.HasKey(TournamentManager.Instance.GetSaveKeyCompleteMainSpotWithoutGold) && spot.spotType == SpotType.MainSpot && spot.spotId != "LASVEGAS")
            {
                return true;
            }

            return false;
        }
    }
