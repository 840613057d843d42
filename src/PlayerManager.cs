/*
 * Keeps one persistent manager that owns the local user's saved stats and the pool of computer
 * opponents, and builds the seat list for each match. UserInfo routes chips, tickets, reputation
 * and avatar name through SaveAndLoadProxy string keys, while plain PlayerInfo keeps them in
 * serialized fields, so bot entries never touch storage. Avatars for a player id are looked up in
 * the order user, buddy, notorious list, bot list, then a seasonal id range, and the ids made by
 * AddNotoriousPlayer and AddSeasonalPlayer are decoded by GetAvatar with the same arithmetic. The
 * chips, tickets and reputation setters write storage first, then raise OnUserInfoChanged and
 * report the change through GameEvents.
 */
using DG.Tweening;
using GameSparks.Core;
using GameSparks.Api.Requests;
using IxdeTo.PokerWorld.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Needs a PlayerManagerConfig on the same GameObject, which supplies the bot list during Init.
/// </summary>
[RequireComponent(typeof(PlayerManagerConfig))]
public class PlayerManager : MonoBehaviour {
    public delegate void UserInfoChangedDelegate(UserInfo userInfo);
    /// <summary>
    /// Static hook raised with the user record after Init, after every user stat or avatar change
    /// and after Reset; a subscriber only sees changes made after it attaches.
    /// </summary>
    public static UserInfoChangedDelegate OnUserInfoChanged;

    [SerializeField]
    private PlayerManagerConfig _playerConfig;

    /// <summary>
    /// The user's record; its stat properties read and write storage, so this object holds no copy
    /// of chips, tickets or reputation.
    /// </summary>
    public UserInfo _userInfo;

    public List<PlayerInfo> _playerInfoList;

    public static string FACEBOOK_AVATAR_NAME = "facebookAvatar";
    public static string SEASONAL_BOTS_REMOTE_KEY = "SEASONAL_BOTS";

    public Sprite FacebookAvatar;
    /// <summary>
    /// Seasonal bot ids are 1000000 plus season times 1000 plus the avatar's trailing number, so
    /// each season gets a block of 1000 ids; GetAvatar treats any id at or above this value as
    /// seasonal.
    /// </summary>
    private int m_SeasonalBotIdsStartAt = 1000000;
    private int m_SeasonalBotIncreaseRate = 1000;

    private bool _userIsUpdated;

    #region Singleton

    private static PlayerManager _instance;

    public static PlayerManager Instance {
        get { return _instance; }
    }

    /// <summary>
    /// Only the first instance is kept across scene loads and runs Init; any later copy destroys
    /// its own GameObject.
    /// </summary>
    void Awake() {
        if (_instance == null) {
            _instance = this;
            Init();

            DontDestroyOnLoad(gameObject);
        }
        else {
            Destroy(gameObject);
        }
    }

    #endregion

    #region Init

    /// <summary>
    /// Order matters: the user record must load from storage before its PlayerId is passed to the
    /// config, and listeners are told before the avatar sprite is resolved.
    /// </summary>
    private void Init() {
        _userInfo.Init();
        _playerConfig = GetComponent<PlayerManagerConfig>();
        _playerInfoList = _playerConfig.GetPlayerList(_userInfo.PlayerId);
        
        if(OnUserInfoChanged != null) {
            OnUserInfoChanged(_userInfo);
        }

        // The saved avatar name is turned back into a sprite, searched first among bot sprites and
        // then among inventory avatar items; a name equal to FACEBOOK_AVATAR_NAME is left
        // unresolved here.
        string avatarName = UserInfo.AvatarName;

        if (avatarName != FACEBOOK_AVATAR_NAME) {
            bool isFound = false;

            foreach (PlayerInfo player in Instance.PlayerInfoList) {
                if (player.avatar.name == avatarName) {
                    // Assigning through UserAvatar rewrites AvatarName with the same value and
                    // raises OnUserInfoChanged a second time.
                    UserAvatar = player.avatar;
                    isFound = true;
                    break;
                }
            }

            if (!isFound) {
                // Inventory item ids are compared to the name and the item icon becomes the
                // sprite; if neither search matches, the avatar sprite stays unchanged.
                foreach (InventoryItem item in Singleton<Inventory>.Instance.GetAllItemsOfCategory(Category.AVATARS)) {
                    if (item.id == avatarName) {
                        UserAvatar = item.Icon;
                        isFound = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks the bot-list sprite named avatar_player; if no sprite has that name nothing changes
    /// and no event fires.
    /// </summary>
    public void SetDefaultAvatar() {
        foreach (PlayerInfo player in Instance.PlayerInfoList) {
            if (player.avatar.name == "avatar_player") {
                UserAvatar = player.avatar;
                break;
            }
        }
    }

    public void SetAvatarAfterLogout() {
        // Only a user showing the FACEBOOK_AVATAR_NAME avatar is switched back to the
        // avatar_player sprite; any other chosen avatar is kept.
        if (UserInfo.AvatarName == FACEBOOK_AVATAR_NAME) {
            foreach (PlayerInfo player in Instance.PlayerInfoList) {
                if (player.avatar.name == "avatar_player") {
                    UserAvatar = player.avatar;
                    break;
                }
            }
        }
    }

    private void OnDestroy() {
    }

    private void HandleListeners(bool add) {
    }

    private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1) {
        // The stored flag defaults to -1 when absent, so the avatar notice is considered only once
        // the flag was saved as exactly 1.
        int introAnimationDone = Singleton<SaveAndLoadProxy>.Instance.LoadInt("IntroAnimationDone", -1);
        //whether if after the intro animation is shown
        if (introAnimationDone == 1) {
            CheckForShowAvatarInfo();
        }
    }

    private void CheckForShowAvatarInfo() {
        //Check if saved app version is same as current app version(because on update we want to show this info)
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey("APPLICATION_VERSION")
            && Application.version == Singleton<SaveAndLoadProxy>.Instance.Load("APPLICATION_VERSION")) {
            return;
        }

        // The version is saved only when the notice is actually shown, so a load in another scene
        // or with a custom avatar leaves the check to run again later.
        if (SceneManager.GetActiveScene().name == "WorldSceneNewV3"
            && UserInfo.AvatarName == "avatar_player") {
            MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.NEW_AVATARS_INFO);
            Singleton<SaveAndLoadProxy>.Instance.Save("APPLICATION_VERSION", Application.version);
        }
    }

    void Update() {
    }

    #endregion

    #region public Access

    public bool IsUser(int id) {
        return id == UserInfo.PlayerId;
    }

    private UserInfo GetUserInfo() {
        return _userInfo;
    }

    public List<PlayerInfo> PlayerInfoList {
        get { return _playerInfoList; }
        set { _playerInfoList = value; }
    }

    /// <summary>
    /// Needs at least one entry in the bot list; an empty list makes the index throw.
    /// </summary>
    public Sprite GetRandomAvatar() {
        return _playerInfoList[Random.Range(0, _playerInfoList.Count)].avatar;
    }

    /// <summary>
    /// Returns the avatar of the player its playerID matches
    /// </summary>
    /// <param name="playerId">Id of the player to get the avatar of</param>
    /// <returns>The avatar of the player</returns>
    public Sprite GetAvatar(int playerId) {
        //If its for the userprofile
        if (playerId == _userInfo.PlayerId)
            return _userInfo.avatar;

        //If its for buddy
        if (Singleton<BuddyManager>.Instance != null && playerId == (Singleton<BuddyManager>.Instance.buddy.notoriousListPosition + 1000)) {
            return Singleton<BuddyManager>.Instance.buddy.avatar;
        }

        // Notorious players and the buddy use id 1000 plus their list position, the same id
        // AddNotoriousPlayer gives them; for example position 3 matches id 1003.
        List<NotoriousPlayer> notoriousPlayerList = NotoriousList.Instance.GetList();
        for (int i = 0; i < notoriousPlayerList.Count; i++) {
            if ((notoriousPlayerList[i].notoriousListPosition + 1000) == playerId) {
                return notoriousPlayerList[i].avatar;
            }
        }

        for (int i = 0; i < _playerInfoList.Count; i++) {
            if (_playerInfoList[i].PlayerId == playerId)
                return _playerInfoList[i].avatar;
        }

        // Only reached when no earlier source matched; a seasonal id whose icon cannot be found
        // drops through to the random fallback.
        if(playerId >= m_SeasonalBotIdsStartAt) {
            var avatar = GetSeasonalPlayerAvatar(playerId);
            if(avatar != null) {
                return avatar;
            }
        }

        // An unmatched id gets a random bot sprite, so repeated calls for the same unknown id can
        // return different avatars.
        return _playerInfoList[Random.Range(0, _playerInfoList.Count)].avatar;
    }

    /// <summary>
    /// Returns the avatar of the player its playerName matches
    /// </summary>
    /// <param name="playerName">Name of the player to get the avatar of</param>
    /// <returns>The avatar of the player</returns>
    public Sprite GetAvatarByName(string playerName) {
        //If its for buddy
        if (Singleton<BuddyManager>.Instance != null && playerName == Singleton<BuddyManager>.Instance.buddy.playerName) {
            return Singleton<BuddyManager>.Instance.buddy.avatar;
        }

        // Name lookups skip the user and seasonal bots; the first notorious or bot entry with a
        // matching name wins, so duplicate names resolve to the earliest entry.
        List<NotoriousPlayer> notoriousPlayerList = NotoriousList.Instance.GetList();
        for (int i = 0; i < notoriousPlayerList.Count; i++) {
            if (notoriousPlayerList[i].playerName == playerName) {
                return notoriousPlayerList[i].avatar;
            }
        }

        for (int i = 0; i < _playerInfoList.Count; i++) {
            if (_playerInfoList[i].Name == playerName)
                return _playerInfoList[i].avatar;
        }

        return _playerInfoList[Random.Range(0, _playerInfoList.Count)].avatar;
    }

    /// <summary>
    /// Returns the avatar of the player its avatarName matches
    /// </summary>
    /// <param name="avatarName">Avatar name of the player to get the avatar of</param>
    /// <returns>The avatar of the player</returns>
    public Sprite GetAvatarByAvatarName(string avatarName) {
        // Compares sprite asset names, not avatar ids, and only among bot entries; an unknown name
        // yields a random bot sprite.
        foreach (PlayerInfo player in Instance.PlayerInfoList) {
            if (player.avatar.name == avatarName) {
                return player.avatar;
            }
        }

        return _playerInfoList[Random.Range(0, _playerInfoList.Count)].avatar;
    }

    /// <summary>
    /// Returns sprite of the avatar for the played from the script data we set in the backend
    /// </summary>
    /// <param name="avatar">Avatar string</param>
    /// <param name="name">Name of the player</param>
    /// <returns>Avatar of player</returns>
    public Sprite GetPlayerFriendAvatar(Sprite avatar, string name, int playerID) {
        // Friends are matched by display name, not by id; the first friend with that name decides,
        // except that an empty avatarString lets the loop keep looking.
        List<PlayerItem> playerFriendList = Singleton<FriendManager>.Instance.GetPlayerFriendsList;
        for (int i = 0; i < playerFriendList.Count; i++) {
            if (playerFriendList[i].displayName == name) {
                if (playerFriendList[i].scriptData.playerData.Avatar == PlayerManager.FACEBOOK_AVATAR_NAME || playerFriendList[i].userAvatar == null) {
                    //Getting bytearray from string(base64)
                    string avatarString = Singleton<FriendManager>.Instance.GetPlayerFriendsList[i].avatarString;
                    if (!string.IsNullOrEmpty(avatarString)) {
                        // Convert.FromBase64String throws on a string that is not valid base64.
                        byte[] avatarBytes = Convert.FromBase64String(avatarString);

                        //Setting bytearray to texture
                        Texture2D avatarTexture = new Texture2D(200, 200);
                        // LoadImage replaces the 200 by 200 placeholder with the decoded image's
                        // own size, so the sprite rectangle is read from the texture after
                        // loading.
                        avatarTexture.LoadImage(avatarBytes);
                        avatarTexture.Apply();

                        //Setting texture to the image
                        return Sprite.Create(avatarTexture, new Rect(0, 0, avatarTexture.width, avatarTexture.height), new Vector2(0, 0));
                    }
                }
                else {
                    return playerFriendList[i].userAvatar;
                }
            }
        }

        // With no usable friend match the id path of GetAvatar decides, including its random
        // fallback.
        return Instance.GetAvatar(playerID);
    }

    /// <summary>
    /// Builds the seat list for a spot with the user added first; the final shuffles set the seat
    /// order, so callers cannot assume the user sits at index 0.
    /// </summary>
    public List<PokerPlayerInfo> GetAllPlayersForMatch(Spot spot) {
        List<PokerPlayerInfo> playerList = new List<PokerPlayerInfo>();

        PokerPlayerInfo userInfo = new PokerPlayerInfo(_userInfo);
        playerList.Add(userInfo);

        // A notorious spot is one-on-one: the user plus the single notorious player at that spot
        // id, with no bots or seasonal players.
        if (spot.spotType == SpotType.NotoriousSpot) {
            AddNotoriousPlayer(NotoriousList.Instance.GetPlayer(spot.spotId), playerList);
            return playerList;
        }

        // Daily challenges take the first two entries of a shuffled copy at level 20; an entry
        // wearing the user's avatar is skipped and not replaced, so the table may hold only two
        // seats.
        if (spot.spotType == SpotType.DailyChallengeSpot) {
            List<PlayerInfo> tempList = new List<PlayerInfo>(_playerInfoList);
            tempList.Shuffle();

            //First 2 players
            for (int i = 0; i < 2; i++) {
                if (tempList[i].avatar != Instance.UserAvatar) {
                    PokerPlayerInfo divePokerPlayerInfo = new PokerPlayerInfo(tempList[i]);
                    divePokerPlayerInfo.Level = 20;
                    playerList.Add(divePokerPlayerInfo);
                }
            }
            playerList.Shuffle();
            return playerList;
        }
        
        // Notorious and seasonal players are added before bots so the bot count below fills only
        // the seats they left open.
        TryAddingNotoriousPlayers(playerList);
        TryAddingSeasonalPlayers(playerList, spot.matchInfo.players);
        List<PlayerItem> friendList = Singleton<FriendManager>.Instance.GetPlayerFriendsList;
        List<PlayerItem> friendsPlayingOnSpot = new List<PlayerItem>();

        for (int i = 0; i < friendList.Count; i++) {
            // A friend counts as playing here when the spot id equals their last played match.
            if (spot.spotId == friendList[i].scriptData.playerData.LastPlayedMatch){
                friendsPlayingOnSpot.Add(friendList[i]);
            }
        }

        // Example: a 6-seat spot with the user, one notorious and one seasonal player already
        // listed needs 3 bots.
        int missingBotsCount = spot.matchInfo.players - playerList.Count;
        List<PlayerInfo> botList = new List<PlayerInfo>();
        foreach (PlayerInfo player in _playerInfoList) {
            // Bots are cloned so that renaming a bot after a friend below leaves the shared bot
            // list unchanged.
            botList.Add(player.Clone());
        }
        botList.Shuffle();

        for (int i = 0; i < missingBotsCount; i++) {
            // A bot wearing the user's avatar is skipped, and the loop bound is raised by one so
            // another bot takes the seat.
            if (botList[i].avatar != Instance.UserAvatar) {
                // when tryng to add existing friend as a bot
                if (friendsPlayingOnSpot.Count > 0) {
                    // Friends are consumed from the end of the list, one per bot; the friend's
                    // name and sprite replace the bot's, but the bot keeps its own PlayerId and
                    // type.
                    if (friendsPlayingOnSpot[friendsPlayingOnSpot.Count - 1].scriptData.playerData.Avatar == PlayerManager.FACEBOOK_AVATAR_NAME || friendsPlayingOnSpot[friendsPlayingOnSpot.Count - 1].userAvatar == null) {
                        botList[i].avatar = friendsPlayingOnSpot[friendsPlayingOnSpot.Count - 1].facebookAvatar;
                    }
                    else {
                        botList[i].avatar = friendsPlayingOnSpot[friendsPlayingOnSpot.Count - 1].userAvatar;
                    }
                    botList[i].Name = friendsPlayingOnSpot[friendsPlayingOnSpot.Count - 1].displayName;
                    friendsPlayingOnSpot.RemoveAt(friendsPlayingOnSpot.Count - 1);
                }
                PokerPlayerInfo pokerBotPlayerInfo = new PokerPlayerInfo(botList[i]);
                // The upper bound of an integer Random.Range is exclusive; for cluster 2 the level
                // lands in 14 to 39.
                pokerBotPlayerInfo.Level = UnityEngine.Random.Range(10 + (int)spot.clusterId * 2, 20 + 10 * (int)spot.clusterId);
                playerList.Add(pokerBotPlayerInfo);
            }
            else { 
                missingBotsCount++;
            }
        }
        playerList.Shuffle();
        return playerList;
    }

    /// <summary>
    /// Adds seasonal bots drawn from a remote JSON setting, only while its time window is open and
    /// a percentage roll succeeds.
    /// </summary>
    private void TryAddingSeasonalPlayers(List<PokerPlayerInfo> playerList, int tableSize) {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotId == "MIAMI" || Singleton<MatchManager>.Instance.CurrentSpot.spotId == "DALLAS") {//Cash games
            return;
        }
        // No setting, an empty string or JSON that parses to null all mean no seasonal bots.
        var jsonData = RemoteSettings.GetString(SEASONAL_BOTS_REMOTE_KEY);
        if (string.IsNullOrEmpty(jsonData)) {
            return;
        }

        var data = JsonUtility.FromJson<SeasonalBotsData>(jsonData);
        if (data == null) {
            return;
        }

        var start = DateTime.Parse(data.startTime);
        var end = DateTime.Parse(data.endTime);
        // The window is exclusive at both ends and compared against local time.
        if (DateTime.Now <= start || DateTime.Now >= end) {
            return;
        }

        int possibleAdds = 1;

        // Without scaling one seasonal bot is offered; with scaling a 20-seat table gets 4 and a
        // 60-seat table 8.
        if (data.scaleByTableSize) {
            if (tableSize <= 8) {
                possibleAdds = 1;
            }
            else if (tableSize > 8 && tableSize <= 16) {
                possibleAdds = 2;
            }
            else if (tableSize > 16 && tableSize <= 32) {
                possibleAdds = 4;
            }
            else if (tableSize > 32 && tableSize <= 48) {
                possibleAdds = 6;
            }
            else if (tableSize > 48) {
                possibleAdds = 8;
            }
        }
        // The roll covers 0 to 99 and the join fails when it exceeds the percentage, so a value of
        // 30 lets 31 of 100 rolls through.
        if (Random.Range(0, 100) > data.joinTablePercentage) {
            return;
        }

        TryRemovingDuplicates(data.avatars);
        TryRemovingPlayerAvatar(data.avatars);

        // The count is capped at the number of avatars, since each draw removes its avatar from
        // the list.
        possibleAdds = Mathf.Clamp(possibleAdds, 1, data.avatars.Count);

        for (int i = 0; i < possibleAdds; i++) {
            AddSeasonalPlayer(data, playerList);
        }
    }

    private void TryRemovingPlayerAvatar(List<Avatar> avatars) {
        for (int i = 0 ; i < avatars.Count ; i++) {
            if (UserInfo.AvatarName == avatars[i].id) {
                avatars.Remove(avatars[i]);
            }
        }
    }

    private void TryRemovingDuplicates(List<Avatar> avatars) {
        avatars = avatars.Distinct().ToList();
    }

    /// <summary>
    /// Builds a seasonal bot with no sprite; GetAvatar later recovers the sprite from the id.
    /// Throws when the avatar list is null or empty, or the draw returns nothing.
    /// </summary>
    private void AddSeasonalPlayer(SeasonalBotsData data, List<PokerPlayerInfo> playerList) {
        if (data.avatars == null) {
            throw new NullReferenceException("The list of seasonal avatars is null");
        }

        if (data.avatars.Count <= 0) {
            throw new Exception("The list \"data.avatars\" contains no avatars");
        }

        string id = GetRandomSeasonalAvatar(data.avatars);
        if(string.IsNullOrEmpty(id)) {
            throw new NullReferenceException("The random seasonal avatar you tried to get is null");
        }
        var item = ItemLibrary.GetItem(id, 1L);

        // The part of the item id after its last underscore must be an integer, otherwise
        // Convert.ToInt32 throws.
        var split = item.id.Split('_');

        var seasonId = (int)data.season;
        var playerOrderSplitId = Convert.ToInt32(split[split.Length - 1]);
        var playerId = m_SeasonalBotIdsStartAt;

        // Example: season value 3 and an item id ending in _7 give 1000000 + 3000 + 7 = 1003007.
        seasonId *= m_SeasonalBotIncreaseRate;
        playerId += seasonId + playerOrderSplitId;

        // Level uses the current progress cluster rather than the spot passed to
        // GetAllPlayersForMatch; the player type is one of the first four enum values.
        var playerInfo = new PokerPlayerInfo() {
            PlayerId = playerId,
            Name = item.name,
            Level = Random.Range(10 + (int)Singleton<GameProgressInfo>.Instance.ClusterID * 2, 20 + 10 * (int)Singleton<GameProgressInfo>.Instance.ClusterID),
            PlayerType = (PlayerTypes)UnityEngine.Random.Range(0, 4)
        };

        playerList.Add(playerInfo);
    }

    /// <summary>
    /// Weighted draw without replacement: each avatar's percentage is its weight, and the chosen
    /// entry is removed so later calls in the same batch cannot repeat it.
    /// </summary>
    private string GetRandomSeasonalAvatar(List<Avatar> avatars) {
        // Sorting ascending and reversing leaves the list in descending weight, and the loop below
        // walks it from the end, so the smallest weights are summed first.
        avatars.Sort((p1, p2) => p1.percentage.CompareTo(p2.percentage));
        avatars.Reverse();
        float currentChance = 0f;

        // Example: weights 50, 30 and 20 sum to 100; a roll of 35 passes 20, then reaches 50 at
        // the weight-30 avatar, which is picked.
        float maxChance = UnityEngine.Random.Range(0f, GetMaxChance(avatars));

        for (int i = avatars.Count - 1; i >= 0; --i) {
            currentChance += avatars[i].percentage;
            if (maxChance < currentChance) {
                string id = avatars[i].id;
                avatars.Remove(avatars[i]);
                return id;
            }
        }
        
        // An empty string reaches AddSeasonalPlayer, which turns it into an exception.
        return "";
    }

    private float GetMaxChance(List<Avatar> possibleAvatars) {
        float maxChance = 0f;
        for(int i = 0 ; i < possibleAvatars.Count ; ++i) {
            maxChance += possibleAvatars[i].percentage;
        }
        return maxChance;
    }

    /// <summary>
    /// Reverses the id scheme of AddSeasonalPlayer: 1003007 leaves 3007, giving season 3 and avatar
    /// number 7, then looks up an icon named from the lowercased season name, _avatar_ and that
    /// number.
    /// </summary>
    private Sprite GetSeasonalPlayerAvatar(int playerId) {
        int addedNumber = playerId - m_SeasonalBotIdsStartAt;

        int seasonId = addedNumber / m_SeasonalBotIncreaseRate;
        int playerOrderSplitId = addedNumber % m_SeasonalBotIncreaseRate;
        // Out-of-range parts are pulled up to season 0 and avatar 1 so the lookup still forms a
        // name.
        if(seasonId < 0) {
            seasonId = 0;
        }
        if(playerOrderSplitId < 1) {
            playerOrderSplitId = 1;
        }

        Season slug = (Season)seasonId;
        var icon = ItemLibrary.GetIcon(slug.ToString().ToLower() + "_avatar_" + playerOrderSplitId);
        if (icon != null) {
            return icon;
        }

        return null;
    }

    /// <summary>
    /// Rolls each of the first ten notorious players, and then the buddy if a BuddyManager exists,
    /// for a seat at the current spot.
    /// </summary>
    private void TryAddingNotoriousPlayers(List<PokerPlayerInfo> playerList) {
        // Clusters count from 1 while percentagePerCluster is indexed from 0, so cluster 1 reads
        // entry 0.
        int playerSpotCluster = (int)Singleton<MatchManager>.Instance.CurrentSpot.clusterId - 1;

        // The MIAMI and DALLAS spots take no notorious players from the list, but the buddy roll
        // below still runs for them.
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotId != "MIAMI" && Singleton<MatchManager>.Instance.CurrentSpot.spotId != "DALLAS") {
            for (int i = 0; i < 10; i++) {
                NotoriousPlayer notPlayer1 = NotoriousList.Instance.GetPlayer(i);

                int notPlayerJoinChance = notPlayer1.percentagePerCluster[playerSpotCluster];

                // A zero chance never joins; otherwise a roll of 0 to 99 at or below the chance
                // joins, so 25 gives 26 chances in 100.
                if ((notPlayer1.percentagePerCluster[playerSpotCluster] > 0) && (Random.Range(0, 100) <= notPlayerJoinChance)) {
                    AddNotoriousPlayer(notPlayer1, playerList);
                }
            }
        }

        if (Singleton<BuddyManager>.Instance == null) {
            return;
        }

        NotoriousPlayer notPlayer = Singleton<BuddyManager>.Instance.buddy;

        int buddyJoinChance = notPlayer.percentagePerCluster[playerSpotCluster];

        if ((notPlayer.percentagePerCluster[playerSpotCluster] > 0) && (Random.Range(0, 100) <= buddyJoinChance)) {
            AddNotoriousPlayer(notPlayer, playerList);
        }
    }

    private void AddNotoriousPlayer(NotoriousPlayer player, List<PokerPlayerInfo> playerList) {
        PokerPlayerInfo pokerNotoriousPlayerInfo = new PokerPlayerInfo();
        // The id must stay 1000 plus list position, because GetAvatar matches notorious players
        // and the buddy by that value.
        pokerNotoriousPlayerInfo.PlayerId = 1000 + player.notoriousListPosition;
        pokerNotoriousPlayerInfo.Name = player.playerName;
        pokerNotoriousPlayerInfo.Level = player.level;
        pokerNotoriousPlayerInfo.PlayerType = player.PlayerType;

        playerList.Add(pokerNotoriousPlayerInfo);
    }

    // User related
    #region User related updates

    public long UserChips {
        get {
            return _userInfo.TotalChips;
        }
        // Storage is written before the check, so a negative value is briefly saved and then
        // overwritten with 0.
        set {
            //Getting old value, we cant use property here because property returns updated value
            var oldChipss = _userInfo.TotalChips;

            _userInfo.TotalChips = value;

            if (_userInfo.TotalChips < 0) {
                Debug.LogError("PlayerManager; Setting chips to negative value! _userInfo.TotalChips:" + _userInfo.TotalChips);

                _userInfo.TotalChips = 0;
            }
            if (OnUserInfoChanged != null)
                OnUserInfoChanged(_userInfo);

            //Sending it to TD
            GameEvents.UserChipsChanged(oldChipss, _userInfo.TotalChips);

            // Only a loss triggers the extra SetUserInfoManual report; gains are reported through
            // UserChipsChanged alone.
            if (oldChipss > _userInfo.TotalChips) {
                print("We lost chips :(");
                GameEvents.SetUserInfoManual(_userInfo);
            }
        }
    }

    public int UserTickets {
        get {
            return _userInfo.TotalTickets;
        }
        // Unlike chips, tickets are not clamped at zero; a decrease sends the extra
        // SetUserInfoManual report.
        set {
            //Getting old value, we cant use property here because property returns updated value
            var oldTickets = _userInfo.TotalTickets;

            _userInfo.TotalTickets = value;

            if (OnUserInfoChanged != null)
                OnUserInfoChanged(_userInfo);

            //Sending it to TD
            GameEvents.UserTicketsChanged(oldTickets, _userInfo.TotalTickets);

            if (oldTickets > _userInfo.TotalTickets) {
                print("We lost tickets :(");
                GameEvents.SetUserInfoManual(_userInfo);
            }
        }
    }

    public float UserReputation {
        get {
            return _userInfo.Reputation;
        }
        // Reputation changes are only notified and reported, with no clamping and no extra report
        // on a decrease.
        set {
            //Getting old value, we cant use property here because property returns updated value
            var oldReputation = _userInfo.Reputation;

            _userInfo.Reputation = value;

            if (OnUserInfoChanged != null)
                OnUserInfoChanged(_userInfo);

            //Sending it to TD
            GameEvents.UserReputationChanged(oldReputation, _userInfo.Reputation);
        }
    }

    public Sprite UserAvatar {
        get {
            return UserInfo.avatar;
        }
        set {
            UserInfo.avatar = value;

            // Listeners run before AvatarName is saved, so during the event AvatarName still holds
            // the previous name; a null value throws at value.name after the sprite is already
            // set.
            if (OnUserInfoChanged != null)
                OnUserInfoChanged(_userInfo);

            UserInfo.AvatarName = value.name;
            //Sending it to TD
            GameEvents.UserAvatarChanged(value);
        }
    }
    #endregion

    public UserInfo UserInfo {
        get {
            return _userInfo;
        }
    }

    #endregion


    #region Blackjack

    /// <summary>
    /// Returns a list holding only the user's record.
    /// </summary>
    public List<BlackjackPlayerInfo> GetBlackjackPlayers() {
        List<BlackjackPlayerInfo> playerList = new List<BlackjackPlayerInfo>();

        BlackjackPlayerInfo userInfo = new BlackjackPlayerInfo(_userInfo);
        playerList.Add(userInfo);

        return playerList;
    }

    #endregion

    #region DEBUG

    /// <summary>
    /// Restores the starting stats in storage and then tells listeners.
    /// </summary>
    public void Reset() {
        _userInfo.Reset();

        if (OnUserInfoChanged != null)
            OnUserInfoChanged(_userInfo);
    }

    public void Save() {
    }
    #endregion
}

/// <summary>
/// User record whose stats live in SaveAndLoadProxy under string keys, so every get parses the
/// stored string and every set writes it back.
/// </summary>
[System.Serializable]
public class UserInfo : PlayerInfo {

    private const long START_CHIPS = 20000;
    private const int START_TICKETS = 0;
    private const float START_REPUTATION = 0;
    private const string START_AVATAR_NAME = "avatar_player";

    public void Init() {
        IsHuman = true;

        // An empty UserReputation entry marks a first run, so all four starting values are
        // written; otherwise only a missing avatar name is restored.
        if (String.IsNullOrEmpty(Singleton<SaveAndLoadProxy>.Instance.Load("UserReputation"))) {
            Reset();
        }

        if (String.IsNullOrEmpty(Singleton<SaveAndLoadProxy>.Instance.Load("AvatarName"))) {
            AvatarName = START_AVATAR_NAME;
        }
    }

    #region public Getters Setters
    public override float Reputation {
        get {
            // float.Parse throws if the stored text is not a number, so Init must have run before
            // any read.
            return float.Parse(Singleton<SaveAndLoadProxy>.Instance.Load("UserReputation"));
        }
        set {
            Singleton<SaveAndLoadProxy>.Instance.Save("UserReputation", value.ToString());
        }
    }

    public override long TotalChips {
        get {
            return long.Parse(Singleton<SaveAndLoadProxy>.Instance.Load("UserChips"));
        }
        set {
            Singleton<SaveAndLoadProxy>.Instance.Save("UserChips", value.ToString());
        }
    }

    public override int TotalTickets {
        get {
            return int.Parse(Singleton<SaveAndLoadProxy>.Instance.Load("UserTickets"));
        }
        set {
            Singleton<SaveAndLoadProxy>.Instance.Save("UserTickets", value.ToString());
        }
    }

    public string AvatarName {
        get {
            return Singleton<SaveAndLoadProxy>.Instance.Load("AvatarName");
        }
        set {
            Singleton<SaveAndLoadProxy>.Instance.Save("AvatarName", value);
        }
    }

    #endregion

    /// <summary>
    /// Starts a new user at 20000 chips, no tickets, zero reputation and the avatar_player avatar
    /// name.
    /// </summary>
    public void Reset() {
        TotalChips = START_CHIPS;
        TotalTickets = START_TICKETS;
        Reputation = START_REPUTATION;
        AvatarName = START_AVATAR_NAME;
    }
}

/// <summary>
/// Plain record for bots and the base for UserInfo; its stat properties keep values in serialized
/// fields, which UserInfo overrides with storage.
/// </summary>
[System.Serializable]
public class PlayerInfo {

    public bool IsHuman;

    public int PlayerId;
    public string Name;
    public PlayerTypes PlayerType;

    public int Level;
    public int matchesPlayed;
    public bool selectable = false;

    public Sprite avatar;

    [SerializeField]
    private float _reputation;
    [SerializeField]
    private long _totalChips;
    [SerializeField]
    private int _totalTickets;

    public override string ToString() {
        return string.Format("PlayerId:{0},Name:{1},Reputation:{2},TotalChips:{3}",
            PlayerId, Name, Reputation, TotalChips);
    }

    /// <summary>
    /// Copies field by field; the avatar sprite reference is shared, and stats are read through the
    /// virtual properties, so cloning a UserInfo yields a plain PlayerInfo holding the stored
    /// values.
    /// </summary>
    public PlayerInfo Clone() {
        return new PlayerInfo {
            IsHuman = IsHuman,
            PlayerId = PlayerId,
            Name = Name,
            PlayerType = PlayerType,
            Level = Level,
            matchesPlayed = matchesPlayed,
            selectable = selectable,
            avatar = avatar,
            Reputation = Reputation,
            TotalChips = TotalChips,
            TotalTickets = TotalTickets
        };
    }

    // keep outside UserInfo class, so we can save and load settings same as PlayerInfo attributes
    #region Getters Setters
    public virtual float Reputation {
        get {
            return _reputation;
        }
        set {
            _reputation = value;
        }
    }

    public virtual long TotalChips {
        get {
            return _totalChips;
        }
        set {
            _totalChips = value;
        }
    }

    public virtual int TotalTickets {
        get {
            return _totalTickets;
        }
        set {
            _totalTickets = value;
        }
    }
    #endregion
}
