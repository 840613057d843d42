/*
 * Keeps the player's friend list and the views built from it. It asks the backend for the user's
 * own list or for a friend's list, and OnAPIActionComplete, subscribed in Awake, handles the
 * replies. A reply for the user's own list rebuilds three things: the friend list, a level
 * leaderboard list that also holds the user, and a map of friends grouped by last played spot. It
 * then requests leaderboard data, and that reply fills in levels and ranks. Avatars come from a
 * queue, taken from the avatar pool when present or downloaded otherwise. FriendListData is read
 * by Init and written after each change, so Init must run before a reply arrives or before the
 * friend list getter falls back to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class FriendManager : Singleton<FriendManager> {
	[Serializable]
	public class FriendListData {
		public List<PlayerItem> friendList = new List<PlayerItem>();
	}

	/// <summary>
	/// Null until Load or ClearAllData assigns it.
	/// </summary>
	private FriendListData data;

	/// <summary>
	/// Requested avatar size in pixels, sent as the width and height parameters of the download
	/// URL.
	/// </summary>
	private int m_ImageWidth = 200;
	private int m_ImageHeight = 200;

	/// <summary>
	/// The user's friends from the latest non-empty reply. PlayerItem objects here are shared with
	/// data.friendList and m_LevelLeaderboardList, so a change to one item shows in all three.
	/// </summary>
	private List<PlayerItem> m_PlayerFriends = new List<PlayerItem>();
	private List<PlayerItem> m_LevelLeaderboardList = new List<PlayerItem>();
	/// <summary>
	/// Friends keyed by the spot id of their last played match; rebuilt on each non-empty own-list
	/// reply.
	/// </summary>
	private Dictionary<string, List<PlayerItem>> m_SpotFriendList = new Dictionary<string, List<PlayerItem>>();

	/// <summary>
	/// PlayerItems whose avatar still has to be set; LoadAvatarInQueue takes them one at a time.
	/// </summary>
	private Queue m_LoadFriendAvatarQueue = new Queue();
	/// <summary>
	/// Saved match count from which the empty-list upsell shows again; as read below, 0 means show
	/// now and -1 means never.
	/// </summary>
	public static string NEXT_UPSELL_SAVE_KEY = "friendCarouselUpsell_nextUpsell";
	public static string TIMES_UPSELL_SHOWN_SAVE_KEY = "friendCarouselUpsell_timesShown";
	public static List<int> UPSELL_INTERVAL = new List<int> {
			0,
			1,
			3,
			7,
			14
		};
	public static System.Action OnFriendsLoaded;
	public static System.Action OnLeaderboardLoaded;

	public static System.Action<Sprite, string> OnFriendAvatarLoaded;

	public static System.Action<PlayerItem> OnFriendsFriendListLoaded;

	public static System.Action<FriendInviteMessageType, int, string> OnShowFriendsMessage;

    public int ImageWidth {
        get
        {
            return m_ImageWidth;
        }
    }

    public int ImageHeight
    {
        get
        {
            return m_ImageHeight;
        }
    }

    #region properties

    public List<PlayerItem> GetPlayerFriendsList
    {
        get
        {
			// Falls back to the persisted list while no reply has filled m_PlayerFriends, e.g. on
			// a fresh start before the backend answers.
			if (m_PlayerFriends.Count > 0)
			{
				return m_PlayerFriends;
            }
			return data.friendList;
        }
		set
		{
			m_PlayerFriends = value;
		}
    }

	public List<PlayerItem> GetLevelLeaderboardList
	{
		get
		{
			return m_LevelLeaderboardList;
		}
	}
	
	public Dictionary<string, List<PlayerItem>> GetSpotFriendList
	{
		get
		{
			return m_SpotFriendList;
		}
		set
		{
			m_SpotFriendList = value;
		}
	}

	private PlayerItem m_UserPlayerItem;

	private bool m_ForceUpdateLeaderboard;
	/// <summary>
	/// One-shot flag: the next backendSaveProfile completion clears it and re-requests the level
	/// leaderboard.
	/// </summary>
	public bool ForceUpdateLeaderboard
	{
		get { return m_ForceUpdateLeaderboard; }
		set { m_ForceUpdateLeaderboard = value; }
	}

	private bool m_ShowUpsell;
	public bool ShowUpsell
	{
		get
		{
			return m_ShowUpsell;
		}
	}

    #endregion
	
	
	public void Init() {
		Load();
	}

	void Awake() {
		APIManager.OnAPIActionComplete += OnAPIActionComplete;
    }
	
	public override void OnDestroy() {
		APIManager.OnAPIActionComplete -= OnAPIActionComplete;
    }

	public void BackendGetSocialFriendlist(string playerId) {
		BackendGetSocialFriendlist(playerId, false);	
	}

	public void BackendGetSocialFriendlist(bool forced = false) {
		BackendGetSocialFriendlist("", forced);	
	}

	private void BackendGetSocialFriendlist(string playerId, bool forced) {
		// An empty id means the user's own list. For another player, an already loaded, non-empty
		// friend list blocks the request; otherwise forced is switched on, so every request for
		// another player that gets past this check is sent forced.
		if (!forced && playerId != "" && playerId != SocialManager.Instance.UserAccountDetails.userId)
        {
			PlayerItem friend = GetFriend(playerId);
			if (friend != null && friend.friendList != null && friend.friendList.Count >= 1)
            {
				Debug.Log("FriendManager blocked getFriendList request; forced is " + forced.ToString() +
							" and friendList for " + playerId + " is already loaded");
				return;
			}

			forced = true;

		}


		RequestManager.Instance.SendRequest("backendGetSocialFriendlist", forced, new object[] { playerId });
	}

	private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
	{
		if (actionName == "backendGetSocialFriendlist")
		{
			// The reply carries the list at index 0 and the requested player id at index 1; an
			// empty id marks the user's own list.
			string playerId = (string)args[1];

			if (playerId != "")
			{
				// Copies the list before flags are set and it is sorted. Every entry is queued for
				// an avatar, and isUserFriend is set when its id is also among the user's friends.
				List<PlayerItem> tempList = new List<PlayerItem>((List<PlayerItem>) args[0]);

				for (int i = 0; i < tempList.Count; i++)
				{

                    m_LoadFriendAvatarQueue.Enqueue(tempList[i]);

					bool isMyFriend = m_PlayerFriends.Exists(a => a.id == tempList[i].id);
                    tempList[i].isUserFriend = isMyFriend;
                }
                
                LoadAvatarInQueue();

                PlayerItem friend = GetFriend(playerId);

                tempList = tempList.OrderBy(a => a.displayName).ToList();

                // If the player is not among the user's friends, the avatars are still queued but
                // nothing is stored or announced.
                if (friend == null) return;

                friend.friendList = new List<PlayerItem>(tempList);

				if (OnFriendsFriendListLoaded != null) OnFriendsFriendListLoaded(friend);
			}
			else if (args.Length > 0)
			{
				List<PlayerItem> tempList = new List<PlayerItem>((List<PlayerItem>) args[0]);

				// Compared with the persisted count, not the in-memory one: e.g. 4 saved friends
				// and a reply of 5 raises FRIEND_INCREASED.
				if (tempList.Count > data.friendList.Count)
                {
					if (OnShowFriendsMessage != null)
						OnShowFriendsMessage(FriendInviteMessageType.FRIEND_INCREASED, 0, "");
				}

				LogFriendList(tempList);

				if (tempList.Count > 0)
				{
					m_UserPlayerItem = CreateUserPlayerItem();

					m_PlayerFriends = tempList;

                    data.friendList = new List<PlayerItem>(m_PlayerFriends);

					// The user is added to the leaderboard list only, not to the friends or the
					// spot map. The leaderboard request asks for as many entries as that list
					// holds, e.g. 5 friends plus the user gives 6.
					m_LevelLeaderboardList = new List<PlayerItem>(m_PlayerFriends);
					m_LevelLeaderboardList.Add(m_UserPlayerItem);
										
					RequestManager.Instance.SendRequest("backendRetrieveLeaderboard", true, new object[] { m_LevelLeaderboardList.Count, true, "LEADERBOARD_LEVEL" });
					
					m_SpotFriendList = new Dictionary<string, List<PlayerItem>>();
					for(int i=0; i< m_PlayerFriends.Count;i++)
					{
						// Spot keys come straight from each friend's saved LastPlayedMatch;
						// friends with the same value end up in one list.
						string lastPlayedspot = m_PlayerFriends[i].scriptData.playerData.LastPlayedMatch;

                        if (!m_SpotFriendList.ContainsKey(lastPlayedspot))
						{
							m_SpotFriendList.Add(lastPlayedspot, new List<PlayerItem>());
						}
						m_SpotFriendList[lastPlayedspot].Add(m_PlayerFriends[i]);
					}
					
					#region load FriendAvatars
					
					for(int i=0; i< m_PlayerFriends.Count; i++)
					{						
						m_LoadFriendAvatarQueue.Enqueue(m_PlayerFriends[i]);
                    }

                    LoadAvatarInQueue();

                    // Saves the new friend list; avatar downloads that finish later save again.
                    Save();
					#endregion
				}
				else
				{
					// An empty reply leaves the previous friend lists untouched and only decides
					// the upsell. The default 0 shows it. A saved value of 10 hides it at 9
					// matches played and shows it at 10. A value of -1 hides it whatever the match
					// count.
					var nextUpsell = SaveAndLoadProxy.Instance.LoadInt(NEXT_UPSELL_SAVE_KEY, 0);
					if (Singleton<Statistics>.Instance.data.totalMatchesPlayed >= nextUpsell || nextUpsell == 0)
					{
						m_ShowUpsell = true;
					}
					else
					{
						m_ShowUpsell = false;
                    }

					if (nextUpsell == -1)
					{
						m_ShowUpsell = false;
					}

				}

				// Raised for both empty and non-empty own-list replies, after the upsell flag is
				// set.
				if (OnFriendsLoaded != null) OnFriendsLoaded();

			}
		}
		else if (actionName == "backendRetrieveLeaderboard")
        {
			// Leaderboard replies carry the type at index 0 and the data at index 1; other types
			// skip the merge but still save, sort and notify.
			string leaderboardType = (string)args[0];
			
			if (leaderboardType == "LEADERBOARD_LEVEL")
            {
				GSLeaderboardData tempLeaderboardData = (GSLeaderboardData) args[1];

				// Matches entries by id and copies level and rank into the shared PlayerItems, so
				// the Save below also writes them for friends held in data.friendList.
				for (int i = 0; i<m_LevelLeaderboardList.Count; i++)
                {
					for (int j = 0; j < tempLeaderboardData.data.Count; j++)
					{
						if (m_LevelLeaderboardList[i].id == tempLeaderboardData.data[j].userId)
                        {
							m_LevelLeaderboardList[i].scriptData.playerData.Level = tempLeaderboardData.data[j].lastLevel;
							m_LevelLeaderboardList[i].leaderboardRankings.levelLeaderboardRank = tempLeaderboardData.data[j].rank;
						}
					}
                }
			}

			Save();

			
			// Sorts ascending by rank. The user's item starts at rank 0, so until a reply gives it
			// a rank it sorts first.
			m_LevelLeaderboardList = m_LevelLeaderboardList.OrderBy(a => a.leaderboardRankings.levelLeaderboardRank).ToList();

			if (OnLeaderboardLoaded != null) OnLeaderboardLoaded();
        }
		else if (actionName == "backendSaveProfile")
        {
			// Only a save that follows setting ForceUpdateLeaderboard triggers a refresh, and only
			// when a leaderboard list exists.
			if (m_ForceUpdateLeaderboard)
            {
				m_ForceUpdateLeaderboard = false;

				if (m_LevelLeaderboardList.Count > 0)
                {
					RequestManager.Instance.SendRequest("backendRetrieveLeaderboard", true, new object[] { m_LevelLeaderboardList.Count, true, "LEADERBOARD_LEVEL" });
				}
			}
        }
	}

	 /// <summary>
	 /// Linear search by id over the user's friends only; returns null when not found.
	 /// </summary>
	 public PlayerItem GetFriend(string playerId)
	 {
		for(int i=0;i<m_PlayerFriends.Count; i++)
		{
			if(m_PlayerFriends[i].id == playerId)
			{
				return m_PlayerFriends[i];
			}
		}
		
		return null;
	}

	/// <summary>
	/// Debug checks, skipped in release builds: logs when a non-empty list turns empty and reports
	/// each repeated id after its first occurrence.
	/// </summary>
	private void LogFriendList(List<PlayerItem> friends)
    {
		if (GameManager.Instance.releaseBuild)
        {
			return;
        }

		if (m_PlayerFriends.Count > 0 && friends.Count == 0)
        {
			Debug.Log("<color=red>FriendManager; FRIENDLIST SUDDENLY EMPTY</color> friendCount before:" + m_PlayerFriends.Count);

		}

		List<string> list = new List<string>();

		for (int i = 0; i< friends.Count; i++)
        {
			if (list.IndexOf(friends[i].id) != -1)
            {
				Debug.LogError("<color=red>FriendManager; FOUND DUPLICATE FRIEND!</color> name:" + friends[i].displayName + ", id:" + friends[i].id);
			}else
            {
				list.Add(friends[i].id);
            }
        }
	}

	/// <summary>
	/// Builds the user's own entry from the current account, currency, level and statistics; with
	/// no last played tournament the spot defaults to MIAMI.
	/// </summary>
	private PlayerItem CreateUserPlayerItem()
    {
		string lastPlayedMatch = "";
		if (TournamentManager.Instance.LastPlayedTournament != null)
		{
            lastPlayedMatch = TournamentManager.Instance.LastPlayedTournament.spotId;
        }
		else
		{
			lastPlayedMatch = "MIAMI";
        }
		
		var userItem = new PlayerItem()
		{
			isUser = true,
			id = SocialManager.Instance.UserAccountDetails.userId,
			displayName = SocialManager.Instance.GetFacebookUserName,
			leaderboardRankings = new GSLeaderboardRankings()
			{
				levelLeaderboardRank = 0
			},
			scriptData = new ScriptData()
			{
				playerData = new PlayerData()
				{
					Chips = PlayerManager.Instance.UserChips,
					Tickets = PlayerManager.Instance.UserTickets,
					Level = Singleton<LevelManager>.Instance.GetUserLevel(),
					Statistics = Singleton<Statistics>.Instance.data,
					LastPlayedMatch = lastPlayedMatch,
					DeltaDNAID = DeltaDNA.DDNA.Instance.UserID,
					Avatar = PlayerManager.Instance.UserInfo.AvatarName		
				}
			}
		};
		
		return userItem;
	}
	
	/// <summary>
	/// Downloads the avatar by the player's external id at the configured size. On success it
	/// builds a sprite with a centered pivot, stores a Base64 PNG copy, adds both to the avatar
	/// pool, notifies and saves. Either way it then moves to the next queued player, so downloads
	/// within one chain run one after another.
	/// </summary>
	private IEnumerator LoadAvatar(PlayerItem playerItem)
	{
		string textureUrl = "https://graph.facebook.com/" + playerItem.externalIds.FB + "/picture?type=square" + "&width=" + m_ImageWidth + "&height=" + m_ImageHeight;

		WWW www = new WWW(textureUrl);

		yield return www;

		if (string.IsNullOrEmpty(www.error))
        {
			Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(.5f, .5f));

			playerItem.facebookAvatar = sprite;

			string temp = Convert.ToBase64String(playerItem.facebookAvatar.texture.EncodeToPNG());

			playerItem.avatarString = temp;

			AvatarPool.Instance.AddAvatarToPool(playerItem.id, playerItem.facebookAvatar, playerItem.avatarString);

			if(OnFriendAvatarLoaded != null) OnFriendAvatarLoaded(playerItem.facebookAvatar, playerItem.id);
			
			Save();
		}

        LoadAvatarInQueue();
    }

    /// <summary>
    /// Takes one player from the queue. A pooled avatar is applied at once, and the next item is
    /// taken before its event fires. Otherwise a download coroutine starts and continues the queue
    /// when done. Calling this while a download is running starts a second chain over the same
    /// queue.
    /// </summary>
    private void LoadAvatarInQueue()
    {
        if (m_LoadFriendAvatarQueue.Count > 0)
        {
            var playerItem = (PlayerItem)m_LoadFriendAvatarQueue.Dequeue();

			bool avatarExists = AvatarPool.Instance.AvatarExistsInPool(playerItem.id);
			if(avatarExists)
			{
				playerItem.facebookAvatar = AvatarPool.Instance.RetrieveFacebookAvatarFromPool(playerItem.id);
				playerItem.avatarString = AvatarPool.Instance.RetrieveAvatarStringFromPool(playerItem.id);
                LoadAvatarInQueue();

				if(OnFriendAvatarLoaded != null)
				{
					OnFriendAvatarLoaded(playerItem.facebookAvatar, playerItem.id);
				}
			}else
			{
                StartCoroutine(LoadAvatar(playerItem));
            }
        }
    }
	
	/// <summary>
	/// Resets only the persisted friend data and deletes the saved account and consent keys; the
	/// in-memory lists keep their contents.
	/// </summary>
	public void ClearAllData()
	{
		data = new FriendListData();

        Singleton<SaveAndLoadProxy>.Instance.Delete("FriendListData");
        Singleton<SaveAndLoadProxy>.Instance.Delete("UserAccountDetails");
        Singleton<SaveAndLoadProxy>.Instance.Delete(PrivacyManager.SAVE_KEY_CONSENT_GIVEN);
		Singleton<SaveAndLoadProxy>.Instance.Delete(PrivacyManager.SAVE_KEY_PENDING_CONSENT);

		Debug.Log("Friends Data is successfully cleared");
	}

	private void Save() {

		SaveAndLoadProxy.Instance.Save("FriendListData", JsonUtility.ToJson(data));
	}
	
	/// <summary>
	/// Missing or empty saved JSON gives an empty FriendListData.
	/// </summary>
	private void Load() {

		string jsonData = SaveAndLoadProxy.Instance.Load("FriendListData");
		if(string.IsNullOrEmpty(jsonData)) {
			data = new FriendListData();
		} else {
            data = JsonUtility.FromJson<FriendListData>(jsonData);
		}
	}
}
