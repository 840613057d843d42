/*
 * Serializable holder of three integer reward values, assigned together by the constructor and
 * kept in public fields.
 */
using System;
using UnityEngine;

[Serializable]
public class RewardData
{
    public int first;
    public int second;
    public int third;

    public RewardData(int first, int second, int third)
    {
        this.first = first;
        this.second = second;
        this.third = third;
    }
}
