/*
 * Holds one friend request's ids, display name and avatar, plus the two state strings naming who
 * sent it.
 */
using UnityEngine;
using System;

[Serializable]
public class FriendRequestItem
{
	public string id;
    public string challengeId;
	public string displayName;

	public PlayerIds externalIds;

    public Sprite facebookAvatar;
	
}
public class FriendRequestState
{
	public static string RECEIVED = "RECEIVED"; //they invited us
	public static string ISSUED = "ISSUED"; //we sent invitation
}
