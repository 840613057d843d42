/*
 * One spinner slot: the prize type, its amount and its win chance.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public struct SpinnerItemData
{
    public SpinnerPrizeType type;
    public long amount;
    public float winPercentage;
}
