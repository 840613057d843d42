// Stand-in for Steamworks.NET (Steamworks namespace and its SteamManager component): there is no Steam client here, so SteamAPI.Init answers false and SteamManager.Initialized is false.
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init() { return false; }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public override string ToString() { return m_SteamID.ToString(); }
    }

    public struct CGameID { }

    public static class SteamUser
    {
        /// <summary>No Steam user is signed in: the nil id.</summary>
        public static CSteamID GetSteamID() { return new CSteamID(0); }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return ""; }
    }

    /// <summary>A Steam callback registration; without a Steam client nothing is ever dispatched to it.</summary>
    public class Callback<T> { }

    public struct UserStatsReceived_t { }
    public struct UserStatsStored_t { }
    public struct UserAchievementStored_t { }
    public struct GameOverlayActivated_t { }
}

public class SteamManager : MonoBehaviour
{
    static bool? s_Initialized;

    /// <summary>Whether SteamAPI.Init succeeded; it never does here.</summary>
    public static bool Initialized { get { return s_Initialized ?? (s_Initialized = Steamworks.SteamAPI.Init()).Value; } }
}
