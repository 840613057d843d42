/*
 * Gathers shared game enums: poker variants and actions, engine and betting-round phases, table
 * sizes, tournament and leaderboard kinds, build targets, decision dialogs and purchase failure
 * reasons. Every enum except TableSize numbers its members from zero in declaration order, so
 * inserting or reordering members changes the stored int values.
 */
using UnityEngine;



public enum PokerType
{
    TEXAS_HOLDEM,
    ROYAL_POKER,
    CASH_GAME,
    SPIN_N_GO,
    PUSH_OR_FOLD
}

public enum SinkType
{
    BUYIN_TOURNAMENT, BUYIN_WORLD_TOP10, BUYIN_BLACKJACK, BUYIN_SLOTS, BUY_STATUS_SYMBOL
}

public enum PokerAction
{
    NONE,
    SMALLBLIND,
    BIGBLIND,
    BET,
    CALL,
    CHECK,
    RAISE,
    ALLIN,
    FOLD
}

public enum PokerState
{
    StartEngine,
    AddPlayers,
    NewRound,
    Blinds,
    DealPlayerCards,
    DealTableCards,
    Betting,
    DivideChips,
    EndRound,
    EndGame,
    StopEngine
}

public enum RoundState
{
    /// <summary>
    /// Members follow the order of a hand, PreFlop through River, so their int values rise as the
    /// round advances.
    /// </summary>
    PreFlop, Flop, Turn, River
}

public enum PlayerTypes
{
    loose_a, thight_a, loose_p, thight_p
}

public enum TableSize
{
    /// <summary>
    /// Explicit values equal the table size, so casting to int gives the size directly; for
    /// example, (int)TableSize.FIVE is 5.
    /// </summary>
    TWO = 2,
    FIVE = 5,
    EIGHT = 8
}

public enum TournamentType
{
    POKER, BLACKJACK, SLOTS
}

public enum LeaderboardType
{
    ChipStack, BustedPlayers, WinStreak
}

public enum BuildPlatform
{
    GooglePlay,
    iOS,
    Steam,
    Gameroom,
    CaptureBuild,
    Amazon,
    FacebookInstant,
    Kongregate,
    Web
}

public enum DecisionMenuType
{
    NOT_ENOUGH_CHIPS_STATUS_SYMBOL,
    NOT_ENOUGH_CHIPS_SLOTS,
    NOT_ENOUGH_TICKETS,
    TIP_NOT_ENOUGH_TICKETS,
    NOT_ENOUGH_REPUTATION,
    TIP_NOT_ENOUGH_REPUTATION,
    DO_SURVEY,
    RESET_PROGRESS,
    STATUS_SYMBOL_WARNING,
    NEW_AVATARS_INFO,
    FREE_CHIPS_DISABLED,
    NOT_ENOUGH_CHIPS_BLACKJACK,
    NOT_ENOUGH_CHIPS_BLACKJACK_SPLIT,
    GAME_FEEDBACK,
    BACKEND_LOGOUT
}

public enum PurchaseFailedReason
{
    USER_CANCELED, NO_INTERNET, ERROR
}
