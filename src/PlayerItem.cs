using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player as the backend describes them (parsed from its JSON with JsonUtility), plus the
/// avatars and friend list the client fills in.
/// </summary>
[Serializable]
public class PlayerItem
{
    public string id;
    public string displayName;
    /// <summary>
    /// The Facebook avatar as a base64 PNG, so it survives saving.
    /// </summary>
    public string avatarString;
    public ScriptData scriptData;
    public PlayerIds externalIds;
    public GSLeaderboardRankings leaderboardRankings;

    public bool isUser;
    public bool isUserFriend;

    public Sprite facebookAvatar;
    public Sprite userAvatar;

    /// <summary>
    /// This player's own friends, when they have been fetched.
    /// </summary>
    public List<PlayerItem> friendList;
}
