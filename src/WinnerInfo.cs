/// <summary>
/// Per-seat result record: chip count, hand details and whether it won.
/// </summary>
public class WinnerInfo {
public long		Chips;
	public PokerHandInfo HandInfo;
	public bool Won;
	public int SeatIndex;	
}
