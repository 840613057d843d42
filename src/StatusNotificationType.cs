/*
 * Status notification kinds: a category unlock, CATEGORYUNLOCK at zero, and an item becoming
 * available, ITEMAVAILABLE at one, so a default value means a category unlock.
 */
using System; using System.Collections; using System.Collections.Generic; using System.Linq;  
using GameSparks.Api.Requests;
using UnityEngine.SceneManagement;
using DG.Tweening;
using GameSparks.Core;
using Com.Google.Android.Gms.Common.Api;
using EasySteamLeaderboard;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using TMPro;
using UnityEngine.Events;
using LogEvent = GameSparks.Api.Requests.LogEventRequest;

public enum StatusNotificationType
{
    CATEGORYUNLOCK, ITEMAVAILABLE
}
