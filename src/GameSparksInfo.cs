/*
 * Serializable settings listing, per version string, whether GameSparks is enabled and a request
 * interval.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameSparksInfo
{
    public List<GameSparksItem> versions = new List<GameSparksItem>();
}

[Serializable]
public class GameSparksItem
{
    public string version;
    public bool gameSparksEnabled;
    public int intervalPerRequest;
}
