/// <summary>
/// NONE is zero, the default for a hand that has not acted. BlackjackDebug names the actions by
/// this order.
/// </summary>
public enum BlackjackAction
{
    NONE,
    HIT,
    STAND,
    DOUBLE,
    SPLIT
}
