/*
 * Kinds of local notification: bonus spin, objectives, the GET_USER_BACK series, and calendar play
 * and claim prompts.
 */
using System; using System.Collections; using System.Collections.Generic; using UnityEngine;  
using TMPro;
using UnityEngine.SceneManagement;

public enum LocalNotificationType
{
    BONUS_SPIN, OBJECTIVES_AVAILABLE, GET_USER_BACK, GET_USER_BACK_1, GET_USER_BACK_2, GET_USER_BACK_3, GET_USER_BACK_4, CALENDAR_PLAY_NEXT_DAY, CALENDAR_CLAIM_REWARD, CALENDAR_CLAIM_END_REWARD
}
