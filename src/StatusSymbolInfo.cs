using System;
using UnityEngine;

[Serializable]
public class StatusSymbolInfo
{
    //Id
    [HideInInspector]
    public string id;

    //Type of symbol
    [HideInInspector]
    public StatusSymbolType type;

    //Chips cost
    public long chips;

    //Reputation cost
    public long reputation;

    //Name
    public string name;

    //Symbol image
    public Sprite symbol;

    //Symbol glow image
    public Sprite symbolGlow;

    //Current state of this object
    public StatusSymbolState state;

    public StatusSymbolInfo(long chips, long reputation)
    {
        this.chips = chips;
        this.reputation = reputation;
        this.state = StatusSymbolState.UNAVAILABLE;
    }

    public StatusSymbolInfo(int index, StatusSymbolType type, long chips, long reputation)
    {
        //Id
        this.id = type + "_" + index;

        //Cost
        this.chips = chips;
        this.reputation = reputation;

        //State
        this.state = StatusSymbolState.UNAVAILABLE;

        //Set type
        this.type = type;
    }
    public override string ToString()
    {
        return string.Format("id:{0}, type:{1}, chips:{2}, reputation:{3}, state:{4}", id, type, chips, reputation, state);
    }
}
