/*
 * Serializable leaderboard response: a list of entries, each holding a player's user id, last
 * level and rank.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class GSLeaderboardData
{

    public List<GSLeaderboardPlayer> data;
}

[Serializable]
public class GSLeaderboardPlayer
{

    public string userId;
    public int lastLevel;
    public int rank;
}
