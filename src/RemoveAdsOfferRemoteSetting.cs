/// <summary>
/// Plain data holder of three integer fields, with no logic of its own.
/// </summary>
public class RemoveAdsOfferRemoteSetting
{
    public int minShopProductIndex;
    public int increasePercentage;
    public int intervalShowAds;
}
