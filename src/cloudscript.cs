/*
 * Plain data shapes for backend responses: account details, declined friend request ids, a friend
 * code, linked external ids, a leaderboard rank, and player data such as chips, tickets, level,
 * statistics and avatar.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UserAccountDetails
{
	public string countryCode;
	public string userId;
}

[Serializable]
public class DeclinedFriendRequests
{
	public List<string> declinedRequests;
}

[Serializable]
public class PlayerFriendCode
{
    public string playerFriendCode = null;
}

[Serializable]
public class PlayerIds {
    public string FB;
}

[Serializable]
public class ScriptData
{
    public PlayerData playerData;
}


[Serializable]
public class GSLeaderboardRankings
{
    public int levelLeaderboardRank;
}

[Serializable]
public class PlayerData
{
    /// <summary>
    /// Chips is a 64-bit integer, while Tickets and Level are 32-bit.
    /// </summary>
    public Int64 Chips;
    public int Tickets;
    public int Level;
    public StatisticsData Statistics;
    public string LastPlayedMatch;
    public string DeltaDNAID;
    public string Avatar;
    public int NotoriousRanking;
}
