/*
 * Runs blackjack at one table as a state machine in which ChangeState saves the shared mGameData
 * and mCardData and then sends control to one handler per state. Most handlers move straight on
 * with their own ChangeState call, so several states can chain inside one call. The chain stops at
 * Betting, at a hand waiting for a decision, or at Bankrupt. BlackjackEventHandler events for bets
 * and hand actions then pick the flow up again. Hold and Continue events can hold back one
 * transition and replay it later. Human players' chips change only through ApplyBet when betting
 * and ApplyWonChips when a round is paid out.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlackjackEngine : MonoBehaviour
{
    /// <summary>
    /// Shared round state that every handler reads and changes; it is replaced as a whole when
    /// resuming from a save and on Reset.
    /// </summary>
    [SerializeField] public BlackjackGameData mGameData = new BlackjackGameData();
    /// <summary>
    /// Holds the shuffled shoe and works out hand values; it is swapped for the saved card data on
    /// resume.
    /// </summary>
    private BlackjackCardData mCardData = new BlackjackCardData();

    /// <summary>
    /// Set on the first StartBlackjack call and cleared only by Reset, so later starts return
    /// early.
    /// </summary>
    private bool mStartedEngine = false;
    /// <summary>
    /// Once true, ChangeState ignores every transition.
    /// </summary>
    private bool mStoppedEngine = false;
    private bool mStartedFromSave = false;
    /// <summary>
    /// When resuming a save taken in EndRound, this stops HandleEndRound from crediting chips or
    /// raising the round-end game event; NewRound clears it.
    /// </summary>
    private bool mStartedFromEndRound = false;
    /// <summary>
    /// Chip value of the first betting amount; a user below it counts as bankrupt.
    /// </summary>
    private int mMinimalBet = 0;

    /// <summary>
    /// Deck count passed to ShuffleDecks at engine start and again at every new round.
    /// </summary>
    private const int DECK_AMOUNT = 4;

    /// <summary>
    /// Set by the Hold event; the next ChangeState or HandlePlayHands call stores its target in
    /// mContinueState instead of running it, and clears this flag.
    /// </summary>
    private bool mForceHold = false;
    private BlackjackState mContinueState;

    private void Awake()
    {
    }

    /// <summary>
    /// Logs only outside release builds.
    /// </summary>
    private void DebugLog(string msg)
    {
        if (!GameManager.Instance.releaseBuild)
        {
            Debug.Log(msg);
        }
    }

    /// <summary>
    /// Subscribes to the engine's events before entering any state, because the states that wait
    /// for input depend on these handlers to move on.
    /// </summary>
    public void StartBlackjack(BlackjackSaveData saveData = null)
    {
        if (mStartedEngine)
            return;

        mStartedEngine = true;
        mStoppedEngine = false;


        BlackjackEventHandler.ContinueEvent += HandleContinue;
        BlackjackEventHandler.HoldEvent += HandleHold;
        BlackjackEventHandler.BlackjackPlayerBetEvent += HandleBetAction;
        BlackjackEventHandler.BlackjackPlayerActionEvent += HandlePlayHandAction;
        GameEvents.OnUserChipsChanged += OnUserChipsChanged;

        List<int> bettingAmounts;

        // Uses the room's betting amounts when it has any; otherwise falls back to a fixed default
        // list, whose first entry sets the minimal bet.
        if (Singleton<BlackJackManager>.Instance.CurrentBlackjackInfo != null && Singleton<BlackJackManager>.Instance.CurrentBlackjackInfo.bettingAmounts.Count > 0)
        {
            bettingAmounts = Singleton<BlackJackManager>.Instance.CurrentBlackjackInfo.bettingAmounts;
        }
        else
        {
            bettingAmounts = new List<int> { 0, 1, 2, 3 };
        }

        mMinimalBet = FicheManager.Instance.GetFicheValue(bettingAmounts[0]);


        // On resume, StartRoom is told the data came from a save and the saved state is entered
        // directly, so StartEngine and AddPlayers (shuffling and seating) are skipped.
        if (saveData != null)
        {
            mStartedFromSave = true;
            mGameData = saveData.gameData;
            mCardData = saveData.cardData;

            if (mGameData.State == BlackjackState.EndRound)
            {
                mStartedFromEndRound = true;
            }

            BlackjackEventHandler.StartRoom(mGameData, true);
            ChangeState(mGameData.State);
        }
        else
        {
            ChangeState(BlackjackState.StartEngine);
        }
    }

    /// <summary>
    /// mGameData.State is written before the hold check, so a held transition is still recorded as
    /// the current state, though it is neither saved nor run.
    /// </summary>
    void ChangeState(BlackjackState state)
    {
        if (mStoppedEngine)
        {
            return;
        }

        mGameData.State = state;

        if (mForceHold)
        {
            mContinueState = state;
            mForceHold = false;
            return;
        }
        else
        {
            // Every state except StopEngine is saved before its handler runs, so a resumed save
            // re-enters that handler from its start.
            if (state != BlackjackState.StopEngine)
            {
                BlackjackEventHandler.SaveGame(mGameData, mCardData);
            }

            switch (state)
            {
                case BlackjackState.StartEngine:
                    HandleStart();
                    break;

                case BlackjackState.AddPlayers:
                    HandleAddPlayers();
                    break;

                case BlackjackState.NewRound:
                    HandleNewRound();
                    break;

                case BlackjackState.Betting:
                    HandleBetting();
                    break;

                case BlackjackState.DealCards:
                    HandleDealCards();
                    break;

                case BlackjackState.PlayHands:
                    HandlePlayHands();
                    break;

                case BlackjackState.PlayDealerHand:
                    HandlePlayDealerHand();
                    break;

                case BlackjackState.EndRound:
                    HandleEndRound();
                    break;

                case BlackjackState.EndGame:
                    HandleEndGame();
                    break;

                case BlackjackState.StopEngine:
                    HandleStopEngine();
                    break;
                case BlackjackState.Bankrupt:
                    HandleBankrupt();
                    break;
            }
        }
    }

    #region StateMachine
    /// <summary>
    /// Builds a new dealer, loads the players from PlayerManager, shuffles, announces the room and
    /// moves on to seating.
    /// </summary>
    private void HandleStart()
    {
        DebugLog("#### Starting the Blackjack Engine! ####");

        mGameData.DealerInfo = new BlackjackPlayerInfo();
        mGameData.TotalPlayers = PlayerManager.Instance.GetBlackjackPlayers();

        mCardData.ShuffleDecks(DECK_AMOUNT);
        BlackjackEventHandler.StartRoom(mGameData, mStartedFromSave);

        ChangeState(BlackjackState.AddPlayers);
    }

    private void HandleAddPlayers()
    {
        // Players is a new list but holds the same player objects as TotalPlayers, each put in
        // seat index 0.
        mGameData.Players = new List<BlackjackPlayerInfo>();
        for (int i = 0; i < mGameData.TotalPlayers.Count; i++)
        {
            mGameData.TotalPlayers[i].SeatIndex = 0;
            mGameData.Players.Add(mGameData.TotalPlayers[i]);
        }

        BlackjackEventHandler.AddPlayers(mGameData);
        ChangeState(BlackjackState.NewRound);
    }

    /// <summary>
    /// Resets the turn pointers, reshuffles the full shoe, clears all hands and the saved bet
    /// chips, and ends the resume flags, so nothing carries over from the previous round.
    /// </summary>
    private void HandleNewRound()
    {
        DebugLog("#### Starting new round! ####");
        mGameData.CurrentHandTurn = 0;
        mGameData.CurrentPlayersTurn = 0;
        mCardData.ShuffleDecks(DECK_AMOUNT);

        mGameData.DealerInfo.Hands = new List<BlackjackHandInfo>();
        mGameData.BetChipValues = null;

        mStartedFromSave = false;
        mStartedFromEndRound = false;


        for (int i = 0; i < mGameData.Players.Count; i++)
        {
            mGameData.Players[i].WonChips = 0;
            mGameData.Players[i].Hands = new List<BlackjackHandInfo>();
            mGameData.Players[i].Hands.Add(new BlackjackHandInfo());
            // Checks the local user's balance rather than the current player's, so it gives the
            // same answer for every player; when it fails, the engine goes to Bankrupt without
            // announcing a new round.
            if (CheckPlayerBankrupt(PlayerManager.Instance.UserChips))
            {
                ChangeState(BlackjackState.Bankrupt);
                return;
            }
        }

        BlackjackEventHandler.NewRound(mGameData);
        ChangeState(BlackjackState.Betting);
    }

    /// <summary>
    /// Example with mMinimalBet 100: 99 chips is bankrupt and 100 is not. The zero check also
    /// catches an empty balance when the minimal bet is 0.
    /// </summary>
    private bool CheckPlayerBankrupt(long userChips)
    {
        if (userChips == 0 || userChips < mMinimalBet)
            return true;
        else
            return false;
    }

    private bool CheckEnoughChips(long userChips, long minChips)
    {
        // An exact match counts as enough.
        return (userChips >= minChips);
    }

    /// <summary>
    /// Only raises the notice; the engine stays in Bankrupt until OnUserChipsChanged sees enough
    /// chips.
    /// </summary>
    private void HandleBankrupt()
    {
        BlackjackEventHandler.Bankrupt();
    }

    /// <summary>
    /// Ignores the event arguments and rereads UserChips; it restarts with NewRound only while the
    /// engine is in Bankrupt and the balance has reached the minimal bet.
    /// </summary>
    private void OnUserChipsChanged(long arg1, long arg2)
    {
        if (mGameData.State == BlackjackState.Bankrupt)
        {
            if (!CheckPlayerBankrupt(PlayerManager.Instance.UserChips))
            {
                ChangeState(BlackjackState.NewRound);
            }
        }
    }

    private void HandleBetting()
    {
        // Only player 0's first hand is offered a bet; the engine then waits for
        // BlackjackPlayerBetEvent.
        BlackjackEventHandler.WaitingForBet(mGameData.Players[0].Hands[0], mGameData.Players[0], mGameData);
    }

    /// <summary>
    /// playerId is used directly as an index into Players. BetChipValues is rebuilt on every call,
    /// so it holds only the latest bet's chip breakdown.
    /// </summary>
    private void HandleBetAction(int playerId, long bet, List<List<int>> chipValues)
    {
        DebugLog("#### HandleBetAction; playerId:" + playerId + ", bet:" + bet + ", mGameData.Players.Count:" + mGameData.Players.Count + " ####");

        mGameData.Players[playerId].Hands[0].Bet = bet;
        mGameData.BetChipValues = new List<ListWrapper>();
        for (int i = 0; i < chipValues.Count; i++)
        {
            mGameData.BetChipValues.Add(new ListWrapper(chipValues[i]));
        }

        if (mGameData.Players[playerId].IsHuman)
        {
            // Human bets are taken from the balance at once; payouts in HandleEndRound therefore
            // include the stake.
            ApplyBet(bet);
        }

        // Check if all Players have placed a bet
        bool allPlacedBet = true;
        // Dealing waits until every player's first hand has a nonzero bet; a bet of 0 keeps the
        // table in Betting.
        for (int i = 0; i < mGameData.Players.Count; i++)
        {
            if (mGameData.Players[i].Hands[0].Bet == 0)
            {
                allPlacedBet = false;
                break;
            }
        }

        BlackjackEventHandler.PlayerBetAction(mGameData.Players[playerId].Hands[0], mGameData.Players[playerId]);
        if (allPlacedBet)
        {
            ChangeState(BlackjackState.DealCards);
        }
    }

    private void HandleDealCards()
    {
        int playersWithOutBlackjackCount = 0;

        for (int i = 0; i < mGameData.Players.Count; i++)
        {
            DebugLog("Set Player Hand");
            BlackjackHandInfo handInfo = mGameData.Players[i].Hands[0];
            // A HighValue of 21 straight after the deal marks a natural, and that hand is skipped
            // later in HandlePlayHands.
            handInfo.AddCards(mCardData.GetPlayerCards());

            handInfo.SetHandValue(mCardData.GetHandValue(handInfo.Cards));

            // Blackjack --> End the players turn
            if (handInfo.HighValue == 21)
            {
                handInfo.Blackjack = true;
            }
            else
            {
                playersWithOutBlackjackCount++;
            }
        }

        DebugLog("Set Dealer Hand");
        BlackjackHandInfo dealerHandInfo = new BlackjackHandInfo(mCardData.GetPlayerCards());

        // one card is hidden
        dealerHandInfo.SetHandValue(mCardData.GetHandValue(dealerHandInfo.Cards.GetRange(0, 1)));
        dealerHandInfo.HandValues.Add(dealerHandInfo.HighValue);


        mGameData.DealerInfo.Hands.Add(dealerHandInfo);

        BlackjackEventHandler.DealCards(mGameData);

        // If every player has a natural, no one has a decision to make, so play goes straight to
        // the dealer.
        if (playersWithOutBlackjackCount == 0)
        {
            ChangeState(BlackjackState.PlayDealerHand);
        }
        else
        {
            ChangeState(BlackjackState.PlayHands);
        }
    }

    /// <summary>
    /// SetNextTurn and the HIT and SPLIT actions call this directly, not through ChangeState, so it
    /// carries its own hold check. A held call parks PlayHands, and Continue resumes at the turn
    /// pointers still stored in mGameData.
    /// </summary>
    private void HandlePlayHands()
    {

        if (mForceHold)
        {
            mContinueState = BlackjackState.PlayHands;
            mForceHold = false;
            return;
        }
         
        BlackjackPlayerInfo player = mGameData.Players[mGameData.CurrentPlayersTurn];
        BlackjackHandInfo hand = player.Hands[mGameData.CurrentHandTurn];
        hand.AddedCards = new List<CardInfo>();

        // Blackjack hand --> Set next turn
        if (hand.Blackjack)
        {
            SetNextTurn();
            return;
        }

        // Hand was split with value 1, only one additional cards dealt --> Stand
        if (hand.Split && hand.Cards[0].Value == 1)
        {
            hand.LastAction = BlackjackAction.STAND;
            SetNextTurn();
            return;
        }

        List<BlackjackAction> availableActions = new List<BlackjackAction>();
        // Humans and Bots:
        if (hand.LowValue < 21)
        {
            DebugLog("HandlePlayHands; AskPlayerAction");

            availableActions.Add(BlackjackAction.HIT);
            availableActions.Add(BlackjackAction.STAND);

            if (hand.LastAction == BlackjackAction.NONE || hand.LastAction == BlackjackAction.SPLIT)
            {
                availableActions.Add(BlackjackAction.DOUBLE);
            }

            if (hand.LastAction == BlackjackAction.NONE || hand.LastAction == BlackjackAction.SPLIT)
            {
                if (hand.Splittable && player.Hands.Count < 4)
                {
                    availableActions.Add(BlackjackAction.SPLIT);
                }
            }

            player.AvailableActions = availableActions;

            // Saved just before waiting for input, so a resume lands on this same decision.
            BlackjackEventHandler.SaveGame(mGameData, mCardData);
            BlackjackEventHandler.WaitingForHandAction(availableActions, hand, player, mGameData);
        }
        // yeay! 21 points!
        else if (hand.LowValue == 21)
        {
            DebugLog("HandlePlayHands; 21!");
            hand.LastAction = BlackjackAction.STAND;
            SetNextTurn();
        }
        // ouch - you lost:
        else
        {
            DebugLog("HandlePlayHands; " + hand.LowValue + " :'(");
            hand.Result = BlackjackResult.LOST;
            SetNextTurn();
        }
    }

    /// <summary>
    /// playerId is only logged; the hand that acts is taken from the current turn pointers.
    /// </summary>
    private void HandlePlayHandAction(int playerId, BlackjackAction action)
    {
        DebugLog("HandlePlayHandAction; playerId:" + playerId + ", action:" + action);

        BlackjackPlayerInfo player = mGameData.Players[mGameData.CurrentPlayersTurn];
        BlackjackHandInfo hand = player.Hands[mGameData.CurrentHandTurn];

        hand.LastAction = action;
        switch (action)
        {
            case BlackjackAction.HIT:
                {
                    hand.AddCard(mCardData.GetCard());
                    hand.SetHandValue(mCardData.GetHandValue(hand.Cards));
                    BlackjackEventHandler.PlayerHandAction(hand, player, mGameData);
                    BlackjackEventHandler.SaveGame(mGameData, mCardData);
                    // After a hit, HandlePlayHands works out what comes next: another decision, an
                    // automatic stand at 21, or a bust.
                    HandlePlayHands();
                    break;
                }
            case BlackjackAction.STAND:
                {
                    BlackjackEventHandler.SaveGame(mGameData, mCardData);
                    SetNextTurn();
                    break;
                }
            case BlackjackAction.DOUBLE:
                {
                    // The human is charged the original bet a second time before it doubles: a bet
                    // of 50 costs 50 more and Bet becomes 100. Exactly one card is drawn, then the
                    // turn ends as a stand, or as LOST above 21.
                    if (player.IsHuman)
                    {
                        ApplyBet(hand.Bet);
                    }
                    hand.Bet *= 2;
                    hand.Doubled = true;
                    hand.AddCard(mCardData.GetCard());
                    hand.SetHandValue(mCardData.GetHandValue(hand.Cards));

                    BlackjackEventHandler.PlayerHandAction(hand, player, mGameData);
                    if (hand.LowValue < 22)
                    {
                        hand.LastAction = BlackjackAction.STAND;
                    }
                    else
                    {
                        hand.Result = BlackjackResult.LOST;
                    }
                    BlackjackEventHandler.SaveGame(mGameData, mCardData);
                    SetNextTurn();
                    break;
                }
            case BlackjackAction.SPLIT:
                {
                    // The card taken off by RemoveCard starts a new hand right after the current
                    // one. Both hands get a fresh card and the same bet, and a human pays that bet
                    // once more. Play goes on with the current hand; SetNextTurn reaches the new
                    // one next.
                    CardInfo card = hand.RemoveCard();
                    hand.Split = true;
                    hand.AddCard(mCardData.GetCard());
                    hand.SetHandValue(mCardData.GetHandValue(hand.Cards));

                    BlackjackHandInfo newHand = new BlackjackHandInfo(new List<CardInfo> { card, mCardData.GetCard() });
                    newHand.Bet = hand.Bet;
                    newHand.Split = true;
                    newHand.SetHandValue(mCardData.GetHandValue(newHand.Cards));

                    player.Hands.Insert(mGameData.CurrentHandTurn + 1, newHand);

                    if (player.IsHuman)
                    {
                        ApplyBet(hand.Bet);
                    }

                    BlackjackEventHandler.PlayerHandAction(hand, player, mGameData);
                    BlackjackEventHandler.SaveGame(mGameData, mCardData);
                    HandlePlayHands();
                    break;
                }
        }
    }

    /// <summary>
    /// Takes the chips from the user's balance and reports the spend as a blackjack buy-in.
    /// </summary>
    private void ApplyBet(long bet)
    {
        PlayerManager.Instance.UserChips -= bet;
        GameEvents.Sink(SinkType.BUYIN_BLACKJACK, ShopProductCurrencyType.CHIPS, (int)bet);
    }

    /// <summary>
    /// Moves to the next hand, then to the next player once the hands run out. Example: with player
    /// 0 holding 2 hands and CurrentHandTurn at 1, the turn becomes hand 0 of player 1. Past the
    /// last player, the dealer plays.
    /// </summary>
    private void SetNextTurn()
    {
        DebugLog("#### SetNextTurn ####");
        mGameData.CurrentHandTurn += 1;

        if (mGameData.CurrentHandTurn >= mGameData.Players[mGameData.CurrentPlayersTurn].Hands.Count)
        {
            mGameData.CurrentHandTurn = 0;
            mGameData.CurrentPlayersTurn += 1;
        }

        if (mGameData.CurrentPlayersTurn >= mGameData.Players.Count)
        {
            ChangeState(BlackjackState.PlayDealerHand);
        }
        else
        {
            HandlePlayHands();
        }
    }

    /// <summary>
    /// The scan only sets two table-wide flags, so each player's inner loop can stop at the first
    /// match. If every hand busted, the dealer neither reveals nor draws, and the LOST results
    /// stand.
    /// </summary>
    private void HandlePlayDealerHand()
    {
        DebugLog("#### Play Dealer's hand ####");

        bool anyPlayerStood = false;
        bool anyPlayerHadBlackjack = false;

        // Evaluate hands:
        for (int p = 0; p < mGameData.Players.Count; p++)
        {
            for (int h = 0; h < mGameData.Players[p].Hands.Count; h++)
            {
                if (mGameData.Players[p].Hands[h].LastAction == BlackjackAction.STAND)
                {
                    anyPlayerStood = true;
                    break;
                }
                else if (mGameData.Players[p].Hands[h].Blackjack)
                {
                    anyPlayerHadBlackjack = true;
                    break;
                }
            }
        }

        if (anyPlayerStood || anyPlayerHadBlackjack)
        {
            BlackjackHandInfo dealerHand = mGameData.DealerInfo.Hands[0];
            // The dealer's full value, with the hidden card included, is appended to HandValues
            // before any draw.
            dealerHand.SetHandValue(mCardData.GetHandValue(dealerHand.Cards));
            dealerHand.HandValues.Add(dealerHand.HighValue);

            // A dealer natural pushes every player natural and makes every other hand LOST,
            // including hands that stood.
            if (dealerHand.HighValue == 21)
            {
                DebugLog("HandlePlayDealerHand; blackjack!");
                dealerHand.Blackjack = true;

                for (int h2 = 0; h2 < mGameData.Players.Count; h2++)
                {
                    for (int h = 0; h < mGameData.Players[h2].Hands.Count; h++)
                    {
                        if (mGameData.Players[h2].Hands[h].Blackjack)
                        {
                            mGameData.Players[h2].Hands[h].Result = BlackjackResult.PUSH;
                        }
                        else
                        {
                            mGameData.Players[h2].Hands[h].Result = BlackjackResult.LOST;
                        }
                    }
                }
            }
            else if (anyPlayerStood)
            {
                //hit until 17 then stand
                while (dealerHand.HighValue < 17)
                {
                    DebugLog("HandlePlayDealerHand hand.HighValue:" + dealerHand.HighValue);
                    dealerHand.AddCard(mCardData.GetCard());
                    dealerHand.SetHandValue(mCardData.GetHandValue(dealerHand.Cards));
                    dealerHand.HandValues.Add(dealerHand.HighValue);
                }

                DebugLog("HandlePlayDealerHand; value:" + dealerHand.HighValue);
                // When the dealer busts, every hand that stood wins, and busted hands stay LOST.
                if (dealerHand.HighValue > 21)
                {
                    // All standing players win! :D
                    for (int p = 0; p < mGameData.Players.Count; p++)
                    {
                        for (int h = 0; h < mGameData.Players[p].Hands.Count; h++)
                        {
                            if (mGameData.Players[p].Hands[h].LastAction == BlackjackAction.STAND)
                            {
                                mGameData.Players[p].Hands[h].Result = BlackjackResult.WON;
                            }
                        }
                    }
                }
                else
                {
                    DebugLog("HandlePlayDealerHand; compare to player hands; value:" + dealerHand.HighValue);

                    // Dealer stands, evaluate the other hands in comparison:
                    for (int p = 0; p < mGameData.Players.Count; p++)
                    {
                        for (int h = 0; h < mGameData.Players[p].Hands.Count; h++)
                        {
                            if (mGameData.Players[p].Hands[h].LastAction == BlackjackAction.STAND)
                            {
                                if (mGameData.Players[p].Hands[h].HighValue > dealerHand.HighValue)
                                {
                                    mGameData.Players[p].Hands[h].Result = BlackjackResult.WON;
                                }
                                // note: player already won with a blackjack!
                                else if (mGameData.Players[p].Hands[h].HighValue == dealerHand.HighValue)
                                {
                                    mGameData.Players[p].Hands[h].Result = BlackjackResult.PUSH;
                                }
                                else
                                {
                                    mGameData.Players[p].Hands[h].Result = BlackjackResult.LOST;
                                }
                            }
                        }
                    }
                }

                // Blackjack hands beat any dealer total that is not a natural.
                for (int p = 0; p < mGameData.Players.Count; p++)
                {
                    for (int h = 0; h < mGameData.Players[p].Hands.Count; h++)
                    {
                        if (mGameData.Players[p].Hands[h].Blackjack)
                        {
                            mGameData.Players[p].Hands[h].Result = BlackjackResult.WON;
                        }
                    }
                }
            }
            // Players had blackjack
            else
            {
                DebugLog("HandlePlayDealerHand; player blackjack;");
                for (int p = 0; p < mGameData.Players.Count; p++)
                {
                    for (int h = 0; h < mGameData.Players[p].Hands.Count; h++)
                    {
                        if (mGameData.Players[p].Hands[h].Blackjack)
                        {
                            mGameData.Players[p].Hands[h].Result = BlackjackResult.WON;
                        }
                    }
                }
            }
        }
        // Every path ends the round, including the one where all hands busted.
        ChangeState(BlackjackState.EndRound);
    }

    /// <summary>
    /// Payouts are returned totals that include the stake, because bets were taken when placed.
    /// Example: a bet of 100 pays 250 for a winning natural, 200 for a plain win, 100 for a push
    /// and 0 for a loss. A natural's payout is cut to a whole number, so a bet of 5 pays 12.
    /// </summary>
    private void HandleEndRound()
    {
        List<int> roundsResult = new List<int>();

        // calculate won chips for each player after each round
        for (int p = 0; p < mGameData.Players.Count; p++)
        {
            for (int h = 0; h < mGameData.Players[p].Hands.Count; h++)
            {
                BlackjackPlayerInfo player = mGameData.Players[p];
                BlackjackHandInfo hand = mGameData.Players[p].Hands[h];
                long wonChips = 0;

                if (hand.Result == BlackjackResult.WON && hand.Blackjack)
                {
                    wonChips = (int)(hand.Bet * 1.5f + hand.Bet);
                    if (player.IsHuman)
                    {
                        // roundsResult gets +1, 0 or -1 for each human hand, in turn order; a hand
                        // with none of these results adds nothing.
                        roundsResult.Add(1);
                    }
                }
                else if (hand.Result == BlackjackResult.WON)
                {
                    wonChips = hand.Bet * 2;
                    if (player.IsHuman)
                    {
                        roundsResult.Add(1);
                    }
                }
                else if (hand.Result == BlackjackResult.PUSH)
                {
                    wonChips = hand.Bet;
                    if (player.IsHuman)
                    {
                        roundsResult.Add(0);
                    }
                }
                else if (hand.Result == BlackjackResult.LOST)
                {
                    if (player.IsHuman)
                    {
                        roundsResult.Add(-1);
                    }
                }

                hand.WonChips = wonChips;
                player.WonChips += wonChips;

                DebugLog("wonChips:" + wonChips + ", player.IsHuman:" + player.IsHuman);

                if (player.IsHuman && !mStartedFromEndRound)
                {
                    // Skipped when resuming into EndRound, though the hand results are still
                    // computed and sent to the UI.
                    ApplyWonChips(wonChips);
                }
            }
        }
        BlackjackEventHandler.SaveGame(mGameData, mCardData);

        if (!mStartedFromEndRound)
        {
            GameEvents.BlackjackEndRound(roundsResult);
        }
        BlackjackEventHandler.EndRound(mGameData);

        // Goes straight on to the next round, which may end in Bankrupt.
        ChangeState(BlackjackState.NewRound);
    }

    private void ApplyWonChips(long wonChips)
    {
        PlayerManager.Instance.UserChips += wonChips;
        GameEvents.Source(SourceType.WIN_BLACKJACK, ShopProductCurrencyType.CHIPS, (int)wonChips);
    }

    /// <summary>
    /// Raises the end notice, then stops the engine; StopEngine is not saved.
    /// </summary>
    private void HandleEndGame()
    {
        BlackjackEventHandler.EndGame(mGameData);
        ChangeState(BlackjackState.StopEngine);
    }

    private void HandleStopEngine()
    {
        // From here on, ChangeState returns at once, so no state runs and nothing is saved.
        mStoppedEngine = true;
    }

    private void HandleHold()
    {
        // Holds back only the next transition.
        mForceHold = true;
    }

    private void HandleContinue()
    {
        // The hold flag was cleared when the state was parked, so ChangeState now saves and runs
        // it as usual.
        ChangeState(mContinueState);
    }

    /// <summary>
    /// Unsubscribes first, so no player event can reach the engine while it winds down through
    /// EndGame to StopEngine. mStartedEngine stays true, so a later StartBlackjack is ignored until
    /// Reset.
    /// </summary>
    public void StopBlackjack()
    {
        BlackjackEventHandler.ContinueEvent -= HandleContinue;
        BlackjackEventHandler.HoldEvent -= HandleHold;
        BlackjackEventHandler.BlackjackPlayerBetEvent -= HandleBetAction;
        BlackjackEventHandler.BlackjackPlayerActionEvent -= HandlePlayHandAction;
        GameEvents.OnUserChipsChanged -= OnUserChipsChanged;
        ChangeState(BlackjackState.EndGame);
    }

    /// <summary>
    /// Replaces the game and card data, clears the start flags and starts a fresh game without a
    /// save.
    /// </summary>
    public void Reset()
    {
        mGameData = new BlackjackGameData();
        mCardData = new BlackjackCardData();

        mStartedEngine = false;
        mStoppedEngine = false;
        mStartedFromSave = false;
        StartBlackjack();
    }
    #endregion

    /// <summary>
    /// Unsubscribes from the static events so a destroyed component is not called; removing a
    /// handler that is not subscribed does nothing.
    /// </summary>
    private void OnDestroy()
    {
        BlackjackEventHandler.ContinueEvent -= HandleContinue;
        BlackjackEventHandler.HoldEvent -= HandleHold;
        BlackjackEventHandler.BlackjackPlayerBetEvent -= HandleBetAction;
        BlackjackEventHandler.BlackjackPlayerActionEvent -= HandlePlayHandAction;
        GameEvents.OnUserChipsChanged -= OnUserChipsChanged;
    }
}
