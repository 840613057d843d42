/*
 * Groups the game state, spot, match, opponent memory and last-hand result into one serializable
 * save object.
 */
using System;

[Serializable]
public class PokerGameSaveData {
    public PokerGameData pokerGameData;
    public SpotSavedata spotSaveData;
    public MatchInfo matchInfo;
    public PokerMemory pokerMemory;
    public LastHandResultDataList lastHandResultData;
}
