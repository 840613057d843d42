/*
 * Serializable store product holding catalog fields plus price fields, which UnityInAppAPIProxy
 * overwrites with localized store metadata.
 */
using UnityEngine;
using System;

[Serializable]
public class ShopProduct {
    public int index;
    public string id;
    public string type;
	public float price;
    public string priceString;
    public ShopProductCurrencyType currencyType;

    public string productType;
    public int productAmount;
    public string productId;
    public int chips;
    public int tickets;
    public string priceCurrencyCode;

    public ShopProductTag tag;

    public int discountAmount;
    public int percentageFree;

    /// <summary>
    /// Copies the listed fields into a new instance; productType, productAmount and productId are
    /// not set and keep their defaults. A null argument throws NullReferenceException.
    /// </summary>
    public static ShopProduct Clone(ShopProduct shopProduct)
    {
        return new ShopProduct {
            index = shopProduct.index,
            id = shopProduct.id,
            type = shopProduct.type,
            price = shopProduct.price,
            priceString = shopProduct.priceString,
            currencyType = shopProduct.currencyType,
            chips = shopProduct.chips,
            tickets = shopProduct.tickets,
            priceCurrencyCode = shopProduct.priceCurrencyCode,
            tag = shopProduct.tag,
            discountAmount = shopProduct.discountAmount,
            percentageFree = shopProduct.percentageFree

        };
    }
}
