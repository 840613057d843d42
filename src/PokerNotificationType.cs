/*
 * Poker table notices for a skipped round or a busted player.
 */
using System; using System.Collections.Generic; using GameSparks.Api.Responses; using UnityEngine; using GameSparks.Api.Requests; using System.Collections;  
using GameSparks.Core;

public enum PokerNotificationType
{
    SkipRound,
    PlayerBusted
}
