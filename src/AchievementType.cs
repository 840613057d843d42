/// <summary>
/// Stored by value in the achievement data, so append new types at the end.
/// </summary>
public enum AchievementType
{
    WinGoldenTrophies,
    CompleteTournamentX,
    BeatNotorious,
    WinTournaments,
    Win7InARow,
    SpendChipsOnStatusSymbols,
    FreeChipsEarned,
    Bust3,
    Bluff4,
    GetHandCards,
    WinWithHand
}
