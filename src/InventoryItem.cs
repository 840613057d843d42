/*
 * A serializable stack of items by id, type and amount, whose icon is found by id.
 */
using IxdeTo.PokerWorld.Items;
using UnityEngine;

[System.Serializable]
public class InventoryItem
{
    public string id;
    public string type;
    public int amount;

    public Sprite Icon
    {
        get { return ItemLibrary.GetItem(id, 1L).icon; }
    }
}
