/*
 * Holds data shapes for promo codes, coupon rewards and the server's coupon reply. It also keeps a
 * record of used coupons, used promo types and whether remove-ads was used.
 */
using System.Collections.Generic;

[System.Serializable]
public class PromoData
{
    public string promoCode;
    public string rewardType;
    /// <summary>
    /// The amount is kept as text here, while CouponReward.value is a long.
    /// </summary>
    public string rewardAmount;
}

[System.Serializable] public class CouponReward
{
    public string type;
    public long   value;
}
[System.Serializable]
public class CouponServerResponse
{
    public string result;
    public CouponReward config;               // reward info
}

public class CouponData
{
    public bool removeAdsUsed = false;
    public List<string> usedCoupons = new List<string>();
    public List<string> usedPromoTypes = new List<string>();
}
