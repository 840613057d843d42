/*
 * Defines the calendar day states and the objective kinds a calendar day can ask for, both as
 * serializable enums.
 */
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[Serializable]
public enum CalendarDayState {
    INACTIVE,
    ACTIVE,
    COMPLETED,
    MISSED
}

[Serializable]
public enum CalendarObjectiveType {
    PLAY_HANDS,
    WIN_HANDS,
    WIN_TOURNAMENT,
    WIN_GOLD,
    WIN_CHIPS
}
