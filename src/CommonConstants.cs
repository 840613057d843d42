public class CommonConstants
{
    /// <summary>
    /// Lifetime of a configured offer in seconds (one hour), added to TimeManager.RealTime.
    /// </summary>
    public const long defaultOfferTime = 3600;
}
