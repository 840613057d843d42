/*
 * Holds a product-list reply: a status plus the packages on offer with their prices.
 */
using UnityEngine;

public class ProductListResponse {

	public string status;
	public SteamProduct[] packages;
}

[System.Serializable]
public class SteamProduct {
	public string priceString;
	public float price;
	public string productId;
	public string currencyCode;
}
