/*
 * Event data for a purchase: the product, its currency and an item id.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPEventArgs : EventArgs
{
    public Product product;
    public string currency;
    public string itemId;
}
