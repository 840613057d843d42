/// <summary>
/// Counts of raises, both within the current turn and in total.
/// </summary>
public class RaisedInfo
{
    public int timesRaisedInTurn;
    public int timesRaised;
}
