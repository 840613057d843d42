/*
 * Holds one serializable reward entry: a percentage, a level and the items it grants, all set
 * together by the constructor.
 */
#region Dependencies

using IxdeTo.PokerWorld.Items;
using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

namespace IxdeTo.PokerWorld.Chests
{
    [Serializable]
    public class Reward
    {
        public float percentage;

        public int level;

        public List<Item> items;

        public Reward(float percentage, int level, List<Item> items)
        {
            this.percentage = percentage;
            this.level = level;
            this.items = items;
        }
    }
}
