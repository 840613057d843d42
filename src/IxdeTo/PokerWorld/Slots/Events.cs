/*
 * Static delegates connect the slot engine, the controller and the views. A publisher invokes a
 * field, and subscribers add their handlers to it with +=. Each field stays null until something
 * subscribes, so every raise must check for null first, as the four helper methods at the end do.
 * Because the fields are public and static, any class can replace or clear the whole list of
 * handlers. Handlers also stay attached until they are removed.
 */
using IxdeTo.PokerWorld.Slots.Responses;
using System;
using System.Collections.Generic;

namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// Static event hub of the slot machine: the engine, the controller and the views raise and
    /// listen through these fields.
    /// </summary>
    public class Events
    {
        // Engine
        public static Action<InitResponseModel> OnEngineStart;
        public static Action OnEngineStop;
        public static Action<State> OnStateChanged;
        public static Action<SpinResponseModel> OnSpin;
        public static Action<List<LinePayoutInfo>> OnShowWinnings;
        /// <summary>
        /// The two bool arguments have no names in this signature, so the raiser and the handlers
        /// must agree on which is which.
        /// </summary>
        public static Action<long, bool, bool> OnBetUpdated;
        public static Action<long> OnLatestWinAmountChanged;
        public static Action<string> OnLinePayoutInfoChanged;

        // Views
        public static Action<WinState, long> OnShowBigWin;
        public static Action OnShowBigWinCompleted;
        public static Action OnReelsCompletedSpinning;
        public static Action OnWinningAnimationCompleted;
        public static Action OnBounceView;

        // Auto Spin
        public static Action<bool> OnAutoSpinStateChanged;
        public static Action<int> OnAutoSpinAmountChanged;
        public static Action<int> OnAutoSpinDropdownItemPressed;
        public static Action OnForceStopAutoSpin;

        // User
        public static Action OnUserPressedSpin;
        public static Action OnUserIncreasedBet;
        public static Action OnUserDecreasedBet;
        public static Action OnUserMaxBet;
        public static Action OnUserReachedMinimumBet;
        public static Action OnUserReachedMaximumBet;
        public static Action OnUserSkipWinningsAnimation;

        // Bankruptcy
        public static Action OnUserBankrupt;
        public static Action OnUserNoLongerBankrupt;
        public static Action OnPlayerCantAffordSpin;

        // Flow and pay table
        public static Action OnContinue;
        public static Action OnHold;
        public static Action OnShowPayTable;
        public static Action OnHidePayTable;

        public static void Continue()
        {
            // Invoking a null delegate throws NullReferenceException, so Continue does nothing
            // when nobody is listening.
            if (OnContinue != null)
            {
                OnContinue();
            }
        }

        public static void Hold()
        {
            if (OnHold != null)
            {
                OnHold();
            }
        }

        /// <summary>
        /// The same null check lets the pay table be requested even before any view has subscribed.
        /// </summary>
        public static void ShowPayTable()
        {
            if (OnShowPayTable != null)
            {
                OnShowPayTable();
            }
        }

        public static void HidePayTable()
        {
            if (OnHidePayTable != null)
            {
                OnHidePayTable();
            }
        }
    }
}
