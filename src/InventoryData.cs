/*
 * Serializable container for the player's inventory items, starting as an empty list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class InventoryData
{
    public List<InventoryItem> items = new List<InventoryItem>();
}
