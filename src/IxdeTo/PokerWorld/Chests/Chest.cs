/*
 * Serializable reward chest holding a level and a list of items. UpdateIcons fills an item's icon
 * from ItemLibrary only where it is null, keeping icons already set. The constructor stores the
 * given list reference, not a copy.
 */
using System.Collections.Generic;
using IxdeTo.PokerWorld.Items;
using UnityEngine.Serialization;
using UnityEngine;
using Random = UnityEngine.Random;

namespace IxdeTo.PokerWorld.Chests
{
    [System.Serializable]
    public class Chest
    {
        public int level;
        public List<Item> items;
        
        public Chest(int level, List<Item> items)
        {
            this.level = level;
            this.items = items;
        }

        public void UpdateIcons()
        {
            for (int i = 0; i < items.Count; i++)
            {
                if(items[i].icon == null)
                {
                    items[i].icon = ItemLibrary.GetIcon(items[i]);
                }
            }
        }
    }
}
