/*
 * Drives the on-screen poker table. It reacts to game events raised through PokerEventHandler and
 * turns each one into panels, card placements, chip tweens, sounds and text. Most handlers call
 * PokerEventHandler.Hold, run timed animations in coroutines, and then call Continue, so the game
 * flow waits for the visuals to finish. Timings are divided by mSpeed, so a higher speed shortens
 * every wait. _playerPanels and _chipBets are rebuilt by AddPlayers and then looked up by seat
 * index or player id. _skipRound lets a round be fast-forwarded: animation steps are dropped while
 * bookkeeping and Continue still happen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PokerView : MonoBehaviour
{
    /// <summary>
    /// Scene references assigned in the inspector. userPanel and userChipBet are the user's fixed
    /// seat objects, and every other seat's panel and chip stack is instantiated at runtime under
    /// playersPanel.
    /// </summary>
    public GameObject playersPanel;
    public GameObject tableCardsPanel;
    public GameObject table;
    public ChipBet pot;
    public ChipBet userChipBet;
    public DecisionButtonPanel userDecisionPanel;
    public DecisionInterface decisionInterface;
    public Text SpeedButtonText;
    public PlayerInfoPanel userPanel;
    public TablePositions tablePositions;
    public PokerTween pokerTween;
    public TableCards tableCards;
    public PokerSpotLights pokerSpotLights;
    public WonText wonText;
    public RectTransform dealerButton;
    public Text blindsIncreasedText;

    /// <summary>
    /// Divisor for every animation time in this class. UpdateSpeed derives it from the controller's
    /// speed, and PokerSpeedToggle cycles it by doubling.
    /// </summary>
    private float mSpeed = 1f;
    
    private Image _dealerButtonImage;
    /// <summary>
    /// Rebuilt by AddPlayers, shrunk in NewRoundRoutineContinue when players bust, and grown when
    /// players are added. Each panel is found by seat index or player id with a linear search.
    /// </summary>
    private List<PlayerInfoPanel> _playerPanels;
    private CardImage[] _tableCards;
    /// <summary>
    /// One ChipBet per seat, keyed by seatIndex. Entries are never removed here, so a seat freed by
    /// a busted player keeps its ChipBet and a later player on that seat reuses it.
    /// </summary>
    private List<ChipBet> _chipBets;
    /// <summary>
    /// Largest LastBet seen on the current street. ShowBettingAction raises it, and AddBetsToPot
    /// and ShowNewRound reset it to 0.
    /// </summary>
    private long _highestBet;
    private PokerGameData _pokerGameData;
    private PokerGameSaveData _pokerGameSaveData;
    private PokerController _pokerController;

    private bool _startedFromSaveData;
    /// <summary>
    /// Set from the skip flag of decision and betting events and by OnSkipRound. It is cleared only
    /// in NewRoundRoutineContinue, so it stays set until the next hand begins.
    /// </summary>
    private bool _skipRound = false;

    /// <summary>
    /// Name text of the last panel that AddPlayersToTableRoutine reassigned. The same panel is not
    /// picked twice in a row.
    /// </summary>
    private string prevPlayer = "";

    /// <summary>
    /// Filled during showdown with the main-pot winner's side cards and result cards, then passed
    /// to tableCards.ShowHandResult.
    /// </summary>
    private List<CardInfo> _tableCardsToHighlight;
    private void Update()
    {
    }

    /// <summary>
    /// Every subscription here has a matching removal in OnDestroy. A handler added here without
    /// its removal there would keep firing on a destroyed view.
    /// </summary>
    private void Awake()
    {
        PokerEventHandler.PokerRoomStartEvent += Init;
        PokerEventHandler.PokerRoomAddPlayersEvent += AddPlayersEvent;
        PokerEventHandler.PokerRoomPlayerBettingActionEvent += ShowBettingAction;
        PokerEventHandler.PokerRoomDealPlayerCards += AddPlayerCards;
        PokerEventHandler.PokerRoomDealTableCards += AddTableCards;
        PokerEventHandler.PokerRoomNewRoundEvent += ShowNewRound;
        PokerEventHandler.PokerRoomWaitingForDecisionEvent += ShowWaitingForDecision;
        PokerEventHandler.PokerRoomDivideChipsEvent += ShowDivideChips;
        PokerEventHandler.PokerRoomPostBlindsEvent += ShowBlinds;
        PokerEventHandler.PokerRoomEndGameEvent += ShowEndGame;
        PokerEventHandler.PokerSpeedUpdated += UpdateSpeed;
        PokerEventHandler.SkipRoundEvent += OnSkipRound;
        GameEvents.OnUserAvatarChanged += OnUserAvatarChanged;
        AdManager.OnInterstitialFinished += OnInterstitialFinished;

        // Pending notifications are cleared as soon as the table scene starts.
        Singleton<NotificationManager>.Instance.RemoveAllNotifications();
        // Cached so the dealer button can be faded with DOTween. Most uses check it for null
        // first.
        _dealerButtonImage = dealerButton.GetComponent<Image>();
        
        userChipBet.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        PokerEventHandler.PokerRoomStartEvent -= Init;
        PokerEventHandler.PokerRoomAddPlayersEvent -= AddPlayersEvent;
        PokerEventHandler.PokerRoomPlayerBettingActionEvent -= ShowBettingAction;
        PokerEventHandler.PokerRoomDealPlayerCards -= AddPlayerCards;
        PokerEventHandler.PokerRoomDealTableCards -= AddTableCards;
        PokerEventHandler.PokerRoomNewRoundEvent -= ShowNewRound;
        PokerEventHandler.PokerRoomWaitingForDecisionEvent -= ShowWaitingForDecision;
        PokerEventHandler.PokerRoomDivideChipsEvent -= ShowDivideChips;
        PokerEventHandler.PokerRoomPostBlindsEvent -= ShowBlinds;
        PokerEventHandler.PokerRoomEndGameEvent -= ShowEndGame;
        PokerEventHandler.PokerSpeedUpdated -= UpdateSpeed;
        PokerEventHandler.SkipRoundEvent -= OnSkipRound;
        GameEvents.OnUserAvatarChanged -= OnUserAvatarChanged;
        AdManager.OnInterstitialFinished -= OnInterstitialFinished;

        // Stops any running fade on the dealer button so no tween touches it after destruction.
        if (_dealerButtonImage != null)
            _dealerButtonImage.DOKill();
    }

    private void OnUserAvatarChanged(Sprite obj)
    {
        userPanel.ChangeAvatar(obj);
    }

    // Use this for initialization
    private void Start()
    {
        // Save data picks the interstitial timing. The start popup itself waits for
        // OnInterstitialFinished.
        _pokerGameSaveData = MatchManager.Instance.GetPokerGameSaveData();
        if(_pokerGameSaveData == null)
            AdManager.Instance.ShowInterstitialAd(AdTiming.POKER_START);
        else
            AdManager.Instance.ShowInterstitialAd( AdTiming.POKER_START_SAVEGAME);
    }
    
    /// <summary>
    /// Shows the start popup whatever showedAd reports, so the table opens whether or not an ad
    /// actually played.
    /// </summary>
    private void OnInterstitialFinished(bool showedAd)
    {
        ShowPokerStart();
    }

    /// <summary>
    /// Picks the start popup from the current spot's type, and any type not listed falls back to
    /// StartPokerPopup. The match info and the value 2 are passed unchanged to each popup.
    /// </summary>
    private void ShowPokerStart()
    {
        Spot spot = MatchManager.Instance.CurrentSpot;
        if (spot.spotType == SpotType.NotoriousSpot)
        {
            MenuManager.Instance.Show<StartNotoriousPokerPopup>(MatchManager.Instance.CurrentMatchInfo, 2);
        }
        else if (spot.spotType == SpotType.MainSpot)
        {
            MenuManager.Instance.Show<StartMainPokerPopup>(MatchManager.Instance.CurrentMatchInfo, 2);
        }
        else if (spot.spotType == SpotType.DailyChallengeSpot)
        {
            MenuManager.Instance.Show<StartDailyChallengePokerPopup>(MatchManager.Instance.CurrentMatchInfo, 2);
        }
        else
        {
            MenuManager.Instance.Show<StartPokerPopup>(MatchManager.Instance.CurrentMatchInfo, 2);
        }
    }

    /// <summary>
    /// Sizes the seat, spotlight and win-text layouts for the table and refreshes mSpeed. When
    /// resuming from save, it also rebuilds the whole visible state directly, without waiting for
    /// deal events.
    /// </summary>
    private void Init(PokerGameData gameInfo, PokerMemory pokerMemory, bool startedFromSaveData)
    {
        _pokerGameData = gameInfo;
        _startedFromSaveData = startedFromSaveData;
        tablePositions.Init(gameInfo.tableSize);
        pokerSpotLights.Init(gameInfo.tableSize);
        wonText.Init(gameInfo.tableSize);

        UpdateSpeed();

        // Chip denominations are computed from the total chips in play (buy-in times player
        // count). For example, 6 players with a 1000 buy-in give a value of 6000.
        FichesCalculator.currentAvailable = FichesCalculator.GetAvailableValues(gameInfo.buyinChips * gameInfo.playerAmount);

        // On a resumed game, players are added from save, table cards are laid out in slots 0, 1,
        // 2… 0.15 s apart (scaled by speed), and the pot and dealer button are restored.
        if (startedFromSaveData)
        {
            GameEvents.OnSaveDataFound.Invoke();
            AddPlayers(gameInfo.Players, true);
            int k = 0;
            for (int l = 0; l < gameInfo.TableCards.Count; l++)
            {
                StartCoroutine(AddTableCard(k, gameInfo.TableCards[l], l*0.15f/mSpeed));
                k++;
            }
            pot.SetScale(new Vector3(0.6f, 0.6f, 1f));
            pot.UpdateAmount(gameInfo.CurrentTotalChipsInPot);
            if (_dealerButtonImage != null)
            {
                _dealerButtonImage.DOKill();
                _dealerButtonImage.DOFade(1f, 0.1f);
            }
            
            dealerButton.anchoredPosition = tablePositions.GetDealerButtonPos(gameInfo.DealerIndex);
        }

    }

    /// <summary>
    /// Handles the add-players event for a fresh deal. It always takes the non-save path of
    /// AddPlayers.
    /// </summary>
    private void AddPlayersEvent(List<PokerPlayerInfo> players)
    {
        AddPlayers(players);
    }

    /// <summary>
    /// Creates or binds one panel and one ChipBet per player, in list order. With addFromSave it
    /// also restores hole cards, fold state and round bets. Calling it again replaces both lists.
    /// </summary>
    private void AddPlayers(List<PokerPlayerInfo> players, bool addFromSave = false)
    {
        //hold poker to wait for players to be dealt cards
        PokerEventHandler.Hold();
        int count = players.Count;
        _playerPanels = new List<PlayerInfoPanel>();
        _tableCards = new CardImage[5];
        _chipBets = new List<ChipBet>();

        if(_dealerButtonImage != null)
            _dealerButtonImage.DOFade(0, 0.2f);

        // The user's seat reuses the scene's userPanel and userChipBet. Every other player gets a
        // "Player" prefab at its seat position and a "ChipBet" prefab at that seat's chip
        // position.
        for (int i = 0; i < count; i++)
        {
            Vector2 pos = Vector2.zero;
            int seatIndex = players[i].SeatIndex;

            if (players[i].PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
            {
                userPanel.Init(players[i]);
                _playerPanels.Add(userPanel);
                userChipBet.gameObject.SetActive(false);
                userChipBet.seatIndex = seatIndex;
                _chipBets.Add(userChipBet);
                // Restoring the user: both hole cards go back, and then either the hand type and
                // card faces are shown or the panel is folded.
                if (addFromSave)
                {
                    var playerInfo = players[i];

                    if (playerInfo.HandCards != null && playerInfo.HandCards.Count > 0)
                    {
                        // Only elements 0 and 1 are read, so a saved hand needs at least two cards
                        // whenever the list is non-empty.
                        userPanel.AddCard(playerInfo.HandCards[0], 0, false);
                        userPanel.AddCard(playerInfo.HandCards[1], 1, false);
                    }

                    if (!playerInfo.Folded)
                    {
                        userPanel.UpdateHandType(playerInfo.HandValue, 1.1f);
                        userPanel.ShowCardsFront();
                    }
                    else
                    {
                        userPanel.Fold(false);
                    }

                    userChipBet.UpdateAmount(playerInfo.RoundBet);
                }
            }
            else
            {
                pos = tablePositions.GetPlayerPos(seatIndex);
                var playerPrefab = Resources.Load("Player") as GameObject;
                var playerPanel = Instantiate(playerPrefab);
                playerPanel.transform.SetParent(playersPanel.transform, false);
                // Player panels go first in sibling order and chip stacks go last, so chips render
                // above every panel.
                playerPanel.transform.SetAsFirstSibling();
                playerPanel.GetComponent<RectTransform>().anchoredPosition = pos;
                playerPanel.name = "Player " + players[i].Name;
                var pokerPlayerInfoPanel = playerPanel.GetComponent<PlayerInfoPanel>();
                pokerPlayerInfoPanel.Init(players[i]);
                _playerPanels.Add(pokerPlayerInfoPanel);

                var chipsPrefab = Resources.Load("ChipBet") as GameObject;
                var chips = Instantiate(chipsPrefab);

                chips.transform.SetParent(playersPanel.transform, false);
                chips.transform.SetAsLastSibling();
                chips.GetComponent<RectTransform>().anchoredPosition = tablePositions.GetChipsPosition(seatIndex);
                // Chip stacks start hidden. They are switched on elsewhere when a bet amount is
                // shown.
                chips.SetActive(false);

                ChipBet chipComponent = chips.GetComponent<ChipBet>();
                chipComponent.seatIndex = seatIndex;
                _chipBets.Add(chipComponent);

                if (addFromSave)
                {
                    var playerInfo = players[i];

                    // Opponents who have folded get no cards back. Opponents who are still in the
                    // hand get both cards, without the face-up step the user's seat receives.
                    if (!playerInfo.Folded && playerInfo.HandCards != null && playerInfo.HandCards.Count > 0)
                    {
                        pokerPlayerInfoPanel.AddCard(playerInfo.HandCards[0], 0, false);
                        pokerPlayerInfoPanel.AddCard(playerInfo.HandCards[1], 1, false);
                    }

                    chipComponent.UpdateAmount(playerInfo.RoundBet);
                }
            }
        }

        // Only a non-save call made on a resumed game releases its Hold here. Other calls rely on
        // the later card dealing to call Continue.
        if (_startedFromSaveData && !addFromSave)
        {
            PokerEventHandler.Continue();
        }
    }

    /// <summary>
    /// Called once per dealt player, where playerCount is that player's position in the deal order.
    /// Each call holds, and only the last player's coroutine continues.
    /// </summary>
    private void AddPlayerCards(PokerPlayerInfo _playerInfo, List<CardInfo> cards, int playerCount)
    {
        PokerEventHandler.Hold();
        float delayStep = 0.05f;
        // Staggers the deal around the table. With 4 players and a 0.05 step, player 1 gets its
        // first card at 0 s and player 4 at 0.15 s. Each second card follows 0.2 s after that
        // player's first, so second cards begin only after all first cards.
        float firstDelay = (playerCount - 1) * delayStep;
        float secondDelay = _pokerGameData.Players.Count * delayStep;
        StartCoroutine(AddCard(_playerInfo, cards, playerCount, firstDelay, secondDelay));
    }

    private IEnumerator AddCard(PokerPlayerInfo playerInfo, List<CardInfo> cards, int playerCount, float firstDelay, float secondDelay)
    {
        PlayerInfoPanel panel = GetPanelBySeatIndex(playerInfo.SeatIndex);
        yield return new WaitForSeconds(firstDelay);
        // Opponents play DealCard1, the user plays DealUserCards, and both use a random pitch
        // between 0.8 and 1.1.
        if (playerInfo.PlayerId != PlayerManager.Instance.UserInfo.PlayerId)
        {
            SoundManager.Instance.PlaySound("DealCard1", 0f, -1f, Random.Range(0.8f, 1.1f));
        }
        else
        {
            SoundManager.Instance.PlaySound("DealUserCards", 0f, -1f, Random.Range(0.8f, 1.1f));
        }
        panel.AddCard(cards[0], 0);
        yield return new WaitForSeconds(secondDelay);
        if (playerInfo.PlayerId != PlayerManager.Instance.UserInfo.PlayerId)
        {
            SoundManager.Instance.PlaySound("DealCard2", 0f, -1f, Random.Range(0.8f, 1.1f));
        }
        panel.AddCard(cards[1], 1);
        panel.UpdateHandType(playerInfo.HandValue);
        if (playerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
        {
            // Only the user's cards are turned face up when dealt.
            panel.ShowCardsFront();
        }
        // Comparing the position with the player count lets only the final dealt player resume the
        // game.
        if (playerCount == _pokerGameData.Players.Count)
        {
            PokerEventHandler.Continue();
        }

    }

    /// <summary>
    /// During a skipped round, new streets add no animation and no Hold.
    /// </summary>
    private void AddTableCards(PokerGameData gameData, List<CardInfo> cards, PokerPlayerInfo user)
    {
        if (_skipRound)
            return;

        PokerEventHandler.Hold();
        StartCoroutine(AddBetsToPot(gameData, cards, user));
    }
    
    /// <summary>
    /// Three phases run in order. Outstanding bets fly into the pot, the new street's cards appear,
    /// and then the user's hand type is refreshed and the game continues. _skipRound is checked
    /// after each wait so a skip requested mid-animation still calls Continue.
    /// </summary>
    private IEnumerator AddBetsToPot(PokerGameData gameData, List<CardInfo> cards, PokerPlayerInfo user)
    {
        float delay = (1.1f/mSpeed);
        float tweenDuration = (0.4f/mSpeed);
        // Only stacks that are currently visible are tweened. Each stack is hidden at once while
        // the tween carries its amount to the pot.
        for (int i = 0; i < _chipBets.Count; i++)
        {
            var chip = _chipBets[i];
            if (chip.gameObject.activeInHierarchy)
            {
                Vector2 chipsPosition = chip.GetComponent<RectTransform>().anchoredPosition + chip.GetChipsPos();
                Vector2 potPosition = pot.GetComponent<RectTransform>().anchoredPosition + pot.GetChipsPos();
                pokerTween.TweenChips(chip.chipAmount, chipsPosition, potPosition, 0/mSpeed, tweenDuration);
                chip.gameObject.SetActive(false);
            }
        }

        int panelCount = _playerPanels.Count;
        for (int i = 0; i < panelCount; i++)
        {
            _playerPanels[i].UpdateState(PokerAction.NONE, 1f);
        }

        _highestBet = 0;


        // Despite its name, this counts folded players, so activeCount is the number still in the
        // hand.
        var notFolded = gameData.Players.Count(x => x.Folded);
        var allIn = gameData.Players.Count(x => x.AllIn);
        var activeCount = gameData.Players.Count - notFolded;
        // When everyone left is all-in, or all but one are, no more betting can happen, so
        // opponents' cards are revealed. For example, with 3 active players and 2 all-in, the
        // condition holds and the wait grows by 0.4 s.
        if (allIn == activeCount || allIn + 1 == activeCount)
        {
            for (int i = 0; i < gameData.Players.Count; i++)
            {
                if (gameData.Players[i].PlayerId != PlayerManager.Instance.UserInfo.PlayerId)
                {
                    if(!gameData.Players[i].Folded)
                        GetPanelByPlayerId(gameData.Players[i].PlayerId).ShowCardsFront();
                }
            }
            
            delay += (0.4f / mSpeed);
        }

        yield return new WaitForSeconds(delay);

        if (_skipRound)
        {
            PokerEventHandler.Continue();
            yield break;
        }

        // Slot of the first new card. The flop fills 0–2, the turn goes to 3 and the river to 4,
        // and any other state starts at slot 0.
        int index = 0;
        if (gameData.RoundState == RoundState.Turn)
        {
            index = 3;
        }
        if (gameData.RoundState == RoundState.River)
        {
            index = 4;
        }

        panelCount = cards.Count;
        // Waits until the last card has appeared. Three flop cards give (0.15·3 + 0.15) = 0.6 s at
        // speed 1, while cards are placed at 0, 0.15 and 0.3 s.
        delay = (0.15f * panelCount + 0.15f) / mSpeed;
        for (int i = 0; i < panelCount; i++)
        {
            //Show table cards
            if (cards[i] != null)
            {
                StartCoroutine(AddTableCard(index, cards[i], i * 0.15f/mSpeed));
            }
            index++;
        }

        yield return new WaitForSeconds(delay);

        if (_skipRound)
        {
            PokerEventHandler.Continue();
            yield break;
        }
        userPanel.UpdateHandType(user.HandValue, 0f);
        PokerEventHandler.Continue();
    }

    /// <summary>
    /// Places one table card after a delay. It does nothing if a skip started meanwhile or if the
    /// layout returns Vector2.zero for that slot.
    /// </summary>
    private IEnumerator AddTableCard(int index, CardInfo cardInfo, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (_skipRound)
            yield break;

        if (tableCards != null)
        {
            var pos = tablePositions.GetTableCardPos(index);

            if (pos != Vector2.zero)
            {
                tableCards.ShowCard(index, pos, cardInfo);
            }
        }
    }

    /// <summary>
    /// Moves the dealer button to the dealer's seat and fades it in, but only if a panel with the
    /// dealer's id exists. It resumes after an unscaled 0.5 s.
    /// </summary>
    private void ShowBlinds(PokerPlayerInfo dealer, PokerPlayerInfo smallBlind, PokerPlayerInfo bigBlind)
    {
        PokerEventHandler.Hold();
        
        int count = _playerPanels.Count;
        
        for (int i = 0; i < count; i++)
        {
            var playerInfoPanel = _playerPanels[i];

            if (dealer.PlayerId == playerInfoPanel.playerId)
            {
                if(_dealerButtonImage != null)
                    _dealerButtonImage.DOFade(1, 0.2f);
                dealerButton.anchoredPosition = tablePositions.GetDealerButtonPos(dealer.SeatIndex);
            }
        }
        StartCoroutine(DelayedPokerContinue(0.5f));
    }

    /// <summary>
    /// Updates the skip state first. When not skipping, it highlights the acting seat and, if the
    /// actor is the user, opens the decision buttons.
    /// </summary>
    private void ShowWaitingForDecision(PokerPlayerInfo playerInfo, float decisionTime, PokerGameData gameData, bool skip)
    {
        _skipRound = skip;

        if (_skipRound)
            return;

        var playetInfoPanel = GetPanelBySeatIndex(playerInfo.SeatIndex);
        
        if(playetInfoPanel) 
        {
            playetInfoPanel.ShowPlayerTurn(true);
            pokerSpotLights.ShowSpot(playerInfo.SeatIndex);
        }
        

        if (playerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
        {
            // The amount needed to call, capped by the user's stack. For example, a highest total
            // of 400 against the user's 100 gives 300, which a 250 stack limits to 250.
            long maxBet = gameData.CurrentHighestTotalBet - playerInfo.TotalBet;
            if (maxBet > playerInfo.Stack)
                maxBet = playerInfo.Stack;

            decisionInterface.ShowActiveButtons(playerInfo.AvailableActions, playerInfo, gameData.bigBlindAmount,
                gameData.MinimalBet, maxBet, gameData.CurrentTotalChipsInPot);
        }
    }

    /// <summary>
    /// Turn highlight and spotlight are cleared even in a skipped round. Chips, sounds and state
    /// labels are updated only when not skipping.
    /// </summary>
    private void ShowBettingAction(PokerPlayerInfo _playerInfo, long _currentTotalChipsInPot, bool skip)
    {

        _skipRound = skip;
        
        PlayerInfoPanel playerPanel = GetPanelBySeatIndex(_playerInfo.SeatIndex);
        playerPanel.ShowPlayerTurn(false);
        pokerSpotLights.HideAllSpots(0.2f);

        if (_skipRound)
            return;

        PokerEventHandler.Hold();
        playerPanel.UpdateChips(_playerInfo.Stack);

        if (_playerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
        {
            decisionInterface.DeactivateButtons();

            // After the user folds, a skip button is offered.
            if (_playerInfo.LastAction == PokerAction.FOLD)
            {
                decisionInterface.ShowSkipButton();
            }
        }
        
        if (_playerInfo.LastAction == PokerAction.CHECK)
        {
            SoundManager.Instance.PlaySound("Check", 0f, -1f, Random.Range(0.8f, 1.1f));
        }

        if (_playerInfo.LastBet > _highestBet)
            _highestBet = _playerInfo.LastBet;

        ChipBet chips = GetChipBetBySeatIndex(_playerInfo.SeatIndex);

        // A fold greys out the seat. A positive bet tweens chips from the panel to the seat's chip
        // stack, and the state label waits for the tween callback. Any other action, such as a
        // check, shows its state at once.
        if (_playerInfo.LastAction == PokerAction.FOLD)
        {
            Fold(_playerInfo);
            playerPanel.UpdateState(PokerAction.FOLD, 0f);
        }
        else if (_playerInfo.LastBet > 0)
        {
            Vector2 playerPanelPosition = playerPanel.GetComponent<RectTransform>().anchoredPosition + playerPanel.GetChipsPos();
            Vector2 chipsPosition = chips.GetComponent<RectTransform>().anchoredPosition + chips.GetChipsPos();
            // The trailing arguments arrive in OnChipsTweenCompleted as args[0..2], in this same
            // order.
            pokerTween.TweenChips(_playerInfo.LastBet, playerPanelPosition, chipsPosition, 0 / mSpeed, 0.2f / mSpeed, OnChipsTweenCompleted, _playerInfo, _currentTotalChipsInPot, _playerInfo.LastAction);
        }
        else
        {
            playerPanel.UpdateState(_playerInfo.LastAction, 0f);
        }

        // While blinds are being posted, this handler does not release its Hold.
        if(_pokerGameData.pokerState != PokerState.Blinds)
            StartCoroutine(DelayedPokerContinue(0.3f));
    }

    private IEnumerator DelayedPokerContinue(float delay)
    {
        yield return new WaitForSeconds(delay);
        PokerEventHandler.Continue();
    }

    /// <summary>
    /// Runs when a bet tween lands. It sets the seat's stack to the player's round bet, shows the
    /// action label and updates the pot total.
    /// </summary>
    private void OnChipsTweenCompleted(params object[] args)
    {
        PokerPlayerInfo _playerInfo = (PokerPlayerInfo)args[0];
        long totalChipsOnPot = (long)args[1];
        PokerAction lastAction = (PokerAction)args[2];
        PlayerInfoPanel _playerPanel = GetPanelBySeatIndex(_playerInfo.SeatIndex);
        ChipBet _chipBet = GetChipBetBySeatIndex(_playerInfo.SeatIndex);

        _chipBet.UpdateAmount(_playerInfo.RoundBet);
        _playerPanel.UpdateState(lastAction, 0f);

        pot.SetScale(new Vector3(0.6f, 0.6f, 1f));
        pot.UpdateAmount(totalChipsOnPot);
    }

    /// <summary>
    /// The user's seat gets Fold(true) and every other seat gets Fold(false).
    /// </summary>
    private void Fold(PokerPlayerInfo _playerInfo)
    {
        int seatIndex = _playerInfo.SeatIndex;
        if (_playerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
        {
            GetPanelBySeatIndex(seatIndex).Fold(true);
        }
        else
        {
            PlayerInfoPanel panel = GetPanelBySeatIndex(seatIndex);
            panel.Fold(false);
        }
    }

    private void ShowDivideChips(List<PokerPotInfo> pokerPots)
    {
        StartCoroutine(showDivideChips(pokerPots));
    }

    /// <summary>
    /// Showdown and payout. Outstanding bets are gathered into the pot, hand results are recorded,
    /// each pot's winners are highlighted, and chips move to them. Then the user's hand events are
    /// raised and the game continues after a pause.
    /// </summary>
    private IEnumerator showDivideChips(List<PokerPotInfo> pokerPots)
    {
        PokerEventHandler.Hold();
        _tableCardsToHighlight = new List<CardInfo>();
        bool wonByFold = false;
        // Despite its name, this counts folded players. The hand is won by fold when exactly one
        // player has not folded.
        int notFoldedCounter = 0;
        for (int i = 0; i < _pokerGameData.Players.Count; i++)
        {
            if (_pokerGameData.Players[i].Folded)
            {
                notFoldedCounter++;
            }
        }

        if (_pokerGameData.Players.Count - notFoldedCounter == 1)
        {
            wonByFold = true;
        }

        int count = _playerPanels.Count;
        for (int i = 0; i < count; i++)
        {
            _playerPanels[i].ResetState();
        }

        // In a skipped round, only the last-hand results are stored, with no fold win recorded.
        // Then the game continues at once, with no animation.
        if (_skipRound)
        {
            if (!wonByFold)
            {
                MatchManager.Instance.GetLastHandResultData().lastHandResultDataList.Clear();
                foreach (var p in _pokerGameData.Players)
                {
                    if (!p.Folded)
                        UpdateHandResults(p, GetPanelByPlayerId(p.PlayerId));
                }
                UpdateTableCardsInResults();
                MatchManager.Instance.GetLastHandResultData().lastHandResultDataList.Sort(new LastHandResultData());
            }
            PokerEventHandler.Continue();
            yield break;
        }
        
        decisionInterface.HideSkipButton();


        yield return new WaitForSeconds(0.3f / mSpeed);

        float tweenDuration = 0.6f;
        for (int i = 0; i < _chipBets.Count; i++)
        {
            var chip = _chipBets[i];
            if (chip.gameObject.activeInHierarchy)
            {
                Vector2 chipsPosition = chip.GetComponent<RectTransform>().anchoredPosition + chip.GetChipsPos();
                Vector2 potPosition = pot.GetComponent<RectTransform>().anchoredPosition + pot.GetChipsPos();
                pokerTween.TweenChips(chip.chipAmount, chipsPosition, potPosition, 0/mSpeed, tweenDuration/mSpeed);
                chip.gameObject.SetActive(false);
            }
        }
        // Waits for the bet tweens to finish before the pot shows its final total.
        yield return new WaitForSeconds(tweenDuration/mSpeed);
        pot.UpdateAmount(_pokerGameData.CurrentTotalChipsInPot);

        if (_dealerButtonImage != null)
            _dealerButtonImage.DOFade(0, 0.2f);
        // A showdown pauses 2 s before the payout so the hands can be seen. A win by fold pauses
        // only 0.2 s.
        float moveDelay = 2f;
        if (wonByFold)
        {
            moveDelay = 0.2f;
        }
        yield return new WaitForSeconds(moveDelay / mSpeed);

        List<int> winnersByIndex = new List<int>();
        tweenDuration = 0.6f;

        bool wonWithSmallHand = false;

        // The last-hand result list is rebuilt from every player who has not folded and then
        // sorted with LastHandResultData as the comparer. This happens before MovePot, so the
        // panels still show pre-payout stacks when chipsWon is computed.
        if (!wonByFold)
        {
            MatchManager.Instance.GetLastHandResultData().lastHandResultDataList.Clear();
            foreach (var p in _pokerGameData.Players)
            {
                if (!p.Folded)
                    UpdateHandResults(p, GetPanelByPlayerId(p.PlayerId));
            }
            UpdateTableCardsInResults();
            MatchManager.Instance.GetLastHandResultData().lastHandResultDataList.Sort(new LastHandResultData());
        }

        // Pot 0 is treated as the main pot, and its winners are the big winners.
        for (int i = 0; i < pokerPots.Count; i++)
        {
            PokerPotInfo pot = pokerPots[i];
            int potWinnerCount = pot.Winners.Count;
            
            for (int j = 0; j < potWinnerCount; j++)
            {
                var winnerInfo = pot.Winners[j];
                var winnerPokerPlayerInfo = winnerInfo.PlayerInfo;
                
                // Holds player ids. A player who wins several pots is handled only once, in the
                // first pot found, and that single MovePot carries all their winnings.
                if(!winnersByIndex.Contains(winnerPokerPlayerInfo.PlayerId))
                {
                    winnersByIndex.Add(winnerPokerPlayerInfo.PlayerId);

                    PlayerInfoPanel winnersPlayerPanel = GetPanelByPlayerId(winnerPokerPlayerInfo.PlayerId);
                    // If a winner has no panel, the routine stops here without calling Continue.
                    if (winnersPlayerPanel == null)
                        yield break;
                    bool isBigWinner = i == 0;

                    if (winnerPokerPlayerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
                    {
                        if (i == 0 && !wonByFold)
                            SoundManager.Instance.PlaySound("PlayerWinsBigHand");
                        else
                            SoundManager.Instance.PlaySound("PlayerWinsHand");
                    }

                    if (!wonByFold)
                    {
                        if (isBigWinner)
                        {
                            winnersPlayerPanel.ShowWon();

                            pokerSpotLights.ShowSpot(winnerPokerPlayerInfo.SeatIndex);

                            _tableCardsToHighlight.AddRange(winnerPokerPlayerInfo.LastHandResult.SideCards);
                            _tableCardsToHighlight.AddRange(winnerPokerPlayerInfo.LastHandResult.CardsForResult);
                        }

                        winnersPlayerPanel.ShowHandResult(winnerPokerPlayerInfo.LastHandResult, isBigWinner);
                        
                        // Win text shows for main-pot winners and for any split pot. On a fold
                        // win, it shows only for split pots, with no hand result.
                        if(isBigWinner || potWinnerCount > 1)
                            wonText.ShowText(winnerPokerPlayerInfo.SeatIndex, winnerPokerPlayerInfo.LastHandResult, i);
                    }
                    else
                    {
                        if(potWinnerCount > 1)
                            wonText.ShowText(winnerPokerPlayerInfo.SeatIndex, null, i);
                    }

                    StartCoroutine(MovePot(winnerPokerPlayerInfo, winnersPlayerPanel, tweenDuration));
                }
            }
        }

        if (!wonByFold)
        {
            tableCards.ShowHandResult(_tableCardsToHighlight);
        }

        if (!wonWithSmallHand)
        {
            SoundManager.Instance.PlaySound("PlayerLosesHand");
        }

        for (int i = 0; i < _pokerGameData.Players.Count; i++)
        {
            PokerPlayerInfo p = _pokerGameData.Players[i];
            if (p != null)
            {
                if (p.IsHuman)
                {
                    GameEvents.UserHandPlayed(p.Folded);
                }
            }
        }

        // Non-winners who reached showdown show their hands, and every panel refreshes its visual
        // state from the player's data.
        for (int i = 0; i < _pokerGameData.Players.Count; i++)
        {
            PokerPlayerInfo pokerPlayerInfo = _pokerGameData.Players[i];
            PlayerInfoPanel panel = GetPanelByPlayerId(pokerPlayerInfo.PlayerId);
            if (panel == null)
                continue;
            if (!pokerPlayerInfo.Folded && !winnersByIndex.Contains(pokerPlayerInfo.PlayerId) &&
                pokerPlayerInfo.LastHandResult != null)
            {
                panel.ShowHandResult(pokerPlayerInfo.LastHandResult);
            }

            panel.UpdateVisualStates(pokerPlayerInfo);

            // For each opponent who reached showdown, when the user is among the main pot's
            // winners, UserHandDefeated is raised with that opponent's hand value. In a split pot,
            // it is raised only if that value differs from the first listed player's.
            if (pokerPlayerInfo.LastHandResult != null && !pokerPlayerInfo.IsHuman && !pokerPlayerInfo.Folded)
            {
                var pot = _pokerGameData.CurrentChipsPerPot[0];
                for (int l = 0; l < pot.Winners.Count; l++)
                {
                    if (pot.Winners[l].PlayerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
                    {
                        if (pot.Winners.Count > 1)
                        {
                            if (_pokerGameData.Players[0].LastHandResult.HandValue !=
                                pokerPlayerInfo.LastHandResult.HandValue)
                                GameEvents.UserHandDefeated((HandValue)pokerPlayerInfo.LastHandResult.HandValue);
                        }
                        else
                        {
                            GameEvents.UserHandDefeated((HandValue)pokerPlayerInfo.LastHandResult.HandValue);
                        }
                       
                    }
                }
            }
        }
        
        // The results stay on screen for 5 s after a showdown, or 3 s after a fold win, before the
        // next step.
        float delay = 5f;
        if (wonByFold)
        {
            delay = 3f;
        }
        yield return new WaitForSeconds(delay / mSpeed);

        PokerEventHandler.Continue();
    }

    /// <summary>
    /// Copies the saved game's table cards into the last-hand result. Each missing link in that
    /// chain logs an error and leaves the result unchanged.
    /// </summary>
    private void UpdateTableCardsInResults()
    {
        if (MatchManager.Instance.GetPokerGameSaveData() == null)
        {
            Debug.LogError("MatchManager.Instance.GetPokerGameSaveData() = null");
            return;
        }
        if (MatchManager.Instance.GetPokerGameSaveData().pokerGameData == null)
        {
            Debug.LogError("MatchManager.Instance.GetPokerGameSaveData().pokerGameData = null");
            return;
        }
        if (MatchManager.Instance.GetPokerGameSaveData().pokerGameData.TableCards == null)
        {
            Debug.LogError("MatchManager.Instance.GetPokerGameSaveData().pokerGameData.TableCards = null");
            return;
        }
        if (MatchManager.Instance.GetLastHandResultData() == null)
        {
            Debug.LogError("MatchManager.Instance.GetLastHandResultData() = null");
            return;
        }
        if (MatchManager.Instance.GetLastHandResultData().cardsOnTable == null)
        {
            Debug.LogError("MatchManager.Instance.GetLastHandResultData().cardsOnTable = null");
            return;
        }
        
        MatchManager.Instance.GetLastHandResultData().cardsOnTable.Clear();
        MatchManager.Instance.GetLastHandResultData().cardsOnTable.AddRange(MatchManager.Instance.GetPokerGameSaveData().pokerGameData.TableCards);
    }

    /// <summary>
    /// Adds one result entry for a player. chipsWon is the player's new stack minus the stack the
    /// panel still shows, so it must run before the payout tween updates the panel.
    /// </summary>
    private void UpdateHandResults(PokerPlayerInfo info, PlayerInfoPanel infoPanel)
    {
        if (info.LastHandResult == null)
            return;
        List<CardInfo> winningCards = new List<CardInfo>();
        winningCards.AddRange(info.LastHandResult.CardsForResult);
        winningCards.AddRange(info.LastHandResult.SideCards);

        long chipsStart = 0;
        if (infoPanel != null)
            chipsStart = infoPanel.stack;
        
        MatchManager.Instance.GetLastHandResultData().lastHandResultDataList.Add(new LastHandResultData
        {
            playerID = info.PlayerId,
            playerName = info.Name,
            handCards = new List<CardInfo>(info.HandCards), 
            winningCards = winningCards,
            handValue = (HandValue) info.LastHandResult.HandValue,
            chipsWon = info.Stack - chipsStart
        });
    }

    /// <summary>
    /// Moves a winner's chips out of the pot after a 0.5 s delay (scaled by speed). The human
    /// winner's tween follows the panel's pot path, starting at the pot's stack position. Other
    /// winners get a straight tween to a point offset from their panel.
    /// </summary>
    private IEnumerator MovePot(PokerPlayerInfo winnersPokerPlayerInfo, PlayerInfoPanel winnersPlayerPanel, float duration)
    {
        Vector2 chipsPosition = pot.GetComponent<RectTransform>().anchoredPosition + pot.GetChipsPos();
        Vector2 winnersPanelPosition = winnersPlayerPanel.GetComponent<RectTransform>().anchoredPosition + winnersPlayerPanel.GetChipsPos();
        winnersPanelPosition.x += 17f;
        winnersPanelPosition.y -= 37f;

        if (winnersPokerPlayerInfo.IsHuman)
        {
            Vector3[] pathToUser = ((winnersPlayerPanel as UserInfoPanel).GetPotPath());
            pathToUser[0] = pot.chipStackHolder.position;
            // The amount is the gap between the game's stack and the panel's displayed stack, so
            // the amount moved is the total won across every pot.
            long oldStack = winnersPokerPlayerInfo.Stack - winnersPlayerPanel.stack;
            GameEvents.UserPotWon(oldStack);
            pokerTween.TweenChipsOverPath(oldStack, pathToUser, 0.5f / mSpeed, duration / mSpeed, OnTweenChipsToWinnerCompleted, winnersPlayerPanel, winnersPokerPlayerInfo);
        }
        else
        {
            pokerTween.TweenChips(winnersPokerPlayerInfo.Stack - winnersPlayerPanel.stack, chipsPosition, winnersPanelPosition, 0.5f / mSpeed, duration / mSpeed, OnTweenChipsToWinnerCompleted, winnersPlayerPanel, winnersPokerPlayerInfo);
        }

        yield return new WaitForSeconds(0.5f/mSpeed);

        // The pot is emptied visually at the moment the tween's start delay ends.
        pot.UpdateAmount(0);
    }

    /// <summary>
    /// Arguments come in the order passed to the tween: the panel first, then the player info. The
    /// panel then shows the player's final stack.
    /// </summary>
    private void OnTweenChipsToWinnerCompleted(params object[] args)
    {
        PokerPlayerInfo _playerInfo = (PokerPlayerInfo)args[1];
        PlayerInfoPanel _playerPanel = (PlayerInfoPanel)args[0];

        _playerPanel.UpdateChips(_playerInfo.Stack, true);
    }

    /// <summary>
    /// Spawns a temporary chip stack with the given amount. After 1 s it moves to a point 0.4 units
    /// above the seat's position and is destroyed when the move ends.
    /// </summary>
    private void ShowWonChips(long chips, int seatIndex)
    {
        var chipPrefab = Resources.Load("ChipBet") as GameObject;
        var newChips = Instantiate(chipPrefab);
        newChips.transform.SetParent(playersPanel.transform, false);
        newChips.transform.position = new Vector3(0f, 1.4f, 0f);
        newChips.transform.SetAsLastSibling();

        ChipBet chipBet = newChips.GetComponent<ChipBet>();
        chipBet.UpdateAmount(chips);

        Vector3 movePos = tablePositions.GetPlayerPos(seatIndex);
        movePos.y += 0.4f;
        newChips.transform.DOMove(movePos, 1f).SetDelay(1f)
            .OnComplete(() =>
            {
                Destroy(newChips);
            });
    }

    /// <summary>
    /// Clears the table for a new hand. Players still listed are reset with their current stacks,
    /// and all bet stacks and the five table cards are hidden. Removing busted players and adding
    /// new ones is left to the coroutine.
    /// </summary>
    private void ShowNewRound(PokerGameData gameData)
    {
        PokerEventHandler.Hold();

        List<PlayerInfoPanel> busted = new List<PlayerInfoPanel>();

        //Hide and remove busted players
        for (int i = _playerPanels.Count - 1; i >= 0; i--)
        {
            PlayerInfoPanel playerInfoPanel = _playerPanels[i];
            if (!IsPlayerStillPlaying(gameData.Players, playerInfoPanel.playerId))
            {
                busted.Add(playerInfoPanel);
            }
            else
            {
                playerInfoPanel.ResetForNewRound();
                playerInfoPanel.UpdateState(PokerAction.NONE, 1f);
                playerInfoPanel.UpdateChips(GetPlayerChips(gameData.Players, playerInfoPanel.playerId));
            }
        }

        for (int i = 0; i < _chipBets.Count; i++)
        {
            _chipBets[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < 5; i++)
        {
            //HIDE ALL CARDS
            tableCards.HideCard(i);
        }

        _highestBet = 0;
        wonText.HideAllText();
        StartCoroutine(NewRoundRoutineContinue(busted, gameData));
    }

    /// <summary>
    /// Shows the skip notice first when the finished hand was skipped, and then clears the skip
    /// flag. Busted panels are then removed, new players are seated, the game is released, and a
    /// blinds banner is shown if needed.
    /// </summary>
    private IEnumerator NewRoundRoutineContinue(List<PlayerInfoPanel> bustedPlayers, PokerGameData gameData)
    {
        if(_skipRound)
        {
            PokerNotifications.Instance.ShowNotification(PokerNotificationType.SkipRound);
            yield return new WaitForSeconds(1.9f);
        }

        _skipRound = false;

        if (bustedPlayers.Count > 0)
        {
            for (int i = 0; i < bustedPlayers.Count; i++)
            {
                bustedPlayers[i].HideAndDestroy(1f);
                _playerPanels.Remove(bustedPlayers[i]);
            }

            yield return new WaitForSeconds(1.5f);
        }

        // New players appear 0.5 s apart. With two players, the delays are 0.5 s and 1.0 s, and
        // the wait of lastDelay + 0.5 = 1.5 s lets both finish.
        if (gameData.AddedPlayers.Count > 0)
        {
            float lastDelay = 0;
            for (int i = 0; i < gameData.AddedPlayers.Count; i++)
            {
                PokerPlayerInfo newPlayerInfo = gameData.AddedPlayers[i];
                Vector2 pos = tablePositions.GetPlayerPos(newPlayerInfo.SeatIndex);

                var playerPrefab = Resources.Load("Player") as GameObject;
                var playerPanel = Instantiate(playerPrefab);

                playerPanel.transform.SetParent(playersPanel.transform, false);
                playerPanel.transform.SetAsFirstSibling();
                playerPanel.GetComponent<RectTransform>().anchoredPosition = pos;
                playerPanel.name = "Player " + newPlayerInfo.Name;

                var pokerPlayerInfoPanel = playerPanel.GetComponent<PlayerInfoPanel>();
                pokerPlayerInfoPanel.InitWithDelay(0.5f + lastDelay, newPlayerInfo);
                _playerPanels.Add(pokerPlayerInfoPanel);
                lastDelay += 0.5f;
                var chips = GetChipBetBySeatIndex(newPlayerInfo.SeatIndex);

                // A ChipBet for the seat is created only when no entry already uses that seat
                // index.
                if (chips == null)
                {
                    var chipsPrefab = Resources.Load("ChipBet") as GameObject;
                    var newChips = Instantiate(chipsPrefab);

                    newChips.transform.SetParent(playersPanel.transform, false);
                    newChips.transform.SetAsLastSibling();
                    newChips.GetComponent<RectTransform>().anchoredPosition = tablePositions.GetChipsPosition(newPlayerInfo.SeatIndex);
                    newChips.SetActive(false);

                    ChipBet chipComponent = newChips.GetComponent<ChipBet>();
                    chipComponent.seatIndex = newPlayerInfo.SeatIndex;
                    _chipBets.Add(chipComponent);
                }
            }

            yield return new WaitForSeconds(lastDelay + 0.5f);
        }

        // Continue comes before the blinds banner, so play resumes while the banner scales in,
        // holds for 1.5 s and scales out.
        PokerEventHandler.Continue();
        if (gameData.blindsIncreased)
        {
            blindsIncreasedText.text = LanguageManager.GetText("BLINDS_INCREASED").ToUpper() + " \n $" + gameData.smallBlindAmount + " / $" + gameData.bigBlindAmount;
            blindsIncreasedText.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(1.5f);
            blindsIncreasedText.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        }
    }

    /// <summary>
    /// Linear search by player id. An empty list returns false.
    /// </summary>
    private bool IsPlayerStillPlaying(List<PokerPlayerInfo> players, int playerId)
    {
        int count = players.Count;
        for (int i = 0; i < count; i++)
        {
            if (playerId == players[i].PlayerId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stack of the matching player, or 0 when the id is not in the list.
    /// </summary>
    private long GetPlayerChips(List<PokerPlayerInfo> players, int playerId)
    {
        int count = players.Count;
        for (int i = 0; i < count; i++)
        {
            if (playerId == players[i].PlayerId)
            {
                return players[i].Stack;
            }
        }
        return 0;
    }

    private void AddPlayersToTable(List<PokerPlayerInfo> newPlayers)
    {
        StartCoroutine(AddPlayersToTableRoutine(newPlayers));
    }

    /// <summary>
    /// For each new player, takes the first panel whose player has left the game and whose name
    /// differs from prevPlayer. It reinitialises that panel for the newcomer and gives the newcomer
    /// that panel's seat index.
    /// </summary>
    private IEnumerator AddPlayersToTableRoutine(List<PokerPlayerInfo> newPlayers)
    {
        PokerEventHandler.Hold();

        for (int i = 0; i < newPlayers.Count; i++)
        {
            PokerPlayerInfo newPlayer = newPlayers[i];
            for (int j = 0; j < _playerPanels.Count; j++)
            {
                PlayerInfoPanel panel = _playerPanels[j];
                if (!IsPlayerStillPlaying(_pokerGameData.Players, panel.playerId) && prevPlayer != panel.playerName.text)
                {
                    int prevSeatIndex = panel.seatIndex;
                    prevPlayer = panel.playerName.text;
                    panel.ResetForNewRound();
                    panel.InitWithDelay(1f, newPlayer);
                    yield return new WaitForSeconds(1f);

                    panel.seatIndex = prevSeatIndex;
                    newPlayer.SeatIndex = prevSeatIndex;
                    break;
                }
            }
        }

        PokerEventHandler.Continue();
    }

    /// <summary>
    /// The first panel in the seat lookups wins. Null is returned when no panel or chip stack has
    /// that seat, and callers such as ShowBettingAction use the result without checking.
    /// </summary>
    private PlayerInfoPanel GetPanelBySeatIndex(int seatIndex)
    {
        int count = _playerPanels.Count;
        for (int i = 0; i < count; i++)
        {
            if (seatIndex == _playerPanels[i].seatIndex)
            {
                return _playerPanels[i];
            }
        }
        return null;
    }

    private PlayerInfoPanel GetPanelByPlayerId(int playerId)
    {
        int count = _playerPanels.Count;
        for (int i = 0; i < count; i++)
        {
            if (playerId == _playerPanels[i].playerId)
            {
                return _playerPanels[i];
            }
        }
        return null;
    }

    private ChipBet GetChipBetBySeatIndex(int seatIndex)
    {
        int count = _chipBets.Count;
        for (int i = 0; i < count; i++)
        {
            if (seatIndex == _chipBets[i].seatIndex)
            {
                return _chipBets[i];
            }

        }
        return null;
    }

    /// <summary>
    /// Finds the controller in the scene on first use and caches it.
    /// </summary>
    private PokerController GetPokerController()
    {
        if (_pokerController == null)
        {
            _pokerController = GameObject.FindObjectOfType<PokerController>();
        }
        return _pokerController;
    }

    /// <summary>
    /// Only clears the chip stacks' fiche visuals. Panels and table cards are left as they are.
    /// </summary>
    private void ShowEndGame(List<PokerPlayerInfo> players, bool leftTable)
    {
        Debug.Log("PokerView: ShowEndGame " + players.Count);
        for (int i = 0; i < _chipBets.Count; i++)
        {
            _chipBets[i].ClearFicheStacks();
        }
    }

    /// <summary>
    /// Maps the controller's speed s to 1 + (s − 1)·0.25. For example, s = 3 gives mSpeed = 1.5, so
    /// a 0.6 s tween takes 0.4 s.
    /// </summary>
    private void UpdateSpeed()
    {
        mSpeed = 1 + (PokerController.Instance.GetSpeed() - 1) * 0.25f;
    }

    /// <summary>
    /// Makes the table skip animation steps until the next hand's new-round routine clears the
    /// flag.
    /// </summary>
    private void OnSkipRound()
    {
        _skipRound = true;
    }

    public void ExitMatch()
    {
        MenuManager.Instance.Show<LeavePokerMenu>();
    }

    /// <summary>
    /// Both force methods end the game through the controller. The arguments 3 and 4 are passed
    /// through unchanged.
    /// </summary>
    public void ForceWin()
    {
        GetPokerController().ForceEndPokerGame(3);
    }

    public void ForceLose()
    {
        GetPokerController().ForceEndPokerGame(4);
    }

    /// <summary>
    /// Turns every opponent's cards face up, whether or not they have folded.
    /// </summary>
    public void ShowPlayerCards()
    {
        int count = _playerPanels.Count;

        for (int i = 0; i < count; i++)
        {
            PlayerInfoPanel playerInfoPanel = _playerPanels[i];

            if (playerInfoPanel.playerId != PlayerManager.Instance.UserInfo.PlayerId)
            {
                playerInfoPanel.ShowCardsFront();
            }
        }
    }
    
    /// <summary>
    /// Doubles the speed and wraps back to 0.25 once it passes 4, giving the cycle 0.25, 0.5, 1, 2,
    /// 4. The value is sent to the controller, and a later UpdateSpeed will replace it with the
    /// controller's mapping.
    /// </summary>
    public void PokerSpeedToggle()
    {
        mSpeed = mSpeed * 2;
        if (mSpeed > 4)
        {
            mSpeed = 0.25f;
        }
        
        SpeedButtonText.text = "Speed" + mSpeed + "x";
        PokerController.Instance.SetSpeed(mSpeed, true);
    }
}
