using UnityEngine;

namespace EasySteamLeaderboard {
    /// <summary>
    /// Failed is zero, so an unset result reads as failure.
    /// </summary>
    public enum ESL_ResultCode {
        Failed,     //Query did not return 
        Success,    //Query returned leaderboard
        DoesNotExist,  //Leaderboard does not exist or exists but has no entries
        TimedOut,   //Query did not finish in time
        SteamworksNotInitialized
    }
}
