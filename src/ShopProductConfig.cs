/*
 * Describes one shop product: its ID, price, currency type and per-cluster data.
 */
using UnityEngine;

public class ShopProductConfig {

    public string id;
	public float price;
	public string priceSymbol = "$";

	public ShopProductCurrencyType productType;
	public ShopProductClusterData[] clusterDataList;

}
