// Stand-in for the EasySteamLeaderboard plugin's types the game's vendored ESL files lack (entry, manager, leaderboards, UI components, RFG_ESL_Singleton): without a Steam client every leaderboard request answers SteamworksNotInitialized.
using System;
using System.Reflection;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable CS0067 // events nothing raises: no filter UI is shown here

namespace EasySteamLeaderboard
{
    public class RFG_ESL_Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T s_Instance;

        public static T Instance
        {
            get
            {
                if (s_Instance == null) s_Instance = FindObjectOfType<T>();
                if (s_Instance == null) s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                return s_Instance;
            }
        }
    }

    public class ESL_LeaderboardEntry
    {
        public string PlayerName;
        public int GlobalRank;
        public string Score;
        public Texture2D PlayerAvatar;
    }

    public class ESL_Manager : RFG_ESL_Singleton<ESL_Manager>
    {
        /// <summary>The player's Steam avatar; none without a Steam client.</summary>
        public Texture2D GetAvatar(CSteamID steamId) { return null; }
    }

    public class EasySteamLeaderboards : RFG_ESL_Singleton<EasySteamLeaderboards>
    {
        /// <summary>
        /// Answers on a later frame with resultCode SteamworksNotInitialized. The result type is the plugin's ESL_Leaderboard, which sits
        /// in the game's sources (out of this assembly's reach), so it is taken as a type argument and its ID and resultCode are set by name.
        /// </summary>
        public void GetLeaderboard<TLeaderboard>(string leaderboardId, Action<TLeaderboard> onLoaded, int startRange, int endRange) where TLeaderboard : new()
        {
            Debug.Log("EasySteamLeaderboards stand-in: leaderboard " + leaderboardId + " [" + startRange + ".." + endRange + "] asked: Steamworks is not initialised");
            var result = new TLeaderboard();
            typeof(TLeaderboard).GetField("ID")?.SetValue(result, leaderboardId);
            FieldInfo code = typeof(TLeaderboard).GetField("resultCode");
            code?.SetValue(result, Enum.Parse(code.FieldType, "SteamworksNotInitialized"));
            Later.Run(() => onLoaded(result));
        }
    }

    public class ESL_LeaderboardUI : MonoBehaviour
    {
        public enum LeaderboardFilter { Global, Friends }
    }

    public class ESL_LeaderboardFilterSelector : MonoBehaviour
    {
        public static event Action<ESL_LeaderboardUI.LeaderboardFilter> onFilterSelected;
    }

    /// <summary>One row of a leaderboard: name, rank, score and avatar.</summary>
    public class ESL_LeaderboardEntryUI : MonoBehaviour
    {
        public Text PlayerNameText;
        public Text RankText;
        public Text ScoreText;
        public Image AvatarImage;
        public Image UserBackground;

        public void Initialize(ESL_LeaderboardEntry entry) { Initialize(entry.PlayerName, entry.GlobalRank, entry.Score, entry.PlayerAvatar); }

        public void Initialize(string playerName, int rank, string score, Texture2D avatar)
        {
            if (PlayerNameText != null) PlayerNameText.text = playerName;
            if (RankText != null) RankText.text = rank > 0 ? rank.ToString() : "-";
            if (ScoreText != null) ScoreText.text = score;
            if (AvatarImage != null) AvatarImage.sprite = avatar != null ? Sprite.Create(avatar, new Rect(0, 0, avatar.width, avatar.height), new Vector2(0.5f, 0.5f)) : null;
        }

        public void Reset() { Initialize("", -1, "", null); }
    }
}
