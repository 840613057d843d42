/*
 * Chip and ticket amounts, tag, discount and free percentage for a shop product.
 */
using UnityEngine;

public class ShopProductClusterData
{
    public int chips;
    public int tickets;
    public ShopProductTag tag;
    public int discountAmount;
    public int percentageFree;
}
