/// <summary>
/// Four mood level values for a player, each starting at zero.
/// </summary>
public class PlayerBehavior
{
    public double irritation= 0;
    public double onFire = 0;
    public double nervous = 0;
    public double altIrritation = 0;
}
