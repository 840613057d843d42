/*
 * Serializable description of a shop offer: display text with matching key fields, duration and
 * activation counters, the linked product, and colors grouped under Visuals.
 */
using System;
using UnityEngine;

[Serializable]
public class OfferData
{
    /// <summary>
    /// HideInInspector hides a public field from the Unity Inspector, but Unity still serializes
    /// it, so these values keep being saved with the offer.
    /// </summary>
    [HideInInspector]
    public string title;
    public string titleKey;

    [HideInInspector]
    public string subTitle;
    public string subTitleKey;
    
    [HideInInspector]
    public string id;
    public OfferType type;
    
    [HideInInspector]
    public ClusterID cluster;
    public long duration;
    
    [HideInInspector]
    public int maxActivations;

    public int increasePercentage;
    
    [HideInInspector]
    public int tickets;
    
    [HideInInspector]
    public string imageUrl;
    public int minShopProductIndex;

    [Header("Visuals")]
    public Color titleTextColor;
    public Color subtitleTextColor;
    public Color freeTextColor;
    public Color backgroundColor;
    public Color backGradientColor;

    [HideInInspector]
    public int activations;
    [HideInInspector]
    public long expireTime;
    [HideInInspector]
    public ShopProduct product;
    
    [HideInInspector]
    public string productType;
    [HideInInspector]
    public string productId;
    [HideInInspector]
    public int productAmount;
}
