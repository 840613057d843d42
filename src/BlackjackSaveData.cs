/*
 * Groups the game state, card state and room info for saving and resuming.
 */
using DG.Tweening;
using GameSparks.Core;

public class BlackjackSaveData
{
    public BlackjackGameData gameData;
    public BlackjackCardData cardData;
    public BlackJackInfo blackjackInfo;
}
