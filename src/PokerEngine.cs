/*
 * Runs one Texas hold'em style tournament table, including simulated play at other tables, as a
 * Unity component driven by a coroutine state machine. changeState is the only place a state
 * begins: it waits, saves mGameData and mPokerMemory, then calls the handler for the target state.
 * Each handler does its work, raises PokerEventHandler events for listeners, and schedules the
 * next state through changeState. A hand runs NewRound, Blinds, DealPlayerCards, then Betting and
 * DealTableCards in turn, then DivideChips and EndRound, which loops back to NewRound or goes to
 * EndGame. Player decisions come back through PokerDecisionEvent into handleBettingAction, which
 * re-enters Betting. HoldEvent and ContinueEvent pause and resume the machine by parking one
 * pending state in mContinueState.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PokerEngine : MonoBehaviour
{
    /// <summary>
    /// Both StartPoker overloads replace this object, so the initial instance only matters until
    /// the first start. SerializeField lets Unity serialize the private field.
    /// </summary>
    [SerializeField]
    private PokerGameData mGameData = new PokerGameData();
    /// <summary>
    /// The state most recently entered. handleBettingAction reads it so that blinds posted during
    /// Blinds do not start the betting loop.
    /// </summary>
    private PokerState mPState;

    /// <summary>
    /// The deck for this game. A fresh start shares it through mGameData.CardData, and a resume
    /// takes it back from the saved data.
    /// </summary>
    private PokerCardData mCardData = new PokerCardData();
    private PokerHandData mHandData = new PokerHandData();
    /// <summary>
    /// Players in the order they left play: busted players at this table, then players zeroed in
    /// simulated hands. handleEndGame appends the survivors and ranks the whole list.
    /// </summary>
    private List<PokerPlayerInfo> mPlayerRankList = new List<PokerPlayerInfo>();

    /// <summary>
    /// Records every betting action per player and street. It is saved and restored alongside
    /// mGameData.
    /// </summary>
    private PokerMemory mPokerMemory = new PokerMemory();

    /// <summary>
    /// Every scheduled delay is divided by this value. With 2, a one-second pause becomes half a
    /// second. Both StartPoker overloads reload it from settings.
    /// </summary>
    public float mSpeed = 1f;

    /// <summary>
    /// Set only by handleStop. changeState checks it after its wait, so transitions already waiting
    /// are dropped once the engine stops.
    /// </summary>
    private bool mStopped;
    private bool mActivateDecisionTimer;
    private bool mHumanPlayerBusted;
    private bool mStartedFromSaveData = false;
    /// <summary>
    /// A one-shot flag. The next changeState call stores its target in mContinueState instead of
    /// running it, then clears the flag.
    /// </summary>
    private bool mForceHold = false;
    private PokerState mContinueState;
    /// <summary>
    /// Seconds elapsed in the current decision. It only advances while mActivateDecisionTimer is
    /// set.
    /// </summary>
    private float mDecisionTimer;
    private float mWaitTime;
    /// <summary>
    /// handleBetting copies this into mActivateDecisionTimer for each turn. While it is false, no
    /// automatic fold on timeout happens.
    /// </summary>
    private bool mDecisionTimerToggle;
    private bool mDebugLogToggle = false;
    /// <summary>
    /// Once set, every later changeState exits at once. Coroutines that are already waiting are
    /// ended separately by StopAllCoroutines in ForceEndPokerGame.
    /// </summary>
    private bool mForcedEndGame = false;
    private bool mSinglePlayerMode = true;
    /// <summary>
    /// 1-based finishing place that forceEndGame assigns to the first player of its list.
    /// </summary>
    private int mForcedEndPosition = 1;
    /// <summary>
    /// Set by SkipRoundEvent and cleared at each new round. It is passed to listeners with every
    /// decision request and betting action.
    /// </summary>
    private bool _skipRound = false;

    private List<PokerPlayerInfo> mTestPlayers = new List<PokerPlayerInfo>();

    /// <summary>
    /// Starts a new game from scratch with the given entrants and schedules StartEngine with no
    /// delay.
    /// </summary>
    public void StartPoker(PokerGameData _gameInfo, List<PokerPlayerInfo> _players)
    {
        DebugLog("PokerEngine StartPoker " + _players.Count);
        // reset clears the lists of the previous mGameData before that object is replaced below.
        reset();

        mGameData = _gameInfo;

        // TotalPlayers holds every entrant across all tables. handleAddPlayers later fills Players
        // with only the players seated at this table.
        mGameData.TotalPlayers = _players;

        mGameData.RoundState = RoundState.PreFlop;
        mGameData.CardData = mCardData;

        // Each start adds these four handlers again. StopPoker must run before the next start, or
        // each event would call its handler twice.
        PokerEventHandler.ContinueEvent += handleContinue;
        PokerEventHandler.HoldEvent += handleHold;
        PokerEventHandler.PokerDecisionEvent += handleBettingAction;
        PokerEventHandler.SkipRoundEvent += handleSkipRound;

        mSpeed = GameManager.Instance.LoadSettings().pokerSpeed;

        StartCoroutine(changeState(PokerState.StartEngine, 0));
    }

    /// <summary>
    /// Resumes a saved game, reusing the saved deck and memory and re-entering the saved
    /// pokerState.
    /// </summary>
    public void StartPoker(PokerGameData _savedData, PokerMemory _pokerMemory)
    {
        reset();

        mGameData = _savedData;
        mCardData = mGameData.CardData;
        mPokerMemory = _pokerMemory;

        PokerEventHandler.ContinueEvent += handleContinue;
        PokerEventHandler.HoldEvent += handleHold;
        PokerEventHandler.PokerDecisionEvent += handleBettingAction;
        PokerEventHandler.SkipRoundEvent += handleSkipRound;

        mSpeed = GameManager.Instance.LoadSettings().pokerSpeed;
        // Players who joined from other tables are reported per round only, so the saved list is
        // not carried over.
        mGameData.AddedPlayers = new List<PokerPlayerInfo>();
        DebugLog("StartPoker Save; mGameData.pokerState:" + mGameData.pokerState);
        // A save taken at NewRound simply continues. Any other saved state rebuilds the room with
        // the saved-data flag and requests a hold. Once mForceHold is set, the changeState below
        // parks the saved state in mContinueState until handleContinue replays it.
        if (mGameData.pokerState != PokerState.NewRound )
        {
            mStartedFromSaveData = true;
            PokerEventHandler.StartRoom(mGameData, mPokerMemory, mStartedFromSaveData);
            PokerEventHandler.Hold();
        }
        // The saved state's handler runs again from its start. For example, a game saved during
        // Betting offers the current player's decision again.
        StartCoroutine(changeState(mGameData.pokerState, 1));
    }

    /// <summary>
    /// Removes the four handlers and moves to StopEngine, which sets mStopped so that pending
    /// transitions end after their wait.
    /// </summary>
    public void StopPoker()
    {
        PokerEventHandler.ContinueEvent -= handleContinue;
        PokerEventHandler.HoldEvent -= handleHold;
        PokerEventHandler.PokerDecisionEvent -= handleBettingAction;
        PokerEventHandler.SkipRoundEvent -= handleSkipRound;

        // changeState skips saving for StopEngine, so the last saved state remains the one before
        // the stop.
        StartCoroutine(changeState(PokerState.StopEngine));
    }
    // GETTERS & SETTERS

    public PokerGameData PokerGameData
    {
        get
        {
            return mGameData;
        }
    }

    public PokerMemory PokerMemory
    {
        get
        {
            return mPokerMemory;
        }
    }

    /// <summary>
    /// Chooses which deck ShuffleDecks prepares at the start of each round.
    /// </summary>
    private PokerType PokerType
    {
        get
        {
            return mGameData.pokerType;
        }
    }
    //

    private void handleHold()
    {
        // Only raises the flag. The next changeState call consumes it, so a hold pauses exactly
        // one pending transition.
        mForceHold = true;
    }

    private void handleContinue()
    {
        // Runs the parked state with no delay. If no hold happened since the last park, it runs
        // the previously parked state again.
        StartCoroutine(changeState(mContinueState));
    }

    private void handleSkipRound()
    {
        // Lasts until handleNewRound clears it, so one skip request covers the rest of the current
        // hand.
        _skipRound = true;
    }

    // STATE MANAGER & HANDLERS
    private IEnumerator changeState(PokerState _changeTo, float _seconds = 0)
    {
        DebugLog("~~~~~~~~~~~~~~~~ A changeState changeTo= " + _changeTo);
        // Checked before the wait, so a forced end also drops transitions requested from handlers
        // that run afterwards.
        if (mForcedEndGame)
        {
            yield break;
        }

        DebugLog("~~~~~~~~~~~~~~~~ B changeState changeTo= " + _changeTo);
        // Example: a hold raised during Blinds makes handleBlinds' request for DealPlayerCards
        // land here. That state waits in mContinueState until ContinueEvent arrives.
        if (mForceHold)
        {
            mContinueState = _changeTo;
            mForceHold = false;
            yield break;
        }

        DebugLog("~~~~~~~~~~~~~~~~ C changeState changeTo= " + _changeTo);
        // mSinglePlayerMode starts true, and while it is true every requested delay is dropped.
        if (mSinglePlayerMode)
        {
            _seconds = 0;
        }
        // Pause before changing state
        yield return new WaitForSeconds(_seconds);
        mWaitTime = 0;
        // Checked after the wait, so a stop that arrives during a pause cancels the transition
        // that was waiting.
        if (mStopped)
        {
            yield break;
        }

        DebugLog("~~~~~~~~~~~~~~~~ D changeState changeTo= " + _changeTo);
        PokerState prevGameState = mGameData.pokerState;
        // Both fields change before saving. A resumed save therefore re-runs this state's handler
        // rather than the one before it.
        mPState = _changeTo;
        mGameData.pokerState = _changeTo;

        DebugLog("-------------------------- SAVE GAME!!");
        // Saving happens before the handler runs, so the saved data reflects the table as it was
        // when this state began.
        if (_changeTo != PokerState.StopEngine)
        {
            PokerEventHandler.SaveGame(mGameData, mPokerMemory);
        }

        switch (_changeTo)
        {
            case PokerState.StartEngine: handleStart(); break;
            case PokerState.AddPlayers: handleAddPlayers(); break;
            case PokerState.NewRound: handleNewRound(); break; // resets players, dealer button, blinds defaults and chip stacks
            case PokerState.Blinds: handleBlinds(); break; // takes out the blinds from the player cash and places it in the pot
            case PokerState.DealPlayerCards: handleDealPlayerCards(); break; // as the name says...
            case PokerState.DealTableCards: handleDealTableCards(); break; // this is a repeated method usually multiple times except for river, the flop phase has 3 cards in one go..
            case PokerState.Betting: handleBetting(); break; // just handles each players "performance"
            case PokerState.DivideChips: handleDivideChips(); break; // sees who won how much of the chips
            case PokerState.EndRound: handleEndRound(); break; // this handles when players have busted and new players come into the pot
            case PokerState.EndGame: handleEndGame(); break; // as the name says
            case PokerState.StopEngine: handleStop(); break; // less common but sets a "mStopped" variable to true (check this out in the changeState)
        }
    }

    private void handleStart()
    {
        DebugLog("#### Starting the Poker Engine... ####");

        // Sends the saved-data flag as well. A resumed game that passes through StartEngine tells
        // listeners it came from a save.
        PokerEventHandler.StartRoom(mGameData, mPokerMemory, mStartedFromSaveData);

        StartCoroutine(changeState(PokerState.AddPlayers, 1));
    }

    private void handleAddPlayers()
    {
        DebugLog("#### Adding players to the table ... ####");

        // Assign the players to seats at the current table
        mGameData.Players = new List<PokerPlayerInfo>();

        // Heads-up play: the human takes seat 0 and the opponent sits across the table, at seat 5
        // on an eight-seat table and seat 3 otherwise. No one goes to OtherTablePlayers.
        if (mGameData.TotalPlayers.Count == 2)
        {
            for (int i = 0; i < mGameData.TotalPlayers.Count; i++)
            {
                if (mGameData.TotalPlayers[i].IsHuman)
                {
                    mGameData.TotalPlayers[i].SeatIndex = 0;
                }
                else
                {
                    if(mGameData.tableSize == 8)
                    {
                        mGameData.TotalPlayers[i].SeatIndex = 5;
                    } else
                    {
                        mGameData.TotalPlayers[i].SeatIndex = 3;
                    }
                }
                mGameData.Players.Add(mGameData.TotalPlayers[i]);
            }
        }
        else
        {
            // Gets one row of tableSize entries per table needed. A single table gets random gaps
            // between seats, and larger fields fill seats in order.
            List<List<int>> seatDistribution = getSeatDistribution(mGameData.TotalPlayers.Count, mGameData.tableSize);

            int count = 0;
            int rows = seatDistribution.Count;

            for (int i = 0; i < rows; i++)
            {
                int cols = seatDistribution[i].Count;
                for (int j = 0; j < cols; j++)
                {
                    // Only row 0 of the distribution is this table, and its 1 entries mark
                    // occupied seats. Every occupied entry in later rows takes the next
                    // player for the other tables, so count walks TotalPlayers in order.
                    if (i == 0)
                    {
                        if (seatDistribution[i][j] == 1)
                        {
                            // The column index becomes the seat, so gaps in row 0 become empty
                            // seats at this table.
                            mGameData.TotalPlayers[count].SeatIndex = j;

                            mGameData.Players.Add(mGameData.TotalPlayers[count]);
                            count++;
                        }
                    }
                    else if (seatDistribution[i][j] == 1)
                    {
                        mGameData.OtherTablePlayers.Add(mGameData.TotalPlayers[count]);

                        count++;
                    }
                }
            }
        }

        // Players stays sorted by seat because GetNextActivePlayer and the odd-chip rule depend on
        // ascending seat order.
        mGameData.Players = mGameData.Players.OrderBy(x => x.SeatIndex).ToList();

        for (int i = 0; i < mGameData.Players.Count; i++)
        {
            DebugLog("SeatNr: " + mGameData.Players[i].SeatIndex +
                    ", Player Name: " + mGameData.Players[i].Name +
                    ", Stack: " + mGameData.Players[i].Stack);
        }

        PokerEventHandler.AddPlayers(mGameData.Players);
        StartCoroutine(changeState(PokerState.NewRound, 1 / mSpeed));
    }

    private void handleNewRound()
    {
        DebugLog("#### handle new round ... ####");

        // reset zeroes RoundNumber, so the first hand of a fresh game is round 1.
        mGameData.RoundNumber++;
        mGameData.Players = mGameData.Players.OrderBy(s => s.SeatIndex).ToList();
        mGameData.blindsIncreased = false;
        _skipRound = false;

        // Blinds rise on round interval+1 and every interval rounds after that. With an interval
        // of 5, they rise on rounds 6, 11 and 16. With a small blind of 10 and an increase of 10,
        // round 6 plays 20/40. The big blind is always recomputed as twice the small blind.
        if (mGameData.RoundNumber > 1 && (mGameData.RoundNumber - 1) % mGameData.increaseBlindsInterval == 0)
        {
            mGameData.smallBlindAmount = mGameData.smallBlindAmount + mGameData.increaseSmallBlindAmount;
            mGameData.bigBlindAmount = mGameData.smallBlindAmount * 2;

            mGameData.blindsIncreased = true;
        }

        for (int i = 0; i < mGameData.Players.Count; i++)
        {
            // LastRoundPlayed marks everyone still in play at either table. handleEndGame ranks
            // players who dropped out earlier below those who lasted longer.
            mGameData.Players[i].LastRoundPlayed = mGameData.RoundNumber;
        }

        for (int i = 0; i < mGameData.OtherTablePlayers.Count; i++)
        {
            mGameData.OtherTablePlayers[i].LastRoundPlayed = mGameData.RoundNumber;
        }

        DebugLog("#### Start round " + mGameData.RoundNumber + " of poker ... ####");

        // Preflop, the minimum raise starts at two big blinds. Each later street resets it to one
        // big blind in handleDealTableCards.
        mGameData.MinimalBet = mGameData.bigBlindAmount * 2;

        mGameData.TableCards.Clear();

        // The deck is reshuffled before CreateNewPot, so no cards from the previous hand remain.
        mCardData.ShuffleDecks(PokerType);

        mActivateDecisionTimer = false;
        mDecisionTimer = 0;

        mGameData.CreateNewPot();
        mGameData.RoundState = RoundState.PreFlop;

        PokerEventHandler.NewRound(mGameData);

        StartCoroutine(changeState(PokerState.Blinds, 1 / mSpeed));
    }

    private void handleBlinds()
    {
        DebugLog("#### Setting the blinds ... ####");

        // Players is sorted by seat, so the first dealer is the lowest occupied seat. After that,
        // the button moves to the next active seat after the last dealer. With seats 0, 3 and 5
        // and the dealer on 0, seat 3 posts the small blind and seat 5 the big blind. Heads-up
        // with seats 0 and 5, the search wraps, so the dealer also posts the big blind.
        PokerPlayerInfo dealerPlayerInfo = mGameData.RoundNumber == 1 ? mGameData.Players[0] : GetNextActivePlayer(mGameData.DealerIndex);
        PokerPlayerInfo smallBlindPlayerInfo = GetNextActivePlayer(dealerPlayerInfo.SeatIndex);
        PokerPlayerInfo bigBlindPlayerInfo = GetNextActivePlayer(smallBlindPlayerInfo.SeatIndex);

        // Pointing the turn at the big blind, whose last action is BIGBLIND, makes handleBetting
        // start with the next active seat after the big blind.
        mGameData.CurrentPlayersTurn = bigBlindPlayerInfo;
        mGameData.DealerIndex = dealerPlayerInfo.SeatIndex;
        mGameData.SmallBlindIndex = smallBlindPlayerInfo.SeatIndex;
        mGameData.BigBlindIndex = bigBlindPlayerInfo.SeatIndex;


        // Blinds go through the normal action path, so stacks, pots and highest bets are updated
        // the same way as for bets. A short stack that cannot cover its blind is turned into an
        // all-in there. mPState is Blinds, so no Betting transition is started from inside.
        handleBettingAction(smallBlindPlayerInfo.PlayerId, PokerAction.SMALLBLIND, mGameData.smallBlindAmount);
        handleBettingAction(bigBlindPlayerInfo.PlayerId, PokerAction.BIGBLIND, mGameData.bigBlindAmount);

        DebugLog("Dealer Index: " + mGameData.DealerIndex + ", Small Blind Index: " + mGameData.SmallBlindIndex + ", Small Blind Amount: " + mGameData.smallBlindAmount +
                " - Big Blind Index: " + mGameData.BigBlindIndex + ", Big Blind Amount: " + mGameData.bigBlindAmount);

        PokerEventHandler.PostBlinds(dealerPlayerInfo, smallBlindPlayerInfo, bigBlindPlayerInfo);

        StartCoroutine(changeState(PokerState.DealPlayerCards, 2 / mSpeed));
    }

    private void handleDealPlayerCards()
    {
        DebugLog("#### Dealing the player cards ... ####");

        for (int i = 0; i < mGameData.Players.Count; i++)
        {
            // Two cards go to each player in seat order, and the third argument to DealPlayerCards
            // below is the 1-based deal order.
            mGameData.Players[i].HandCards = mCardData.GetCards(2);

            DebugLog(mGameData.Players[i].SeatIndex + ". " + mGameData.Players[i].Name + ", v" + mGameData.Players[i].HandCards[0].Value + "s" + mGameData.Players[i].HandCards[0].Suit + ", v" + mGameData.Players[i].HandCards[1].Value + "s" + mGameData.Players[i].HandCards[1].Suit);

            PokerEventHandler.DealPlayerCards(mGameData.Players[i], mGameData.Players[i].HandCards, i + 1);

            if (mGameData.Players[i].IsHuman)
            {
                // Table cards were cleared at NewRound, so this evaluates the human's two hole
                // cards alone.
                mGameData.Players[i].HandValue = (HandValue)mHandData.GetHandValue(mGameData.TableCards, mGameData.Players[i].HandCards).HandValue;

                GameEvents.DealUserCards(mGameData.Players[i].HandCards);
            }
        }

        StartCoroutine(changeState(PokerState.Betting, 3 / mSpeed));
    }

    private void handleDealTableCards()
    {
        DebugLog("#### Deal table cards (if there is still more than 1 player active in the round ... ####");
        List<CardInfo> tableCards = new List<CardInfo>();

        // The local user's entry at this table. GetPlayerById logs an error and returns null when
        // the user is not seated here.
        PokerPlayerInfo p = GetPlayerById(PlayerManager.Instance.UserInfo.PlayerId);


        // After the flop or later, the Bluff4 event fires when at least four players folded in the
        // street just ended and the user is still in after a bet, raise or all-in.
        if(mGameData.RoundState != RoundState.PreFlop)
        {
            if(mGameData.PlayersFoldedBettingRound >= 4 && p.Folded == false)
            {
                if (p.LastAction == PokerAction.RAISE || p.LastAction == PokerAction.BET || p.LastAction == PokerAction.ALLIN)
                {
                    GameEvents.Bluff4();
                }
            }
        }

        // Per-street fields are cleared, but TotalBet is kept because it tracks the whole hand and
        // drives call amounts and all-in checks.
        foreach (PokerPlayerInfo pl in mGameData.Players)
        {
            pl.LastAction = PokerAction.NONE;
            pl.LastBet = 0;
            pl.RoundBet = 0;
            pl.RoundTimesRaised = 0;
        }

        // A new street opens with a minimum bet of one big blind and no street bet, so the first
        // player to act is offered BET rather than RAISE.
        mGameData.MinimalBet = mGameData.bigBlindAmount;
        mGameData.CurrentRoundHighestBet = 0;
        mGameData.PlayersFoldedBettingRound = 0;

        // After the flop, the first player to act is the next active seat after the dealer.
        mGameData.CurrentPlayersTurn = GetNextActivePlayer(mGameData.DealerIndex);

        DebugLog("############# mGameData.RoundState" + mGameData.RoundState);

        RoundState prevRoundState = mGameData.RoundState;

        // The preflop state deals three cards for the flop, and the flop and turn states deal one
        // card each. At the river no card is dealt and play goes straight to the showdown,
        // skipping the event and the Betting transition.
        switch (mGameData.RoundState)
        {
            case RoundState.PreFlop:
                tableCards = mCardData.GetCards(3);
                mGameData.TableCards.AddRange(tableCards);
                mGameData.RoundState = RoundState.Flop;

                break;
            case RoundState.Flop:
                tableCards = mCardData.GetCards(1);
                mGameData.TableCards.AddRange(tableCards);
                mGameData.RoundState = RoundState.Turn;
                break;
            case RoundState.Turn:
                tableCards = mCardData.GetCards(1);
                mGameData.TableCards.AddRange(tableCards);
                mGameData.RoundState = RoundState.River;

                break;
            case RoundState.River:
                StartCoroutine(changeState(PokerState.DivideChips, 2 / mSpeed));
                return;
        }

        if (mGameData.TableCards.Count > 5)
        {
            Debug.LogError("PokerEngine; handleDealTableCards; Too many table cards!; cards:" + mGameData.TableCards.Count + ", roundState:" + mGameData.RoundState + 
                ", prevRoundState:"+ prevRoundState+ ", mStartedFromSaveData:" + mStartedFromSaveData);
        }

        // Casts the new RoundState to int, and a value of zero becomes 1 so the division below
        // stays defined. The expression 3 / cardAmount is integer division: a value of 2 gives 1
        // second at speed 1, and a value of 4 gives no pause at all.
        int cardAmount = (int)mGameData.RoundState > 0 ? (int)mGameData.RoundState : 1;

        if(p != null)
        {
            // The user's hand value is updated with the new board before listeners are told about
            // the cards.
            p.HandValue = (HandValue)mHandData.GetHandValue(mGameData.TableCards, p.HandCards).HandValue;
        }

        PokerEventHandler.DealTableCards(mGameData, tableCards, p);

        StartCoroutine(changeState(PokerState.Betting, 3 / cardAmount / mSpeed));
    }

    private void handleBetting()
    {
        DebugLog("**************** Handle the bettings ... #### " + CheckBettingRoundOver());
        if (CheckBettingRoundOver() == false)
        {
            DebugLog("mGameData.CurrentPlayersTurn.LastAction:" + mGameData.CurrentPlayersTurn.LastAction);
            PokerPlayerInfo player;

            // A last action of NONE means this player has not acted yet this street. That is the
            // case for the player chosen by handleDealTableCards, or for a player whose decision a
            // resume is offering again. Otherwise the turn moves to the next active seat after the
            // player who just acted.
            if (mGameData.CurrentPlayersTurn.LastAction == PokerAction.NONE)
            {
                player = GetPlayerById(mGameData.CurrentPlayersTurn.PlayerId);
            }
            else
            {
                player = GetNextActivePlayer(mGameData.CurrentPlayersTurn.SeatIndex);
                mGameData.CurrentPlayersTurn = player;
            }

            // Cleared so that a save taken while waiting offers the same player the decision again
            // on resume.
            player.LastAction = PokerAction.NONE;

            mDecisionTimer = 0;
            mActivateDecisionTimer = mDecisionTimerToggle;

            player.AvailableActions.Clear();
            // CHECK is offered when the player has matched the highest hand total. CALL is offered
            // when the shortfall is less than the stack. ALLIN replaces BET or RAISE when the
            // whole stack cannot go past the highest total. FOLD is always offered. Example:
            // highest total 100, player total 40 and stack 50. The 60 owed is not below 50 and 90
            // is at most 100, so only ALLIN and FOLD are offered.
            if (player.TotalBet == mGameData.CurrentHighestTotalBet)
            {
                player.AvailableActions.Add(PokerAction.CHECK);
            }
            if (player.TotalBet < mGameData.CurrentHighestTotalBet && mGameData.CurrentHighestTotalBet - player.TotalBet < player.Stack)
            {
                player.AvailableActions.Add(PokerAction.CALL);
            }
            if (player.Stack + player.TotalBet <= mGameData.CurrentHighestTotalBet)
            {
                player.AvailableActions.Add(PokerAction.ALLIN);
            }
            else if (mGameData.CurrentRoundHighestBet == 0)
            {
                player.AvailableActions.Add(PokerAction.BET);
            }
            else if (mGameData.CurrentRoundHighestBet > 0)
            {
                player.AvailableActions.Add(PokerAction.RAISE);
            }
            player.AvailableActions.Add(PokerAction.FOLD);

            // Saved again here so a resume finds the current player and the actions offered.
            PokerEventHandler.SaveGame(mGameData, mPokerMemory);

            // Listeners get the decision time scaled by speed. Their choice comes back through
            // PokerDecisionEvent into handleBettingAction.
            PokerEventHandler.WaitingForDecision(player, mGameData.decisionTimer / mSpeed, mGameData, _skipRound);
        }
        else
        {
            DebugLog("Betting round is over. Go to the end round phase (divide chips).");

            // Players who are all-in still count here. While two or more remain, every later
            // street is dealt even if nobody can bet.
            int totalPlayers = 0;

            for (int i = 0; i < mGameData.Players.Count; i++)
            {
                if(mGameData.Players[i].Folded == false)
                {
                    totalPlayers++;
                }
            }

            if (totalPlayers > 1)
            {
                StartCoroutine(changeState(PokerState.DealTableCards, 2 / mSpeed));
            }
            else
            {
                StartCoroutine(changeState(PokerState.DivideChips, 2 / mSpeed));
            }
        }
        DebugLog("-------------------------- handleBetting end");
    }

    private void handleBettingUpdate()
    {
        // Called every frame from Update. The elapsed time is compared with the unscaled
        // decisionTimer, and the current player is folded once it passes that value.
        if (mActivateDecisionTimer)
        {
            if (mDecisionTimer <= mGameData.decisionTimer)
            {
                mDecisionTimer += Time.deltaTime;
            }
            else
            {
                handleBettingAction(mGameData.CurrentPlayersTurn.PlayerId, PokerAction.FOLD);
                PokerEventHandler.PlayerBettingAction(mGameData.CurrentPlayersTurn, mGameData.CurrentTotalChipsInPot, _skipRound);
            }
        }
    }

    /// <summary>
    /// Applies one action to the table. Bets and raises pass the chips added now, while call and
    /// all-in amounts are worked out here. Any bet that does not go past the highest total is
    /// turned into a call, and any bet that takes the whole stack is turned into an all-in. Each
    /// redirect recurses and returns, so the bookkeeping below runs only once per action.
    /// </summary>
    private void handleBettingAction(int _playerId, PokerAction _action, long _amount = 0)
    {
        PokerPlayerInfo player = GetPlayerById(_playerId);

        long amount = _amount;

        switch (_action)
        {
            case PokerAction.SMALLBLIND:
            case PokerAction.BIGBLIND:
            case PokerAction.BET:
                // Example: highest hand total 100, player total 20, bet of 50. Since 70 is at most
                // 100, it becomes a call of 80. A blind of 40 against a stack of 30 becomes an
                // all-in of 30.
                if (amount + player.TotalBet <= mGameData.CurrentHighestTotalBet)
                {
                    handleBettingAction(_playerId, PokerAction.CALL, mGameData.CurrentHighestTotalBet);
                    return;
                }
                else if (amount + player.TotalBet >= player.Stack + player.TotalBet)
                {
                    handleBettingAction(_playerId, PokerAction.ALLIN);
                    return;
                }

                break;
            case PokerAction.FOLD:
                DebugLog("##### handleBettingAction PokerAction.FOLD");
                // A folded player leaves every pot's eligibility list, while the chips they
                // already put in stay in the pots.
                foreach (PokerPotInfo pot in mGameData.CurrentChipsPerPot)
                {
                    pot.EligiblePlayers.Remove(player);
                }
                player.Folded = true;
                mGameData.PlayersFoldedBettingRound++;

                break;
            case PokerAction.CALL:
                // The call amount is the gap to the highest hand total. If the gap reaches the
                // player's whole stack, the call becomes an all-in. A gap of zero is recorded as
                // CHECK, for example when both totals are 200.
                amount = mGameData.CurrentHighestTotalBet - player.TotalBet;

                if(mGameData.CurrentHighestTotalBet >= player.Stack + player.TotalBet)
                {
                    handleBettingAction(_playerId, PokerAction.ALLIN);
                    return;
                }

                if (amount == 0)
                {
                    _action = PokerAction.CHECK;
                }

                break;
            case PokerAction.RAISE:
                if (amount + player.TotalBet <= mGameData.CurrentHighestTotalBet)
                {
                    handleBettingAction(_playerId, PokerAction.CALL, mGameData.CurrentHighestTotalBet);
                    return;
                }
                else if (amount + player.TotalBet >= player.Stack + player.TotalBet)
                {
                    handleBettingAction(_playerId, PokerAction.ALLIN);
                    return;
                }

                break;
            case PokerAction.ALLIN:
                // The AllIn flag keeps this player out of GetNextActivePlayer and out of the
                // acted-yet counting in CheckBettingRoundOver.
                amount = player.Stack;
                player.AllIn = true;
                break;
        }

        player.Stack -= amount;
        player.TotalBet += amount;
        player.LastBet = amount;
        player.LastAction = _action;
        player.RoundBet += amount;

        // The turn pointer moves to the player who acted, so the next handleBetting call continues
        // from this seat.
        mGameData.CurrentPlayersTurn = player;

        // Keeps the copy in TotalPlayers current, because the winner check in handleDivideChips
        // and GetPlayers read stacks from there.
        UpdatePlayerInfoStack(player.PlayerId, player.Stack);

        DebugLog("playerInfo.LastAction:" + player.LastAction);
        // All-ins count as raises here even when they only cover a call.
        if (_action == PokerAction.RAISE || _action == PokerAction.ALLIN)
        {
            player.RoundTimesRaised++;
            player.TotalTimesRaised++;
        }

        mPokerMemory.UpdateMemory(player.PlayerId, _action, mGameData.RoundState);

        // The minimum raise becomes the amount plus its increase over the street's previous
        // highest amount, with a floor of two big blinds. With a big blind of 20, a previous high
        // of 40 and a bet of 100, it becomes 160. An opening bet of 20 gives 20+20=40, which meets
        // the floor.
        if (amount >= mGameData.bigBlindAmount && amount > mGameData.CurrentRoundHighestBet)
        {
            mGameData.MinimalBet = amount + (amount - mGameData.CurrentRoundHighestBet);

            if (mGameData.MinimalBet < (mGameData.bigBlindAmount * 2))
            {
                mGameData.MinimalBet = (mGameData.bigBlindAmount * 2);
            }
        }

        if (mGameData.MinimalBet < mGameData.bigBlindAmount)
        {
            mGameData.MinimalBet = mGameData.bigBlindAmount;
        }

        // Two maxima are kept: the largest single amount this street, which decides between BET
        // and RAISE, and the largest hand total, which sets call amounts.
        if (amount > mGameData.CurrentRoundHighestBet)
        {
            mGameData.CurrentRoundHighestBet = amount;
        }

        if (player.TotalBet > mGameData.CurrentHighestTotalBet)
        {
            mGameData.CurrentHighestTotalBet = player.TotalBet;
        }

        // Hands the chips and the player to the pot bookkeeping, which keeps CurrentChipsPerPot
        // and their eligible players.
        mGameData.AddToPot(amount, player);

        // Any action, including a timeout fold, stops the decision timer until the next turn arms
        // it.
        mActivateDecisionTimer = false;
        mDecisionTimer = 0;


        PokerEventHandler.PlayerBettingAction(player, mGameData.CurrentTotalChipsInPot, _skipRound);

        // The loop continues only while in Betting. Blinds posted from handleBlinds leave the next
        // transition to that handler.
        if (mPState == PokerState.Betting)
        {
            StartCoroutine(changeState(PokerState.Betting));
        }
    }

    private void handleDivideChips()
    {
        DebugLog("#### SHOWDOWN! Handle the end of the round (divide the chips) ... ####");

        bool wonByFold = false;
        int foldedPlayers = 0;

        for (int j = 0; j < mGameData.Players.Count; j++)
        {
            if (mGameData.Players[j].Folded == true)
                foldedPlayers++;
        }

        // The hand counts as won by fold when exactly one player has not folded, which affects
        // streak scoring and suppresses the WinHand event.
        if(mGameData.Players.Count - foldedPlayers == 1)
        {
            wonByFold = true;
        }

        for (int i = 0; i < mGameData.CurrentChipsPerPot.Count; i++)
        {
            // Winners come only from the pot's eligible players. The first winner's hand value is
            // stored so that pots can be ordered afterwards.
            mGameData.CurrentChipsPerPot[i].Winners =
                mHandData.GetWinners(mGameData.CurrentChipsPerPot[i].EligiblePlayers, mGameData.TableCards, mGameData.CurrentChipsPerPot);

            mGameData.CurrentChipsPerPot[i].winnersHandValue = mGameData.CurrentChipsPerPot[i].Winners[0].HandValue;

            int winningPlayerCount = mGameData.CurrentChipsPerPot[i].Winners.Count;

            // Chips split evenly and any remainder goes out one chip at a time. A pot of 101
            // shared by two winners pays 50 each and leaves 1 odd chip.
            long splitPotChips = mGameData.CurrentChipsPerPot[i].PotAmount / winningPlayerCount;
            long theOddChip = mGameData.CurrentChipsPerPot[i].PotAmount - splitPotChips * winningPlayerCount;

            //Rearrange list to start from player that is closest to dealer (left)
            List<PokerHandInfo> _winners = new List<PokerHandInfo>(mGameData.CurrentChipsPerPot[i].Winners);
            // With odd chips, payment starts at the first winner seated after the dealer, or at
            // the lowest winning seat if none sits after the dealer. Example: dealer on seat 4,
            // winners on seats 1 and 6, pot 101. Seat 6 gets 51 and seat 1 gets 50.
            _winners = _winners.OrderBy(x => x.PlayerInfo.SeatIndex).ToList();

            int index = 0;
            if (theOddChip > 0)
            {
                for (int j = 0; j < winningPlayerCount; j++)
                {
                    if (_winners[j].PlayerInfo.SeatIndex > mGameData.DealerIndex)
                    {
                        index = j;
                        break;
                    }
                }
            }
            int amount = 0;
            // This counter counts winners paid rather than chips, and the index wraps so that
            // every winner is paid exactly once.
            while (amount < winningPlayerCount)
            {
                PokerPlayerInfo winner = _winners[index].PlayerInfo;

                long originalStack = winner.Stack;
                winner.Stack += splitPotChips;
                if (theOddChip > 0)
                {
                    winner.Stack++;
                    theOddChip--;
                }

                amount++;
                index++;

                if (index >= winningPlayerCount)
                {
                    index = 0;
                }

                // The new stack is written back to the table entry with the same id and to
                // TotalPlayers.
                GetPlayerById(winner.PlayerId).Stack = winner.Stack;
                UpdatePlayerInfoStack(winner.PlayerId, winner.Stack);

                DebugLog(winner.Name + " has won " + (winner.Stack - originalStack) + " chips!");
            }

            // The WinHand event fires only for the pot at index 0 and only after a real showdown.
            if (i == 0 && wonByFold == false)
            {
                PokerPotInfo mainPot = mGameData.CurrentChipsPerPot[i];
                for (int j = 0; j < mainPot.Winners.Count; j++)
                {
                    if (mainPot.Winners[j].PlayerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
                    {
                         GameEvents.WinHand(mainPot.Winners[j].CardsForResult, (HandValue)mainPot.Winners[j].HandValue, mainPot.Winners[j].PlayerInfo.HandCards);
                    }
                }
            }
        }

        // Pots are reordered by winning hand value, strongest first. From here on, handleOnFire
        // and handleEndRound treat index 0 as the main pot.
        mGameData.CurrentChipsPerPot = mGameData.CurrentChipsPerPot.OrderByDescending(x => x.winnersHandValue).ToList();

        bool hasWinner = false;
        int _nrOfPlayersWithStack = 0;
        int _tableUserId = PlayerManager.Instance.UserInfo.PlayerId;
        //Determine if we have a winner
        for (int j = 0; j < mGameData.TotalPlayers.Count; j++)
        {
            if (mGameData.TotalPlayers[j].Stack > 0)
            {
                _nrOfPlayersWithStack++;
            }
            else if (mGameData.TotalPlayers[j].PlayerId == _tableUserId)
            {
                hasWinner = true;
            }
        }

        // Stack flags and streak scores are updated only while more than one player has chips and
        // the local user is not at zero.
        if (_nrOfPlayersWithStack > 1  && !hasWinner)
        {
            ///Determine if we are now low on chips
            handleShortAndBigStack(mGameData);

            //Calculate current streak
            handleOnFire(wonByFold);
        }

        PokerEventHandler.DivideChips(mGameData.CurrentChipsPerPot);

        StartCoroutine(changeState(PokerState.EndRound, 3 / mSpeed));
    }

    /// <summary>
    /// Marks big stacks and short stacks from this table's total chips. With at least 8 entrants
    /// the threshold is total/8*5. With 3 to 7 entrants it is total/5*3, and with 2 or fewer it is
    /// the whole total. Six entrants and 6000 chips give 3600. A stack below 1.9 big blinds,
    /// truncated, is short: a big blind of 50 gives 95. Both flags are cleared first, and a big
    /// stack is never also marked short.
    /// </summary>
    private void handleShortAndBigStack(PokerGameData mGameData)
    {
        float _totalChipStack = 0;
        for (int k = 0; k < mGameData.Players.Count; k++)
        {
            _totalChipStack += mGameData.Players[k].Stack;
        }

        long BIGSTACKMULTPLIER = 5;
        float bigStackMultiplier = 1f;

        if (mGameData.TotalPlayers.Count < 8 && mGameData.TotalPlayers.Count > 2)
        {
            BIGSTACKMULTPLIER = 3;
        }

        if (mGameData.TotalPlayers.Count >= 8)
        {
            bigStackMultiplier = _totalChipStack / 8 * BIGSTACKMULTPLIER;
        }
        else //5
        {
            bigStackMultiplier = _totalChipStack / 5 * BIGSTACKMULTPLIER;
        }

        long chipAmount = (long)(mGameData.bigBlindAmount * 1.9f);

        for (int k = 0; k < mGameData.Players.Count; k++)
        {
            PokerPlayerInfo _player = mGameData.Players[k];
            _player.LowOnChips = false;
            _player.BigStackBully = false;

            if (_player.Stack >= bigStackMultiplier)
            {
                _player.BigStackBully = true;
            }
            else if (_player.Stack > 0 && _player.Stack < (chipAmount))
            {
                _player.LowOnChips = true;
            }
        }

    }


    /// <summary>
    /// Adjusts each player's OnFire score. Folders lose 40 and are added to winnerIds, which
    /// exempts them from the changes below. Players paid from the first pot gain 10 for a win by
    /// fold, 20 for a split, or 30 for a solo showdown plus 30 for each player at zero. Players
    /// paid only from later pots lose 10, or drop to 0 if short on chips. Everyone else loses 20.
    /// </summary>
    private void handleOnFire(bool wonByFold)
    {
        List<int> winnerIds = new List<int>();
        int playersNoChips = 0;

        for (int j = 0; j < mGameData.Players.Count; j++)
        {
            PokerPlayerInfo _player = mGameData.Players[j];
            if (_player.Folded)
            {
                _player.OnFire -= 40;
                winnerIds.Add(_player.PlayerId);
            }

            if (_player.Stack == 0)
            {
                playersNoChips++;
            }
        }

        for (int pot = 0; pot < mGameData.CurrentChipsPerPot.Count; pot++)
        {
            PokerPotInfo _pot = mGameData.CurrentChipsPerPot[pot];
            for (int k = 0; k < _pot.Winners.Count; k++)
            {
                PokerPlayerInfo _player = GetPlayerById(_pot.Winners[k].PlayerInfo.PlayerId);

                // winnerIds makes a player who wins several pots score only for the first pot in
                // the sorted order.
                if (winnerIds.IndexOf(_player.PlayerId) == -1)
                {
                    winnerIds.Add(_player.PlayerId);

                    if (pot == 0)
                    {
                        if (wonByFold)
                        {
                            _player.OnFire += 10;
                        }
                        else if (_pot.Winners.Count > 1)
                        {
                            _player.OnFire += 20;
                        }
                        else
                        {   //Win round by Show
                            _player.OnFire += 30;

                            if (playersNoChips > 0)
                            {
                                // Example: a solo showdown win with two players left at zero chips
                                // scores 30 + 60 = 90.
                                _player.OnFire += (30 * playersNoChips);
                            }
                        }
                    }
                    else
                    {
                        _player.OnFire -= 10;

                        if (_player.LowOnChips)
                        {
                            _player.OnFire = 0;
                        }
                    }
                }
            }
        }

        for (int j = 0; j < mGameData.Players.Count; j++)
        {
            if (winnerIds.IndexOf(mGameData.Players[j].PlayerId) == -1)
            {
                mGameData.Players[j].OnFire -= 20;
            }
        }
    }

    private void handleEndRound()
    {
        DebugLog("#### End round ... ####");

        for (int i = 0; i < mGameData.Players.Count; i++)
        {
            mGameData.Players[i].Reset();
        }

        bool imWinner = false;

        PokerPotInfo mainPot = null;

        // An empty pot list is only logged, and mainPot stays null, so no winner is detected this
        // round.
        if (mGameData.CurrentChipsPerPot.Count == 0)
        {
            Debug.LogError("mGameData.CurrentChipsPerPot.Count == 0 in handleEndRound; saveGame:" + mStartedFromSaveData);
        }
        else
        {
            mainPot = mGameData.CurrentChipsPerPot[0];
        }

        if (mainPot != null && mainPot.Winners != null)
        {
            for (int j = 0; j < mainPot.Winners.Count; j++)
            {
                if (mainPot.Winners[j].PlayerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
                {
                    imWinner = true;
                    GameEvents.UserWonRound();
                }
            }
        }

        // Busted players join the rank list in seat order, behind players who busted in earlier
        // rounds. A computer player busting while the user won the first pot raises
        // UserBustedPlayer.
        int bustCount = 0; 
        foreach (PokerPlayerInfo player in mGameData.Players)
        {
            if (player.Stack == 0)
            {
                if (player.IsHuman)
                {
                    mHumanPlayerBusted = true;
                }
                else if (imWinner)
                {
                    GameEvents.UserBustedPlayer();
                }

                bustCount++;

                mPlayerRankList.Add(player);

                PokerEventHandler.PlayerBusted(player);
            }
        }



        // Busted players leave the table before any seats are refilled from other tables.
        mGameData.Players.RemoveAll(i => i.Stack == 0);

        // The elimination events fire only while the user has not busted and won the first pot.
        // Bust3 needs at least three eliminations in one hand.
        if (mHumanPlayerBusted == false)
        {
            if (bustCount >= 1)
            {
                if (imWinner)
                {
                    if (bustCount >= 3)
                        GameEvents.Bust3();
                    
                    GameEvents.BustedPlayer(bustCount);
                }
                    
            }
        }
        

        // Clears per-hand betting and pot state. Stacks and the dealer seat carry over to the next
        // round.
        mGameData.CurrentPlayersTurn = null;
        mGameData.CurrentHighestTotalBet = 0;
        mGameData.CurrentChipsPerPot.Clear();
        mGameData.AddedPlayers = new List<PokerPlayerInfo>();

        bool gameShouldEnd = false;
        // The game ends when fewer than two players remain here and no one is left at another
        // table, or when the human busts.
        if (mGameData.Players.Count < 2 && mGameData.OtherTablePlayers.Count == 0)
        {
            gameShouldEnd = true;
        }

        if (mHumanPlayerBusted || gameShouldEnd)
        {
            if (mHumanPlayerBusted)
            {
                DebugLog("#### END THE GAME! The human player is busted ... ####");
            }
            else
            {
                DebugLog("#### END THE GAME! There are not enough players active any more ... ####");
            }
            PokerEventHandler.EndRound(mGameData);

            StartCoroutine(changeState(PokerState.EndGame, 1 / mSpeed));
        }
        else
        {
            // One simulated hand at the other tables runs first, then empty seats here are filled
            // from the survivors.
            if (mGameData.OtherTablePlayers.Count > 0)
            {
                divideOtherPlayerChips();
                mergeTables();
            }
            PokerEventHandler.EndRound(mGameData);

            StartCoroutine(changeState(PokerState.NewRound, 1 / mSpeed));
        }
    }

    /// <summary>
    /// Simulates a hand at the other tables. Several players stake the same amount and one of them,
    /// chosen at random, takes everything. Players left with nothing join the rank list.
    /// </summary>
    private void divideOtherPlayerChips()
    {
        if (mGameData.OtherTablePlayers.Count < 2)
            return;

        // Integer division: 20 players on 8-seat tables gives 2 tables, so up to 6 players take
        // part. Fewer players than one table gives 0.
        int _playersNeeded = (mGameData.OtherTablePlayers.Count + mGameData.Players.Count)/mGameData.tableSize;

        int maxRemovePlayers = 3 * _playersNeeded; 


        List<PokerPlayerInfo> players = new List<PokerPlayerInfo>();

        //Occasionally add the first player
        if (Random.Range(0f, 100f) <= 5)
        {
            PokerPlayerInfo p = mGameData.OtherTablePlayers[0];
            mGameData.OtherTablePlayers.RemoveAt(0);
            players.Add(p);
        }

        while (players.Count < maxRemovePlayers && mGameData.OtherTablePlayers.Count > 0)
        {
            // The int overload of Random.Range excludes its maximum, so every remaining index can
            // be picked.
            int rand = Random.Range(0, mGameData.OtherTablePlayers.Count);

            PokerPlayerInfo p = mGameData.OtherTablePlayers[rand];

            mGameData.OtherTablePlayers.RemoveAt(rand);
            players.Add(p);
        }
       
        if(players.Count == 0)
        {
            return;
        }


        DebugLog("divideOtherPlayerChips; players:" + players + ", count:" + players.Count);

        // The stake is 4% to 15% of the buy-in, rounded down to a whole number of small blinds. A
        // buy-in of 1000 at 0.1 gives 100, which becomes 90 with a small blind of 30.
        float div = (float)Random.Range(0.04f, 0.15f);

        long winningChipAmnt= System.Convert.ToInt64((float)mGameData.buyinChips * div);

        //Round to not split small blind
        winningChipAmnt = winningChipAmnt / mGameData.smallBlindAmount * mGameData.smallBlindAmount;

        DebugLog("divideOtherPlayerChips; chipAmount:" + winningChipAmnt + "(" + mGameData.buyinChips + " * " + div + "):" + (float)mGameData.buyinChips * div);

        long chips = 0;

        foreach (PokerPlayerInfo p in players)
        {
            p.Stack -= winningChipAmnt;
            chips += winningChipAmnt;

            // A player who cannot cover the stake adds only what they had. A stack of 60 against a
            // stake of 90 goes to -30, adds 90-30=60 to the pot and ends at 0.
            if (p.Stack < 0)
            {
                chips += p.Stack;
                p.Stack = 0;
            }

            DebugLog("divideOtherPlayerChips name= " + p.Name + ", Stack= " + p.Stack);
        }

        int randIndex = Random.Range(0, players.Count);
        DebugLog("divideOtherPlayerChips; players[randIndex].Stack:" + players[randIndex].Stack);
        // A single random participant takes the whole pot, which may be a player just brought to
        // zero.
        players[randIndex].Stack += chips;
        DebugLog("divideOtherPlayerChips; players[randIndex].Stack:" + players[randIndex].Stack);

        foreach (PokerPlayerInfo p in players)
        {
            if(p.Stack > 0)
            {
                mGameData.OtherTablePlayers.Add(p);
            }
            else
            {
                mPlayerRankList.Add(p);
            }

            UpdatePlayerInfoStack(p.PlayerId, p.Stack);
        }

        // Sorts ascending and then reverses, leaving the largest stacks first and the smallest
        // last, where getPlayerFromOtherTable takes from.
        mGameData.OtherTablePlayers = mGameData.OtherTablePlayers.OrderBy(x => x.Stack).ToList();

        mGameData.OtherTablePlayers.Reverse();
    }

    private void mergeTables()
    {
        if (mGameData.OtherTablePlayers.Count == 0)
            return;

        // Spreads everyone left across the fewest tables. 13 players on 8-seat tables need 2
        // tables of 7, so a table holding 4 players takes 3 more.
        float totalPlayersInPlay = mGameData.OtherTablePlayers.Count + mGameData.Players.Count;
        float tables = Mathf.Ceil(totalPlayersInPlay / mGameData.tableSize);
        float playersPerTableNeeded = Mathf.Ceil(totalPlayersInPlay / tables);
        DebugLog("totalPlayerAmount:" + totalPlayersInPlay + ", tableAmount:" + tables + ", tablePlayerAmount:" + playersPerTableNeeded);

        // Free seats are worked out from a fixed list of seats 0 to 7. Newcomers take the lowest
        // free seat first.
        List<int> emptySeats = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7 };
        for (int i = 0; i < mGameData.Players.Count; i++)
        {
            int index = emptySeats.FindIndex(a => a == mGameData.Players[i].SeatIndex);
            emptySeats.RemoveAt(index);
        }

        List<PokerPlayerInfo> newPlayers = new List<PokerPlayerInfo>();
        // Seats are filled only until the per-table target is reached or the other tables run out.
        while (mGameData.Players.Count < playersPerTableNeeded)
        {
            if (mGameData.OtherTablePlayers.Count == 0)
                break;
            PokerPlayerInfo newPlayer = getPlayerFromOtherTable();
            newPlayer.SeatIndex = emptySeats[0];
            emptySeats.RemoveAt(0);
            mGameData.Players.Add(newPlayer);

            DebugLog("$$$ ADD NEW PLAYER " + newPlayer.Name);

            newPlayers.Add(newPlayer);
        }

        mGameData.Players = mGameData.Players.OrderBy(x => x.SeatIndex).ToList();
        // Listeners read this list when they are told the round ended. It is cleared again at the
        // next round's end.
        mGameData.AddedPlayers = newPlayers;
    }

    /// <summary>
    /// Takes the last entry, which after divideOtherPlayerChips' sort is the smallest stack.
    /// </summary>
    private PokerPlayerInfo getPlayerFromOtherTable()
    {
        int index = mGameData.OtherTablePlayers.Count - 1;
        PokerPlayerInfo player = mGameData.OtherTablePlayers[index];
        mGameData.OtherTablePlayers.RemoveAt(index);

        return player;
    }

    private void handleEndGame()
    {
        //Stop game
        //Add remaining players
        

        mPlayerRankList.AddRange(new List<PokerPlayerInfo>(mGameData.Players));
        // Everyone still in play is added after the eliminated players, then the whole list is
        // ordered by rounds lasted and then by stack.
        mPlayerRankList.AddRange(new List<PokerPlayerInfo>(mGameData.OtherTablePlayers));

        mPlayerRankList = mPlayerRankList.OrderByDescending(l => l.LastRoundPlayed).ThenByDescending(s => s.Stack).ToList();
        
        // Walks from the worst entry upward. A new rank i+1 starts whenever a player lasted longer
        // or holds more chips than the entry below, so exact ties share the worse rank. Example: A
        // (round 10, 800), B (round 10, 800), C (round 7, 0) get ranks 2, 2, 3.
        int rank = mPlayerRankList.Count;
        int prevId = mPlayerRankList[0].LastRoundPlayed;
        long prevStack = mPlayerRankList[0].Stack;
        
        for (int i = mPlayerRankList.Count - 1; i >= 0; i--)
        {
            if(mPlayerRankList[i].LastRoundPlayed > prevId)
            {
                rank = (i+1);
            }else if(mPlayerRankList[i].Stack > prevStack)
            {
                rank = (i + 1);
            }

            prevId = mPlayerRankList[i].LastRoundPlayed;
            prevStack = mPlayerRankList[i].Stack;
            mPlayerRankList[i].Rank = rank;
        }
        
        // Stops the engine before announcing the result, so no further state runs after EndGame.
        StopPoker();
        
        PokerEventHandler.EndGame(mPlayerRankList, false);
    }

    private void handleStop()
    {
        mStopped = true;
    }

    private void Update()
    {
        // Runs every frame while the component is active, so the decision timer advances in real
        // time.
        handleBettingUpdate();
        handleCustomUpdate();
    }

    private void reset()
    {
        // Clears per-game flags and the shared lists in place, since mGameData may still be the
        // previous game's object at this point.
        mStopped = false;
        mHumanPlayerBusted = false;
        mPlayerRankList = new List<PokerPlayerInfo>();
        mGameData.RoundNumber = 0;

        if(mGameData.CurrentChipsPerPot != null)
            mGameData.CurrentChipsPerPot.Clear();

        if (mGameData.Players != null)
            mGameData.Players.Clear();

        if (mGameData.TableCards != null)
            mGameData.TableCards.Clear();

        mForcedEndGame = false;
    }

    private PokerPlayerInfo GetPlayerOnSeat(int _seatIndex)
    {
        // Linear search of this table only. If no player sits on the seat, it logs an error and
        // returns null.
        for (int i = 0; i < mGameData.Players.Count; i++)
        {
            if (mGameData.Players[i].SeatIndex == _seatIndex)
            {
                return mGameData.Players[i];
            }
        }
        DebugLogError("NO PLAYER FOUND ON SEATINDEX: " + _seatIndex + ". (This should never happen)");
        return null;
    }

    private PokerPlayerInfo GetPlayerById(int _playerId)
    {
        // Searches Players only, so players at other tables are not found. A miss logs an error
        // and returns null.
        for (int i = 0; i < mGameData.Players.Count; i++)
        {
            if (mGameData.Players[i].PlayerId == _playerId)
            {
                return mGameData.Players[i];
            }
        }
        DebugLogError("NO PLAYER FOUND WITH ID: " + _playerId + ". (This should never happen)");
        return null;
    }

    private void UpdatePlayerInfoStack(int _playerId, long _stack)
    {
        // Every TotalPlayers entry with a matching id gets the stack. It is called after each chip
        // change.
        for(int i=0; i < mGameData.TotalPlayers.Count; i++)
        {
            if (mGameData.TotalPlayers[i].PlayerId == _playerId)
            {
                mGameData.TotalPlayers[i].Stack = _stack;
            }
        }
    }

    /// <summary>
    /// Relies on Players being sorted by seat. It returns the first player who has not folded and
    /// is not all-in with a seat above the start, and wraps to the lowest such seat otherwise. With
    /// seats 0, 3 and 5 and a start of 5, it returns seat 0. If only the starting player can act,
    /// it returns that player. It returns null when nobody can act.
    /// </summary>
    private PokerPlayerInfo GetNextActivePlayer(int _startSeatIndex) // startSeatIndex is the seatindex of the "previous player"...
    {
        PokerPlayerInfo p = null;
        for (int i = 0; i < mGameData.Players.Count; i++)
        {
            if (mGameData.Players[i].Folded == false &&
                mGameData.Players[i].AllIn == false)
            {
                if (p == null)
                    p = mGameData.Players[i];

                if(mGameData.Players[i].SeatIndex > _startSeatIndex)
                {
                    p = mGameData.Players[i];
                    break;
                }
            }


        }

        if (p == null)
        {
            DebugLog("NO PLAYER FOUND NEXT TO SEATINDEX: " + _startSeatIndex + ". (All players have folded or are allin.)");
        }

        return p;
    }

    private bool CheckBettingRoundOver()
    {
        // Counts players who can still act and owe an action. These are players whose last action
        // is BIGBLIND or NONE, or who are behind the highest hand total.
        int bettingcounter = 0;

        // True when folds plus all-ins leave at most one player able to bet. Then a player who has
        // not acted but has already matched the highest total owes nothing, so the street ends.
        bool folded = mGameData.Players.Count(x => x.Folded) + mGameData.Players.Count(x => x.AllIn) >= mGameData.Players.Count - 1;

        for (int i = 0; i < mGameData.Players.Count; i++)
        {
            if (mGameData.Players[i].Folded == false && mGameData.Players[i].AllIn == false)
            {
                // Treating BIGBLIND like not having acted gives the big blind its option. After
                // everyone calls 20, the count is 1 until the big blind checks.
                if (mGameData.Players[i].LastAction == PokerAction.BIGBLIND)
                {
                    bettingcounter++;

                    if (folded && mGameData.Players[i].TotalBet == mGameData.CurrentHighestTotalBet)
                    {
                        bettingcounter--;
                    }
                }
                else if (mGameData.Players[i].LastAction == PokerAction.NONE)
                {
                    bettingcounter++;

                    if (folded && mGameData.Players[i].TotalBet == mGameData.CurrentHighestTotalBet)
                    {
                        bettingcounter--;
                    }
                }
                else if (mGameData.Players[i].TotalBet < mGameData.CurrentHighestTotalBet)
                {
                    bettingcounter++;
                }
            }
        }

        if (bettingcounter == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Ends the game at once. Outside cash games, every player's chips, including current bets, are
    /// pooled and reassigned. Each player except the last gets a third of what remains, so 900 over
    /// three players gives 300, 200 and 400. The list is then sorted by stack, and the first
    /// entry's identity is moved to the requested position.
    /// </summary>
    private void forceEndGame(bool leftTable)
    {
        mPlayerRankList = new List<PokerPlayerInfo>(mGameData.Players);
        mPlayerRankList.AddRange(new List<PokerPlayerInfo>(mGameData.OtherTablePlayers));

        if (mGameData.pokerType != PokerType.CASH_GAME)
        {
            long _totalChipStack = mPlayerRankList.Sum(x => x.Stack + x.TotalBet);

            int playerCount = mPlayerRankList.Count;

            for (int i = 0; i < playerCount; i++)
            {
                mPlayerRankList[i].Stack = (i == playerCount - 1) ? _totalChipStack : _totalChipStack / 3;
                mPlayerRankList[i].TotalBet = 0;
                _totalChipStack -= mPlayerRankList[i].Stack;
            }

            // Keeps the first entry's identity so it can be swapped onto the entry at the forced
            // position after sorting.
            PokerPlayerInfo oldFirstPlayer = mPlayerRankList[0];

            PokerPlayerInfo userPlayer = new PokerPlayerInfo();
            userPlayer.PlayerId = mPlayerRankList[0].PlayerId;
            userPlayer.SeatIndex = mPlayerRankList[0].SeatIndex;
            userPlayer.Name = mPlayerRankList[0].Name;
            userPlayer.IsHuman = mPlayerRankList[0].IsHuman;

            mPlayerRankList = mPlayerRankList.OrderByDescending(x => x.Stack + x.TotalBet).ToList();

            // A position past the end of the list is clamped to the last place.
            int forcedIndex = mForcedEndPosition - 1;
            if (forcedIndex > mPlayerRankList.Count - 1)
                forcedIndex = mPlayerRankList.Count - 1;

            PokerPlayerInfo newPlayerZero = new PokerPlayerInfo();
            newPlayerZero.PlayerId = mPlayerRankList[forcedIndex].PlayerId;
            newPlayerZero.SeatIndex = mPlayerRankList[forcedIndex].SeatIndex;
            newPlayerZero.Name = mPlayerRankList[forcedIndex].Name;

            // Example: A, B and C hold 300, 200 and 400, and A was first. Sorting gives C, A, B.
            // With position 1, the entry carrying A's id is renamed to C, and index 0 then takes
            // A's identity. A finishes first with 400, C second with 300, B third.
            for (int i = 0; i < mPlayerRankList.Count; i++)
            {
                if (mPlayerRankList[i].PlayerId == userPlayer.PlayerId)
                {
                    mPlayerRankList[i].PlayerId = newPlayerZero.PlayerId;
                    mPlayerRankList[i].SeatIndex = newPlayerZero.SeatIndex;
                    mPlayerRankList[i].Name = newPlayerZero.Name;
                    mPlayerRankList[i].IsHuman = newPlayerZero.IsHuman;
                }
                mPlayerRankList[i].Rank = i + 1;
                DebugLog("***** " + (mPlayerRankList[i].Name != "" ? mPlayerRankList[i].Name : "YOU") + "; rank:" + mPlayerRankList[i].Rank);
            }

            mPlayerRankList[forcedIndex].PlayerId = userPlayer.PlayerId;
            mPlayerRankList[forcedIndex].SeatIndex = userPlayer.SeatIndex;
            mPlayerRankList[forcedIndex].Name = userPlayer.Name;

            int rank = 1;

            DebugLog("###### Rank list (total chips: " + mPlayerRankList.Sum(x => x.Stack + x.TotalBet) + ") ######");

            foreach (PokerPlayerInfo p in mPlayerRankList)
            {
                DebugLog("# " + rank + ": " + p.Name + " (" + (p.Stack + p.TotalBet) + ")");
                rank++;
            }

            DebugLog("#######################");
        }
        
        StopPoker();

        // Cash games reach here with the unranked list of players in seat order, followed by
        // other-table players.
        PokerEventHandler.EndGame(mPlayerRankList, leftTable);
    }

    /// <summary>
    /// Returns one row per table needed, with 1 for an occupied seat and 0 for an empty one. 13
    /// players on 8-seat tables give two rows: eight ones, then five ones and three zeros.
    /// </summary>
    private List<List<int>> getSeatDistribution(float totalPlayers, float tableSize)
    {
        List<List<int>> seatDistribution = new List<List<int>>();

        string s = "";

        int pc = 0;
        int totalTablesNeeded = Mathf.CeilToInt(totalPlayers / tableSize);
        int prevIndex = 0;
        for (int i = 0; i < totalTablesNeeded * tableSize; i++)
        {
            int index = 0;
            if (totalPlayers > tableSize)
            {
                // With more players than one table holds, seats are filled strictly in order and
                // only the last row has gaps.
                index = Mathf.FloorToInt(i / tableSize);

                if (seatDistribution.Count < index + 1)
                {
                    seatDistribution.Add(new List<int>());
                }

                if (pc < totalPlayers)
                {
                    seatDistribution[index].Add(1);
                    pc++;
                }
                else
                {
                    seatDistribution[index].Add(0);
                }
            }
            else
            {
                if (seatDistribution.Count < index + 1)
                {
                    seatDistribution.Add(new List<int>());
                }

                bool addEmptySpace = false;
                // On a single table, seat 0 is always filled. A later seat is left empty by a coin
                // flip only when enough seats remain for the unseated players and fewer than two
                // seats in a row are already empty. Example: 5 players, 8 seats, i=1, pc=1:
                // 4+1=5<8, so a gap is allowed.
                if (i > 0 && (totalPlayers - pc) + i < tableSize && (Random.Range(0, 2) == 0) && prevIndex < 2) 
                {
                    addEmptySpace = true;
                }

                if (addEmptySpace || pc >= totalPlayers)
                {
                    prevIndex++;
                    s += "0,";
                    seatDistribution[index].Add(0);
                }
                else
                {
                    prevIndex = 0;
                    s += "1,";
                    seatDistribution[index].Add(1);
                    pc++;
                }
            }
        }
        return seatDistribution;
    }

    private void DebugLog(string _message)
    {
        // mDebugLogToggle starts false, so these messages are silent unless it is switched on.
        if (mDebugLogToggle)
        {
            Debug.Log(_message);
        }
    }

    private void DebugLogError(string _message)
    {
        Debug.LogError(_message);
    }

    public List<PokerPlayerInfo> GetPlayers()
    {
        // Returns every entrant across all tables, not only those seated here.
        return mGameData.TotalPlayers;
    }

    private void handleCustomUpdate()
    {
    }

    /// <summary>
    /// _position is the 1-based place forceEndGame gives the first player of its list.
    /// </summary>
    public void ForceEndPokerGame(int _position=1, bool leftTable = false)
    {
        mForcedEndPosition = _position;
        mForcedEndGame = true;
        // Ends any waiting changeState coroutines on this component before the result is built, so
        // no state handler runs after the forced end.
        StopAllCoroutines();
        forceEndGame(leftTable);
    }

    public void SetSpeed(float _speed, bool save = true)
    {
        mSpeed = _speed;
        
        if (save)
        {
            SettingsData data = GameManager.Instance.LoadSettings();
            // The setting is stored as an int, so a speed of 1.5 is saved as 1 while this session
            // keeps using 1.5.
            data.pokerSpeed = (int)mSpeed;
            GameManager.Instance.SaveSettings(data);
        }

        if (PokerEventHandler.PokerSpeedUpdated != null)
        {
            PokerEventHandler.PokerSpeedUpdated();
        }
    }

    private void OnDestroy()
    {
        // The same four handlers StartPoker adds are removed so PokerEventHandler's class-level
        // events stop calling a destroyed component.
        PokerEventHandler.ContinueEvent -= handleContinue;
        PokerEventHandler.HoldEvent -= handleHold;
        PokerEventHandler.PokerDecisionEvent -= handleBettingAction;
        PokerEventHandler.SkipRoundEvent -= handleSkipRound;
    }
}
