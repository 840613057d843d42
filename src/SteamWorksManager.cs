/*
 * Declares a static instance field, a CGameID and Steamworks callback fields for stats received,
 * stats stored and achievements stored.
 */
using Steamworks;
using UnityEngine;

public class SteamWorksManager : MonoBehaviour 
{
    public static SteamWorksManager instance;

    private CGameID m_GameID;
    
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;
}
