/*
 * Holds four double feel values; ToString prints them as comma-separated name:value pairs, e.g.
 * winFeelPerc:0.5,otherChanceFeelPerc:0.2 and so on.
 */
using UnityEngine;

public class PlayerFeelObject
{
    public double winFeelPerc;
    public double otherChanceFeelPerc;
    public double oppDiff;
    public double oppDiffPerc;

    public override string ToString()
    {
        return string.Format("winFeelPerc:{0},otherChanceFeelPerc:{1},oppDiff:{2},oppDiffPerc:{3}", winFeelPerc, otherChanceFeelPerc, oppDiff, oppDiffPerc);
    }
}
