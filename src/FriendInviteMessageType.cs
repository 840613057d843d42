/*
 * Kinds of friend invite message, with NONE at zero, so a default or unset value means no message.
 */
using System; using System.Collections; using System.Collections.Generic; using GameSparks.Api.Requests; using GameSparks.Core; using UnityEngine; using UnityEngine.EventSystems; using UnityEngine.UI;  
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using TMPro;
using UnityEngine.SceneManagement;

public enum FriendInviteMessageType { NONE, FRIEND_INVITE_RECEIVED, FRIEND_INCREASED }
