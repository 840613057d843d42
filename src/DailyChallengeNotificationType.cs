/*
 * Enumerates daily challenge notification events for cooldown, availability and expiry, level up
 * and two completion steps, numbered from zero in order.
 */
using System; using GameSparks.Api.Requests; using System.Collections; using System.Collections.Generic; using UnityEngine;  
using UnityEngine.SceneManagement;

public enum DailyChallengeNotificationType
{
    COOLDOWN_STARTED,
    COOLDOWN_COMPLETED,
    AVAILABLE,
    AVAILABILITY_ALMOST_EXPIRED,
    AVAILABILITY_EXPIRED,
    AVAILABLE_AND_ALMOST_EXPIRED,
    LEVEL_UP,
    COMPLETED_1,
    COMPLETED_2
}
