/// <summary>
/// Engine states in the order a game passes through them; saved with the game by value.
/// </summary>
public enum BlackjackState
{
    StartEngine,
    AddPlayers,
    NewRound,
    Betting,
    DealCards,
    PlayHands,
    PlayDealerHand,
    EndRound,
    EndGame,
    StopEngine,
    Bankrupt
}
