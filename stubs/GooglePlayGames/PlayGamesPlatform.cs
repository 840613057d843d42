// Stand-in for the Google Play Games plugin (GooglePlayGames, .BasicApi) and the Unity engine's UnityEngine.SocialPlatforms.ILocalUser: signs in a local user; achievement and score reports are logged, kept locally and answered with success on a later frame.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Only two members of Unity's ILocalUser are here; the real interface also has friends,
    /// underage and the IUserProfile members.
    /// </summary>
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform s_Instance;
        readonly LocalUser m_User = new LocalUser();
        readonly Dictionary<string, Achievement> m_Achievements = new Dictionary<string, Achievement>();

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get { return s_Instance ?? (s_Instance = new PlayGamesPlatform()); } }
        public static PlayGamesPlatform Activate() { Log("activated"); return Instance; }

        public ILocalUser localUser { get { return m_User; } }

        static void Log(string message) { Debug.Log("PlayGamesPlatform stand-in: " + message); }

        static void Answer(Action<bool> callback) { if (callback != null) Later.Run(() => callback(true)); }

        public void SignOut() { Log("signed out"); m_User.authenticated = false; }
        public void ShowLeaderboardUI() { Log("leaderboards UI asked (nothing is shown)"); }
        public void ShowAchievementsUI() { Log("achievements UI asked (nothing is shown)"); }

        /// <summary>
        /// Nothing is sent to a leaderboard and the score is not kept; the callback always gets
        /// true.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Log("score " + score + " reported to leaderboard " + board);
            Answer(callback);
        }

        /// <summary>The local achievement state; an id never reported before is locked at 0 of 100 steps (no service gives the real totals here).</summary>
        public Achievement GetAchievement(string achievementId)
        {
            if (!m_Achievements.TryGetValue(achievementId, out Achievement a))
                m_Achievements[achievementId] = a = new Achievement { Name = achievementId, TotalSteps = 100, UnlockedImageUrl = "" };
            return a;
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            Achievement a = GetAchievement(achievementId);
            a.CurrentSteps = Math.Max(a.CurrentSteps, (int)Math.Round(progress / 100.0 * a.TotalSteps));
            if (progress >= 100.0) a.IsUnlocked = true;
            Log("achievement " + achievementId + " progress " + progress + (a.IsUnlocked ? " (unlocked)" : ""));
            Answer(callback);
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            Achievement a = GetAchievement(achievementId);
            a.CurrentSteps = Math.Min(a.TotalSteps, a.CurrentSteps + steps);
            if (a.CurrentSteps >= a.TotalSteps) a.IsUnlocked = true;
            Log("achievement " + achievementId + " incremented by " + steps + " to " + a.CurrentSteps + "/" + a.TotalSteps + (a.IsUnlocked ? " (unlocked)" : ""));
            Answer(callback);
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            /// <summary>
            /// Always succeeds with no sign-in screen, unlike a real Google sign-in.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                Log("local user signed in");
                Later.Run(() => { authenticated = true; callback?.Invoke(true); });
            }
        }
    }

    /// <summary>Only named by the game's own IClientImpl.</summary>
    public interface TokenClient { }
}

namespace GooglePlayGames.BasicApi
{
    public class Achievement
    {
        public string Name { get; internal set; }
        public ulong Points { get; internal set; }
        public int CurrentSteps { get; internal set; }
        public int TotalSteps { get; internal set; }
        public bool IsUnlocked { get; internal set; }
        public string UnlockedImageUrl { get; internal set; }
    }

    // Only named by the game's own IClientImpl.
    public class PlayGamesClientConfiguration { }
    public class PlayerStats { }
    public enum CommonStatusCodes { Success = 0 }
}

namespace GooglePlayGames.Native.PInvoke
{
    // Only named by the game's own IClientImpl.
    public class PlatformConfiguration { }
}
