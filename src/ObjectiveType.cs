/// <summary>
/// Unified objective type definition. Any change should be also made in DetailsPopUpManager.
/// </summary>
public enum ObjectiveType
{
    /// <summary>
    /// Values are implicit from zero, so append new types at the end to keep stored numbers valid.
    /// </summary>
    WIN_TROPHIES, WIN_TROPHIES_IN_ROW, WIN_GOLDEN_TROPHIES, WIN_GOLDEN_TROPHIES_IN_ROW,
    POKERACTION_ALLIN,
    POKERACTION_BUST,
    BUY_STATUS_SYMBOL,
    HAND_THREE_OF_KIND, HAND_STRAIGHT, HAND_FLUSH, HAND_FULL_HOUSE, HAND_FOUR_OF_A_KIND, HAND_STRAIGHT_FLUSH, HAND_ROYAL_FLUSH,
    DEFEAT_THREE_OF_KIND, DEFEAT_STRAIGHT, DEFEAT_FLUSH,
    POKER_STATE_BIG_STACK_BULLY,
    POKER_STATE_BIG_STACK_BULLY_FOR_ROUNDS,
    POKER_STATE_ONFIRE,
    POKER_STATE_ONFIRE_FOR_ROUNDS,
    DEFEAT_WORLDTOP_PLAYERS,
    WIN_CHIPS
}
