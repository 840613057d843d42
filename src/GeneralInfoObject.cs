/// <summary>
/// Holds one decision's betting figures for a player: blind, call and spend amounts, player counts,
/// own and table bets, invest and call percentages, and several ranking and raise scores, all as
/// public fields filled in from outside.
/// </summary>
public class GeneralInfoObject
{
    public long bigBlindBet;
    public long toCall;
    public long toSpend;
    public long blindAmountToCall;
    public int playersRaisedInTurn;
    public int playersTotal;
    public int playersStillPlaying;
    public int playersAmount_aHead;
    public int playersAmountBeforeMe;
    public long ownTurnBet;
    public long ownTotalRoundBet;
    public long inAfterCall;
    public long ownTotalValueOnTable;
    public long totalTableBet;
    public long profitOnTable;
    public float investPerc;
    public float percToCall;
    public int raisedThisTurn;
    public double ranking_baToCall;
    public double ranking_position;
    public double ranking_stillPlaying;
    public double ranking_alreadyEnoughIn;
    public double ranking_alreadyRaised;
    public double ranking_state;
    public double ranking_history_raise;
    public float steamyInflPerc;
    public double raiseRankingBase;
    public double decideToRaiseRanking;
    public double decideToRaiseAim;
    /// <summary>
    /// Looks up a score by its field name as a double. Only decideToRaiseAim and six of the
    /// ranking_ fields are mapped. Any other name yields 0, including the names of other fields in
    /// this class.
    /// </summary>
    public double GetValue(string varName)
    {
        switch (varName)
        {
            case "decideToRaiseAim": return decideToRaiseAim;
            case "ranking_baToCall": return ranking_baToCall;
            case "ranking_position": return ranking_position;
            case "ranking_stillPlaying": return ranking_stillPlaying;
            case "ranking_state": return ranking_state;
            case "ranking_history_raise": return ranking_history_raise;
            case "ranking_alreadyEnoughIn": return ranking_alreadyEnoughIn;
            default: return 0;
        }
    }
}
