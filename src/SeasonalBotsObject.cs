/*
 * ScriptableObject asset wrapping a single SeasonalBotsData, created together with the asset.
 */
using System;
using UnityEngine;

[Serializable]
public class SeasonalBotsObject : ScriptableObject
{
    public SeasonalBotsData data = new SeasonalBotsData();
}
