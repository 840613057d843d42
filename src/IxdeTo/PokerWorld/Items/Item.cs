using System;
using UnityEngine;

namespace IxdeTo.PokerWorld.Items
{
    /// <summary>
    /// An item of the library (chips, tickets, avatars, spin tokens) or a stack of one: amount says
    /// how many. The category is set by the ItemCategory that lists it.
    /// </summary>
    [Serializable]
    public class Item
    {
        public string id;
        public string name;
        public string description;
        public Sprite icon;
        public Category category;
        public long amount;

        public Item(string name, string description, string id)
        {
            this.name = name;
            this.description = description;
            this.id = id;
        }

        public Item(Item item)
        {
            id = item.id;
            name = item.name;
            description = item.description;
            icon = item.icon;
            category = item.category;
            amount = item.amount;
        }
    }
}
