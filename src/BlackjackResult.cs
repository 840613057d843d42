/// <summary>
/// NONE is zero, the result of a hand that has not been settled.
/// </summary>
public enum BlackjackResult
{
    NONE,
    WON,
    LOST,
    PUSH
}
