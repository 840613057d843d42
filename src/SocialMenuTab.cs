/*
 * Tabs of the social menu: the player's own profile, friends and requests, then a friend's profile
 * and that friend's friend list.
 */
using System; using System.Collections; using System.Collections.Generic; using GameSparks.Api.Requests; using UnityEngine; using UnityEngine.EventSystems; using UnityEngine.UI;  
using TMPro;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine.SceneManagement;

public enum SocialMenuTab { Profile, Friends, Requests, FriendProfile, FriendFriends }
