/*
 * Drives a slot machine session as a state machine: starting, betting, spinning, showing winnings,
 * bankruptcy and stopping. UI and game events call into it, and it answers with Events callbacks.
 * ChangeState fires OnStateChanged and then runs the handler for the new state. Most handlers call
 * ChangeState again right away, so start, spin, winnings and betting run as one synchronous chain.
 * Auto spins repeat that chain until the count reaches zero. Hold makes the next ChangeState store
 * its target and return, which pauses the chain until Continue resumes it. Chips live in
 * PlayerManager: the bet is taken on spin press and the winnings are added when they are shown.
 */
using IxdeTo.PokerWorld.Slots.Calculations;
using IxdeTo.PokerWorld.Slots.Responses;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerWorld.Slots
{
    public class Engine : MonoBehaviour
    {

        #region Variables

        /* Private Variables */
        private bool m_Debug = false;
        /// <summary>
        /// Set on the first Initialize and cleared by Stop. It blocks a second STARTING and stops
        /// the default events from being subscribed twice.
        /// </summary>
        private bool m_Started = false;

        private State m_State = State.STARTING;

        private bool m_ForceHold = false;
        /// <summary>
        /// Holds the state that a held ChangeState was asked for, so Continue can go there later.
        /// Before any hold it is STARTING.
        /// </summary>
        private State m_ContinueState = State.STARTING;

        /// <summary>
        /// Tracks whether the betting handlers are subscribed, so repeated add or remove calls
        /// never double-subscribe or double-unsubscribe.
        /// </summary>
        private bool m_BettingEventsAdded = false;

        private GameData m_GameData;
        private Calculator m_Calculator;

        private InitResponseModel m_InitializationData;
        private SpinResponseModel m_SpinData;

        /// <summary>
        /// Auto spin is active while this is above 0. It is lowered once per spin in SpinSlots.
        /// </summary>
        private int m_AutoSpinsLeft;

        #endregion

        #region Public Functions

        /// <summary>
        /// The game data must be set before STARTING, because Initialize and the bet logic read it.
        /// </summary>
        public void StartSlots(GameData gameData)
        {
            this.m_GameData = gameData;
            this.ChangeState(State.STARTING);
        }

        public void StopSlots()
        {
            this.ChangeState(State.STOPPING);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// These handlers stay subscribed from the first Initialize until Stop, across all states.
        /// </summary>
        private void AddEvents(bool add)
        {
            if (add)
            {
                Events.OnContinue           += this.Continue;
                Events.OnHold               += this.Hold;

                // Auto Spin
                Events.OnForceStopAutoSpin  += this.ForceStopAutoSpin;
                Events.OnAutoSpinDropdownItemPressed += this.AutoSpinValuePressed;

                GameEvents.OnUserChipsChanged += this.UserChipsChanged;
            }
            else
            {
                Events.OnContinue           -= this.Continue;
                Events.OnHold               -= this.Hold;

                // Auto Spin
                Events.OnForceStopAutoSpin  -= this.ForceStopAutoSpin;
                Events.OnAutoSpinDropdownItemPressed -= this.AutoSpinValuePressed;

                GameEvents.OnUserChipsChanged -= this.UserChipsChanged;
            }
        }

        /// <summary>
        /// The betting handlers are only subscribed while the player may bet. They are removed
        /// before spinning and added again in ShowWinnings.
        /// </summary>
        private void AddBettingEvents(bool add)
        {
            if (add)
            {
                if (!m_BettingEventsAdded)
                {
                    m_BettingEventsAdded = true;

                    Events.OnUserIncreasedBet   += this.IncreaseBet;
                    Events.OnUserMaxBet         += this.MaxBet;
                    Events.OnUserDecreasedBet   += this.DecreaseBet;
                    Events.OnUserPressedSpin    += this.SpinPressed;
                }
            }
            else
            {
                if (m_BettingEventsAdded)
                {
                    m_BettingEventsAdded = false;

                    Events.OnUserIncreasedBet -= this.IncreaseBet;
                    Events.OnUserMaxBet       -= this.MaxBet;
                    Events.OnUserDecreasedBet -= this.DecreaseBet;
                    Events.OnUserPressedSpin  -= this.SpinPressed;
                }
            }
        }

        #region State

        /// <summary>
        /// Entry point for every transition. The order matters: the started guard comes first, then
        /// a pending hold takes the request, then the state is recorded and announced, and the
        /// handler runs last.
        /// </summary>
        public void ChangeState(State state)
        {
            if (state == State.STARTING)
            {
                if (m_Started)
                {
                    this.Print("Engine already started");
                    return;
                }
            }

            // A hold is used up by exactly one transition. That transition is stored rather than
            // run, and the chain stops here until Continue.
            if (m_ForceHold)
            {
                m_ContinueState = state;
                m_ForceHold = false;
                return;
            }

            this.Print("Setting Engine state to: " + state + ", was: " + m_State);

            m_State = state;

            // Listeners hear about the new state before its handler runs, so a listener can call
            // Hold and pause the transition the handler makes next.
            if (Events.OnStateChanged != null)
            {
                Events.OnStateChanged(m_State);
            }

            switch (state)
            {
                case State.STARTING:
                    this.Initialize();
                    break;

                case State.STOPPING:
                    this.Stop();
                    break;

                case State.BETTING:
                    this.Betting();
                    break;

                case State.SPINNING:
                    this.SpinSlots();
                    break;

                case State.SHOW_WINNINGS:
                    this.ShowWinnings();
                    break;

                case State.BANKRUPTCY:
                    this.Bankruptcy();
                    break;

                default:
                    // Any state value not listed here throws.
                    throw new InvalidOperationException("Unknown Engine State (" + state + ")");
            }
        }

        #region Start

        /// <summary>
        /// Runs on every STARTING that gets past the guard. The default events are only added the
        /// first time, but a new Calculator and new starting data are made each time.
        /// </summary>
        private void Initialize()
        {
            if (!m_Started)
            {
                this.Print("Initialized");
                m_Started = true;

                // Add default events
                this.AddEvents(true);
            }

            // Calculator instance for spins, payouts and others calculations
            m_Calculator = new Calculator();

            // A free spin is reported as one token, and no free spin as zero.
            int freeSpinTokens = this.IsFreeSpinAvailable ? 1 : 0;
            // The starting data uses the player's current chips, so the offered bet tier follows
            // the balance at that moment.
            this.m_InitializationData = m_Calculator.InitializeSpinForUser(
                PlayerManager.Instance.UserChips, freeSpinTokens);

            // Announce the starting bet amount
            SetBetStartingAmount();

            if (Events.OnEngineStart != null)
            {
                Events.OnEngineStart(m_InitializationData);
            }

            // Update latest win amount label when the game is entered
            if (Events.OnLatestWinAmountChanged != null)
            {
                Events.OnLatestWinAmountChanged(m_GameData.totalWinAmount);
            }

            // Ends by moving on to BETTING, which checks for bankruptcy and may start an auto
            // spin.
            this.ChangeState(State.BETTING);
        }

        #endregion

        #region Stop

        private void Stop()
        {
            // Clearing the flag lets a later StartSlots run the full start again, including the
            // default event subscriptions.
            m_Started = false;

            // Remove all events
            this.AddEvents(false);

            // Remove betting events
            this.AddBettingEvents(false);

            this.Print("Stopped");

            if (Events.OnEngineStop != null)
            {
                Events.OnEngineStop();
            }
        }

        #endregion

        #region Continue

        private void Continue()
        {
            this.Print("Continue");
            // Runs the state a hold stored. If no hold was ever made this is STARTING, which the
            // started guard ignores while running.
            this.ChangeState(m_ContinueState);
        }

        #endregion

        #region Hold

        private void Hold()
        {
            this.Print("Hold");
            // Does not change state itself. It only makes the next ChangeState get stored.
            m_ForceHold = true;
        }

        #endregion

        #region Betting

        /// <summary>
        /// A pending free spin skips the bankruptcy check. Both branches still refresh the bet
        /// display and can trigger an auto spin.
        /// </summary>
        private void Betting()
        {
            if (!this.IsFreeSpinAvailable && this.IsPlayerBankrupt(this.GetPlayerChips()))
            {
                this.Print("Could not start the betting. Minimum bet amount is higher than the user's chips");
                this.ChangeState(State.BANKRUPTCY);
            }
            else
            {
                // Subscribing here lets the player change the bet or press spin.
                this.AddBettingEvents(true);

                this.Print("Waiting for Input");
            }

            // Update bet amount on start
            this.UpdateBetAmount();

            // Is Auto Spinning, execute spin
            if (this.IsAutoSpinning)
            {
                // With auto spin on, the next spin starts at once from inside this handler, which
                // continues the synchronous chain.
                this.SpinPressed();
            }
        }

        #endregion

        #region Spin Slots

        /// <summary>
        /// Takes a spin result from the calculator using the current bet. The bet has already been
        /// taken from the chips in SpinPressed, unless this is a free spin.
        /// </summary>
        private void SpinSlots()
        {
            this.Print("Spinning... IsFreeSpinAvailable= " + IsFreeSpinAvailable);

            m_SpinData = m_Calculator.DoSpinForUser(
                this.IsFreeSpinAvailable, m_GameData.m_BetAmount, this.IsAutoSpinning);

            // Check player after spin result.
            m_SpinData.userWentBankrupt = this.IsPlayerBankrupt(this.GetPlayerChips() + m_SpinData.totalWinAmount);

            // Each spin lowers the auto spin count by one, and at 0 auto spin ends.
            // SetAutoSpinAmount raises the matching events.
            if (this.IsAutoSpinning)
            {
                this.SetAutoSpinAmount(m_AutoSpinsLeft - 1);
            }

            // Update win total amount value
            m_GameData.totalWinAmount = m_SpinData.totalWinAmount;

            // Winnings are credited later in ShowWinnings, so the bankruptcy check above adds
            // them to the current chips.
            if (!this.IsFreeSpinAvailable)
            {
                // Analytics for a paid spin record the bet as chips spent and the win as chips
                // gained, both cast to int.
                GameEvents.OnSink(SinkType.BUYIN_SLOTS, ShopProductCurrencyType.CHIPS, (int)m_GameData.m_BetAmount);
                GameEvents.OnSource(SourceType.WIN_SLOTS, ShopProductCurrencyType.CHIPS, (int)m_SpinData.totalWinAmount);
            }
            else
            {
                // A free spin records no spending, only a game action and the free win.
                GameEvents.GameActionDone("SlotSpinFree");
                GameEvents.OnSource(SourceType.WIN_SLOTS_FREE, ShopProductCurrencyType.CHIPS, (int)m_SpinData.totalWinAmount);
            }

            if (Events.OnSpin != null)
            {
                Events.OnSpin(m_SpinData);
            }

            // Moves straight on to showing the winnings, where the chips are credited.
            this.ChangeState(State.SHOW_WINNINGS);
        }

        #endregion

        #region Winnings

        /// <summary>
        /// Shows the per-line wins, credits any win and then returns to BETTING. If a hold pauses
        /// that last step, the engine stays in SHOW_WINNINGS and a spin press counts as skipping
        /// the animation.
        /// </summary>
        private void ShowWinnings()
        {
            // Add betting events so the user can skip the winnings
            this.AddBettingEvents(true);

            // Update bet amount if the user skipped the winnings
            this.UpdateBetAmount();

            this.Print("Showing Winnings");

            if (Events.OnShowWinnings != null)
            {
                Events.OnShowWinnings(this.GetLinePayoutInfos(this.m_SpinData));
            }

            // Only add chips when something was won
            if (m_SpinData.totalWinAmount > 0)
            {
                // Add currency to the user!
                this.AddToPlayerChips(m_SpinData.totalWinAmount);

                if (Events.OnLatestWinAmountChanged != null)
                {
                    Events.OnLatestWinAmountChanged(m_SpinData.totalWinAmount);
                }
            }

            this.ChangeState(State.BETTING);
        }

        #endregion

        #region Bankruptcy

        /// <summary>
        /// Only announces bankruptcy. The engine waits in this state until UserChipsChanged reports
        /// enough chips.
        /// </summary>
        private void Bankruptcy()
        {
            if (Events.OnUserBankrupt != null)
            {
                Events.OnUserBankrupt();
            }

            this.Print("Player bankrupt");
        }

        #endregion

        #endregion

        #region Bet

        #region Starting Bet Amount

        // Announces the current bet amount as the starting bet.
        private void SetBetStartingAmount()
        {
            this.Print("Setting bet starting amount to: " + m_GameData.m_BetAmount);

            if (Events.OnBetUpdated != null)
            {
                Events.OnBetUpdated(m_GameData.m_BetAmount, true, false);
            }
        }

        #endregion

        #region Auto Spin

        /// <summary>
        /// Sets the number of remaining auto spins from the dropdown.
        /// </summary>
        private void AutoSpinValuePressed(int spinAmount)
        {
            this.SetAutoSpinAmount(spinAmount);

            // While waiting for input, re-enter betting so the auto spin starts.
            if (m_State == State.BETTING)
            {
                // Changing to BETTING again while already betting runs Betting again, and that
                // starts the first auto spin.
                this.ChangeState(State.BETTING);
            }
        }

        private void SetAutoSpinAmount(int amount)
        {
            // Setting the same count again raises no events.
            if (m_AutoSpinsLeft == amount)
            {
                return;
            }

            // Update value
            m_AutoSpinsLeft = amount;

            // Call OnAutoSpinStateChanged
            if (Events.OnAutoSpinStateChanged != null)
            {
                Events.OnAutoSpinStateChanged(this.IsAutoSpinning);
            }

            // Call OnAutoSpinAmountChanged
            if (Events.OnAutoSpinAmountChanged != null)
            {
                Events.OnAutoSpinAmountChanged(m_AutoSpinsLeft);
            }
        }

        #endregion

        /// <summary>
        /// Setting the count to 0 turns off IsAutoSpinning.
        /// </summary>
        private void ForceStopAutoSpin()
        {
            this.SetAutoSpinAmount(0);
        }

        // Triggers OnBetUpdated with the current bet amount and betting index
        private void UpdateBetAmount()
        {
            // Do not update bet amount if it is a free spin
            if (this.IsFreeSpinAvailable)
            {
                // Bet of 0 bucks
                if (Events.OnBetUpdated != null)
                {
                    // During a free spin the display shows a bet of 0 with both min and max set.
                    Events.OnBetUpdated(0, true, true);
                }
            }
            else
            {
                // Get count of bets
                int range = m_GameData.m_BettingAmounts.Count - 1;

                bool maxBet = false;
                bool minBet = false;

                // Check whether the bet index is at the maximum.
                if (m_GameData.m_BettingAmountIndex >= range)
                {
                    maxBet = true;

                    // Reaches the maximum the index is updated.
                    m_GameData.m_BettingAmountIndex = range;
                    this.Print("User hit maximum bet amount");

                    if (Events.OnUserReachedMaximumBet != null)
                    {
                        Events.OnUserReachedMaximumBet();
                    }
                }
                else if (m_GameData.m_BettingAmountIndex <= 0)
                {
                    minBet = true;

                    // Go back to the bottom bet index when there are no bet left.
                    m_GameData.m_BettingAmountIndex = 0;
                    this.Print("User hit minimum bet amount");

                    if (Events.OnUserReachedMinimumBet != null)
                    {
                        Events.OnUserReachedMinimumBet();
                    }
                }

                // Assigns the betAmount with the index
                m_GameData.m_BetAmount = m_GameData.m_BettingAmounts[m_GameData.m_BettingAmountIndex];

                // flags OnBetUpdated with the current bet and index value
                if (Events.OnBetUpdated != null)
                {
                    Events.OnBetUpdated(m_GameData.m_BetAmount, minBet, maxBet);
                }
            }
        }

        #region Bet Functions

        private void MaxBet()
        {
            // Do not update bet amount if it is a free spin
            if (this.IsFreeSpinAvailable)
            {
                return;
            }

            this.Print("Maximize Bet");
            // Jumps to the last index, which UpdateBetAmount treats as the maximum.
            m_GameData.m_BettingAmountIndex = m_GameData.m_BettingAmounts.Count - 1;
            this.UpdateBetAmount();
        }

        // Increase the indexer betAmount to navigate.
        private void IncreaseBet()
        {
            // Do not update bet amount if it is a free spin
            if (this.IsFreeSpinAvailable)
            {
                return;
            }

            this.Print("Increasing Bet");
            // May go past the end, because UpdateBetAmount clamps it back.
            m_GameData.m_BettingAmountIndex++;
            this.UpdateBetAmount();
        }

        // Decrease the indexer betAmount to navigate.
        private void DecreaseBet()
        {
            // Do not update bet amount if it is a free spin
            if (this.IsFreeSpinAvailable)
            {
                return;
            }

            this.Print("Decreasing Bet");
            // May go below zero, because UpdateBetAmount clamps it back to 0.
            m_GameData.m_BettingAmountIndex--;
            this.UpdateBetAmount();
        }

        #endregion

        #region Slots Functions

        // Spin button pressed.
        private void SpinPressed()
        {
            // Force skipping on spin show winnings
            if (m_State == State.SHOW_WINNINGS)
            {
                this.Print("User wants to skip win animation");

                // Update player chips
                this.ForceUpdateChips();

                if (Events.OnUserSkipWinningsAnimation != null)
                {
                    Events.OnUserSkipWinningsAnimation();
                }
            }
            else if (this.IsAutoSpinning)
            {
                this.ForceUpdateChips();
            }

            this.Print("Spin Pressed");

            if (IsFreeSpinAvailable)
            {
                // A free spin takes no chips. The betting handlers are removed so no input arrives
                // during the spin.
                this.AddBettingEvents(false);
                this.ChangeState(State.SPINNING);
                return;
            }

            if (this.IsPlayerBankrupt(this.GetPlayerChips()))
            {
                this.Print("Could not start spinning. Minimum bet amount is higher than the user's chips");
                // The chips are below the smallest bet, so the engine goes to BANKRUPTCY and any
                // auto spin is cancelled.
                this.ChangeState(State.BANKRUPTCY);

                // Is auto spinning, stop it.
                if (this.IsAutoSpinning)
                {
                    // Stop auto spin
                    this.ForceStopAutoSpin();
                }

                return;
            }

            // Player cannot afford spinning with the selected bet
            if (!this.CanPlayerAffordSpin(m_GameData.m_BettingAmountIndex))
            {
                this.Print("Player cannot afford spin");

                if (Events.OnPlayerCantAffordSpin != null)
                {
                    Events.OnPlayerCantAffordSpin();
                }

                // Is auto spinning, stop it.
                if (this.IsAutoSpinning)
                {
                    // Stop auto spin
                    this.ForceStopAutoSpin();
                }

                // The bet is not lowered here. This only refreshes the bet display and the min and
                // max flags.
                this.UpdateBetAmount();
                return;
            }

            // Deduct chips from player!
            this.AddToPlayerChips(-m_GameData.m_BetAmount);

            this.AddBettingEvents(false);
            this.ChangeState(State.SPINNING);

            // Because the spin chain runs synchronously, this logs after the winnings and the next
            // betting step have already run.
            this.Print("Spinning with: " + m_GameData.m_BetAmount);
        }

        #endregion

        #endregion

        /// <summary>
        /// Only matters during BANKRUPTCY. When the second argument reaches the smallest bet
        /// amount, the engine leaves bankruptcy and returns to betting.
        /// </summary>
        private void UserChipsChanged(long arg1, long arg2)
        {
            if (m_State != State.BANKRUPTCY)
            {
                return;
            }

            if (arg2 >= m_GameData.m_BettingAmounts[0])
            {
                if (Events.OnUserNoLongerBankrupt != null)
                {
                    Events.OnUserNoLongerBankrupt();
                }

                this.ChangeState(State.BETTING);
            }
        }

        /// <summary>
        /// Updates the player's chips to match the current chips.
        /// </summary>
        private void ForceUpdateChips()
        {
            GameEvents.SetUserInfoManual(PlayerManager.Instance.UserInfo);
        }

        #region Generic Functions

        #region Conditions

        private bool IsAutoSpinning
        {
            get { return m_AutoSpinsLeft > 0; }
        }

        private bool IsFreeSpinAvailable
        {
            get { return SlotsManager.Instance.IsFreeSpinAvailable; }
        }

        #endregion

        /// <summary>
        /// Compares the chips with the bet at the given index. Equal chips count as affordable.
        /// </summary>
        private bool CanPlayerAffordSpin(int betIndex)
        {
            long playerChips = this.GetPlayerChips();
            long betValue = m_GameData.m_BettingAmounts[betIndex];
            if (playerChips < betValue)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A negative amount takes chips away, which is how SpinPressed pays for a spin.
        /// </summary>
        private void AddToPlayerChips(long amount)
        {
            if (PlayerManager.Instance == null)
            {
                Debug.LogError("[Slots Engine] Could not add chips to player. (PlayerManager Instance == null)");
                return;
            }

            PlayerManager.Instance.UserChips += amount;
        }

        private long GetPlayerChips()
        {
            if (PlayerManager.Instance == null)
            {
                Debug.LogError("[Slots Engine] Could not get player's chips. (PlayerManager Instance == null)");
                // Returns -1 when there is no PlayerManager. With non-negative bet amounts, that
                // counts as bankrupt.
                return -1;
            }

            return PlayerManager.Instance.UserChips;
        }

        /// <summary>
        /// Uses the first betting amount as the minimum bet. Chips below it count as bankrupt.
        /// </summary>
        private bool IsPlayerBankrupt(long amount)
        {
            // Player is below the minimum bet amount
            long minBet = m_GameData.m_BettingAmounts[0];
            if (amount < minBet)
            {
                return true;
            }

            return false;
        }

        // Gets the highest possible bet index that the player can afford based on chips amount.
        private int GetPlayerHighestAffordableBetIndex(long amount)
        {
            for (int i = 0; i < m_GameData.m_BettingAmounts.Count; i++)
            {
                if (amount < m_GameData.m_BettingAmounts[i])
                {
                    return i - 1;
                }
            }

            return -1;
        }

        private List<LinePayoutInfo> GetLinePayoutInfos(SpinResponseModel data)
        {
            List<LinePayoutInfo> linePayoutInfos = new List<LinePayoutInfo>();
            // Line i of the result is payline i, and the same index is read from winAmounts.
            for (int i = 0; i < data.winLengths.Count; i++)
            {
                int winLength = data.winLengths[i];

                // Filter win lines that have at least 2 winning symbols.
                if (winLength > 1)
                {
                    LinePayoutInfo linePayoutInfo = new LinePayoutInfo(i, winLength, data.winAmounts[i]);
                    linePayoutInfos.Add(linePayoutInfo);
                }
            }

            return linePayoutInfos;
        }

        private void Print(object message)
        {
            // Logs only outside release builds and only when m_Debug is set.
            if (GameManager.Instance.releaseBuild)
            {
                return;
            }

            if (!m_Debug)
            {
                return;
            }

            print("<color=red>[Slots Engine]</color> " + message);
        }

        #endregion

        #endregion
    }
}
