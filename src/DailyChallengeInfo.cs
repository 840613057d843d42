/// <summary>
/// One challenge step's buy-in and its chip and ticket rewards. GetDailyMatch turns it into a
/// MatchInfo.
/// </summary>
public class DailyChallengeInfo
{
    public int buyinChips;
    public int chipsRewardAmount;
    public int ticketRewardAmount;

    public DailyChallengeInfo(int buyinChips, int chipsRewardAmount, int ticketRewardAmount)
    {
        this.buyinChips = buyinChips;
        this.chipsRewardAmount = chipsRewardAmount;
        this.ticketRewardAmount = ticketRewardAmount;
    }
}
