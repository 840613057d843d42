/// <summary>
/// Plain data for a scheduled discount and its cooldown end time.
/// </summary>
public class DiscountItem
{
    public string id;
    public string imageUrl;
    public int percentage;
}

public class DiscountData
{
    public int cooldownEndTime;
}
