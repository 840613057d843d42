using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StatusSymbolCategory
{
    //Id
    public string id;

    //Type of symbols this loot contains
    public StatusSymbolType type;

    //Reputation required
    public long reputation;

    //State
    public StatusSymbolState state;

    //Items in this category ordered from cheapest to most expensive
    public List<StatusSymbolInfo> items;

    //Unlock level
    public int userLevel;

    /// <summary>
    /// The ids built here use the enum type, while Load rebuilds them from category.id. Setting
    /// items to null at the end only clears the parameter.
    /// </summary>
    public StatusSymbolCategory(StatusSymbolType type, long reputation, List<StatusSymbolInfo> items, int userLevel)
    {
        this.type = type;
        this.reputation = reputation;
        this.userLevel = userLevel;

        //Convert input
        this.items = new List<StatusSymbolInfo>();
        for (int i = 0, len = items.Count; i < len; i++)
        {
            //Generate ID
            this.items.Add(new StatusSymbolInfo(i, type, items[i].chips, items[i].reputation));
        }

        //Done
        items = null;
    }
}
