/*
 * Coordinates Facebook sign-in, backend authentication and the player's avatar by reacting to
 * results that APIManager reports through its completion and failure events, keyed by action name.
 * "facebookInit" loads a cached avatar and asks for an authentication check. "facebookLogin"
 * stores the user id and avatar url, then starts a backend login. The "backendAuthenticate" result
 * triggers an account-details request, and the details are persisted and passed to PrivacyManager.
 * Accepting the policy grants a one-time chip reward and marks the backend session authenticated,
 * which fetches friends and friend requests; declining deletes the player and logs out. Init must
 * run to subscribe the handlers, and OnDestroy removes them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class SocialManager : Singleton<SocialManager>
{
    /// <summary>
    /// A static event with no subscriber is null, so every place this class raises one checks for
    /// null first.
    /// </summary>
    public static System.Action OnAvatarLoaded;
    public static System.Action OnFBLoginRewardComplete;
    public static System.Action OnFacebookLoginCompleted;
    public static System.Action OnFacebookAuthenticated;
    public static System.Action OnBackendAuthenticated;
    public static System.Action OnGSAuthenticated;

    /// <summary>
    /// The avatar key holds a Base64-encoded PNG written through PlayerPrefs by the avatar methods;
    /// the user id, avatar url and token keys are stored through SaveAndLoadProxy.
    /// </summary>
    public static string AVATAR_SAVEKEY = "facebookAvatar";
    public static string USERID_SAVEKEY = "facebookUserID";
    public static string AVATAR_URL_SAVEKEY = "facebookAvatarUrl";
    public static string TOKENSTRING_SAVEKEY = "facebookTokenString";

    private UserAccountDetails m_UserAccountDetails;
    private string m_FacebookUserName;
    private bool m_HasGameSparksAuthentication = false;
    private bool m_HasFacebookAuthentication = false;
    /// <summary>
    /// Chip reward per cluster, indexed by ClusterID minus one, so cluster 1 gives 1000 and cluster
    /// 6 gives 150000; only ClusterID values 1 to 6 fall inside the array.
    /// </summary>
    private int[] _chipsAmountPerCluster = new int[] { 1000, 6000, 20000, 50000, 100000, 150000 };

    /// <summary>
    /// Filled from the "facebookLogin" arguments or reloaded from save in OnPolicyAccepted, then
    /// used to start the avatar download.
    /// </summary>
    private string m_tempAvatarUrl;
    private string m_tempUserId;
    /// <summary>
    /// Becomes true on the first SetGameSparksAuthentication call; OnSceneLoaded checks it so that
    /// leaving StartScreen sets authentication only once.
    /// </summary>
    private bool m_IsGameSparksAuthenticationSet = false;

	/// <summary>
	/// Loads lazily: the first read after start deserializes the JSON saved under
	/// "UserAccountDetails". It stays null if nothing was ever saved, and the setter writes the
	/// JSON back on every assignment.
	/// </summary>
	public UserAccountDetails UserAccountDetails
	{
		get
		{
            if(m_UserAccountDetails == null && SaveAndLoadProxy.Instance.HasKey("UserAccountDetails"))
            {
                string userAccount = SaveAndLoadProxy.Instance.Load("UserAccountDetails");
                m_UserAccountDetails = JsonUtility.FromJson<UserAccountDetails>(userAccount);
            }
            return m_UserAccountDetails;
		}
        private set
        {
            m_UserAccountDetails = value;
            SaveAndLoadProxy.Instance.Save("UserAccountDetails", JsonUtility.ToJson(value));
        }
    }

    public string GetFacebookUserName
    {
        get { return m_FacebookUserName; }
    }

    public bool HasGameSparksAuthentication
    {
        get
        {
            return m_HasGameSparksAuthentication;
        }
    }

    /// <summary>
    /// The setter raises OnFacebookAuthenticated on every assignment of true, even when the flag is
    /// already true; assigning false raises nothing.
    /// </summary>
    public bool HasFacebookAuthentication
    {
        get
        {
            return m_HasFacebookAuthentication;
        }
        private set
        {
            m_HasFacebookAuthentication = value;

            if (value == true && OnFacebookAuthenticated != null)
                OnFacebookAuthenticated();
        }
    }

    /// <summary>
    /// Subscribes before reporting "facebookInit", so the init result reaches OnAPIActionComplete
    /// or OnAPIActionFail. Calling it twice would add each handler twice.
    /// </summary>
    public void Init()
    {
        APIManager.OnAPIActionComplete += OnAPIActionComplete;
        APIManager.OnAPIActionFail += OnAPIActionFail;
        SceneManager.sceneLoaded += OnSceneLoaded;
        PrivacyManager.OnPolicyAccepted += OnPolicyAccepted;
        PrivacyManager.OnPolicyDeclined += OnPolicyDeclined;
        GameEvents.OnUserLevelUp += OnUserLevelUp;

        Singleton<APIManager>.Instance.ReportAPIAction("facebookInit");
    }

    public override void OnDestroy()
    {
        APIManager.OnAPIActionComplete -= OnAPIActionComplete;
        APIManager.OnAPIActionFail -= OnAPIActionFail;
        SceneManager.sceneLoaded -= OnSceneLoaded;
        PrivacyManager.OnPolicyAccepted -= OnPolicyAccepted;
        PrivacyManager.OnPolicyDeclined -= OnPolicyDeclined;
        GameEvents.OnUserLevelUp -= OnUserLevelUp;
    }

    private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
        switch (actionName)
        {
            case "facebookInit":
                // Decides whether the loaded picture also replaces the user's current avatar or is
                // only stored as the Facebook avatar.
                bool isFacebookPlayer = (PlayerManager.Instance.UserInfo.AvatarName == PlayerManager.FACEBOOK_AVATAR_NAME);
                m_tempAvatarUrl = SaveAndLoadProxy.Instance.Load(AVATAR_URL_SAVEKEY);

                // Avatars load only when PrivacyManager allows the backend for the current account
                // details; the authentication check below is reported either way.
                if (Singleton<PrivacyManager>.Instance.BackendAllowed(UserAccountDetails))
                {
                    if (!string.IsNullOrEmpty(m_tempAvatarUrl))
                    {
                        // A saved url triggers a fresh download, and LoadAvatar falls back to the
                        // cached PNG if the download fails.
                        StartCoroutine(LoadAvatar(m_tempAvatarUrl, isFacebookPlayer, true));
                    }
                    else
                    {
                        LoadAvatarFromSave(isFacebookPlayer, true);
                    }
                }

                Singleton<APIManager>.Instance.ReportAPIAction("facebookCheckAuthentication");
                break;

            case "facebookLogin":
                // Argument layout is user id, avatar url, sprite; the "as" casts yield null for
                // values of any other type.
                m_tempUserId = args[0] as string;
                m_tempAvatarUrl = args[1] as string;
                var avatar = args[2] as Sprite; // Not used for now since we can't get high-res pictures directly from Facebook. Download from url.

                SaveAndLoadProxy.Instance.Save(USERID_SAVEKEY, m_tempUserId);
                SaveAndLoadProxy.Instance.Save(AVATAR_URL_SAVEKEY, m_tempAvatarUrl);

                // Reported before BackendLogin, whose result comes back later as
                // "backendAuthenticate".
                Singleton<APIManager>.Instance.ReportAPIAction("facebookCheckAuthentication");

                BackendLogin();
                break;

            case "facebookCheckAuthentication":
                // With no arguments, the Facebook flag keeps its previous value, but the
                // authenticated event is still evaluated.
                if (args.Length > 0)
                {
                    HasFacebookAuthentication = (bool)args[0];
                }

                SendGSAuthenticatedEvent();
                break;

            case "backendAuthenticate":
                // A successful backend login chains straight into fetching the account details,
                // which are handled under "backendAccountDetails".
                Singleton<RequestManager>.Instance.SendAccountDetailsRequest("backendAccountDetails", true);
                break;

            case "backendAccountDetails":
                OnReceivingAccountDetails((UserAccountDetails)args[0]);
                break;

            case "backendDeletePlayer":
                // Once the backend has deleted the player, Logout clears the stored login keys and
                // reports "facebookLogout".
                Logout();
                break;

            case "facebookLogout":
                // Logout cleanup runs only if a Facebook avatar was loaded; otherwise a completed
                // logout changes nothing here.
                if (PlayerManager.Instance.FacebookAvatar != null)
                {
                    // The avatar is cleared before OnAvatarLoaded is raised, so listeners see it
                    // already gone.
                    PlayerManager.Instance.FacebookAvatar = null;
                    if (OnAvatarLoaded != null)
                        OnAvatarLoaded();

                    PlayerManager.Instance.SetAvatarAfterLogout();
                    // Friend lists are replaced with empty collections and listeners are notified
                    // before FriendManager clears the rest of its data.
                    Singleton<FriendManager>.Instance.GetPlayerFriendsList = new List<PlayerItem>();
                    Singleton<FriendManager>.Instance.GetSpotFriendList = new Dictionary<string, List<PlayerItem>>();

                    if (FriendManager.OnFriendsLoaded != null)
                        FriendManager.OnFriendsLoaded();

                    if (Singleton<FriendManager>.Instance != null)
                        Singleton<FriendManager>.Instance.ClearAllData();

                    // The post-logout authentication check is delayed by a quarter second through
                    // CheckAuthenticationDelayed.
                    StartCoroutine(CheckAuthenticationDelayed());
                }
                break;
        }
    }

	private IEnumerator CheckAuthenticationDelayed()
	{
		yield return new WaitForSeconds(.25f);

		Singleton<APIManager>.Instance.ReportAPIAction("facebookCheckAuthentication");

		StopCoroutine(CheckAuthenticationDelayed());
	}

	/// <summary>
	/// Assigning through the property persists the details before PrivacyManager checks whether
	/// consent is needed for them.
	/// </summary>
	private void OnReceivingAccountDetails(UserAccountDetails uad)
    {
        this.UserAccountDetails = uad;
        Singleton<PrivacyManager>.Instance.CheckSaveDataIfConsentIsNeeded(uad);
    }

    public void RequestDeletePlayer()
    {
        Singleton<RequestManager>.Instance.SendDeletePlayerRequest("backendDeletePlayer");
    }

    /// <summary>
    /// A "facebookInit" failure still loads the avatar as on success but does not ask for an
    /// authentication check. Login, backend and delete failures are only logged, and actions
    /// without a case here are ignored.
    /// </summary>
    private void OnAPIActionFail(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
        switch (actionName)
        {
            case "facebookInit":
                bool isFacebookPlayer = (PlayerManager.Instance.UserInfo.AvatarName == PlayerManager.FACEBOOK_AVATAR_NAME);
                var _tempAvatarUrl = SaveAndLoadProxy.Instance.Load(AVATAR_URL_SAVEKEY);
                if (Singleton<PrivacyManager>.Instance.BackendAllowed(UserAccountDetails))
                {
                    if (!string.IsNullOrEmpty(_tempAvatarUrl))
                    {
                        StartCoroutine(LoadAvatar(_tempAvatarUrl, isFacebookPlayer, true));
                    }
                    else
                    {
                        LoadAvatarFromSave(isFacebookPlayer, true);
                    }
                }
                break;

            case "facebookLogin":
                // handle facebook login api errors
                Debug.LogError("ERROR OnAPIActionFail : " + actionName);
                break;

            case "backendAuthenticate":
                // handle backend authentification api errors
                Debug.LogError("ERROR OnAPIActionFail : " + actionName);
                break;

            case "backendAccountDetails":
                // handle backend account details api errors
                Debug.LogError("ERROR OnAPIActionFail : " + actionName);
                break;

            case "backendDeletePlayer":
                // handle backend delete player api errors
                Debug.LogError("ERROR OnAPIActionFail : " + actionName);
                break;
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Entering this scene refreshes the friend list, and it retries the backend login when a
        // Facebook user id is saved and Facebook is authenticated but the backend is not.
        if (scene.name == "WorldSceneNewV3")
        {
            Singleton<FriendManager>.Instance.BackendGetSocialFriendlist(false);

            if (SaveAndLoadProxy.Instance.HasKey(USERID_SAVEKEY) && m_HasFacebookAuthentication == true && m_HasGameSparksAuthentication == false)
            {
                BackendLogin();
            }
        }

        // The first scene after StartScreen marks the backend authenticated with firstConnection
        // false, which lets SetGameSparksAuthentication raise OnGSAuthenticated.
        if (SceneLoader.Instance.PreviousSceneName == "StartScreen")
        {
            if (m_HasFacebookAuthentication == true && m_IsGameSparksAuthenticationSet == false)
            {
                SetGameSparksAuthentication(true, false);
            }

            // The friend code is fetched only while fully authenticated, with account details
            // present and no code held yet.
            if (HasAuthentication() && Singleton<FriendRequestManager>.Instance.PlayerFriendCode == "" && UserAccountDetails != null)
                Singleton<FriendRequestManager>.Instance.BackendGetFriendCode(UserAccountDetails.userId);
        }
    }

	/// <summary>
	/// Reloads the saved id and url, then downloads the avatar as the user avatar; calledFromInit
	/// is false, so a failed download with no cached PNG leaves the current avatar in place.
	/// </summary>
	private void OnPolicyAccepted()
	{
		m_tempUserId = SaveAndLoadProxy.Instance.Load(SocialManager.USERID_SAVEKEY);
		m_tempAvatarUrl = SaveAndLoadProxy.Instance.Load(SocialManager.AVATAR_URL_SAVEKEY);

		if (!string.IsNullOrEmpty(m_tempAvatarUrl))
			StartCoroutine(LoadAvatar(m_tempAvatarUrl, true, false));

		GiveReward();
		if (OnFacebookLoginCompleted != null)
			OnFacebookLoginCompleted();

		Singleton<LocalNotificationManager>.Instance.GetNotificationToken();
		// Called with firstConnection left at true, so OnGSAuthenticated is not raised from this
		// path.
		SetGameSparksAuthentication(true);
	}

	/// <summary>
	/// Order: request backend deletion, drop the backend flag, then clear saved login data. Logout
	/// runs again when "backendDeletePlayer" completes.
	/// </summary>
	private void OnPolicyDeclined()
    {
        RequestDeletePlayer();
        SetGameSparksAuthentication(false);
        Logout();
    }

	/// <summary>
	/// Each level-up marks the leaderboard for refresh and forces a profile save.
	/// </summary>
	private void OnUserLevelUp(int level)
	{
		Singleton<FriendManager>.Instance.ForceUpdateLeaderboard = true;
		BackendSavePlayer(true);
	}

	/// <summary>
	/// Passing false only clears the flag. Passing true saves the profile, then loads the friend
	/// list, up to 50 received and 50 issued friend requests, and the declined requests, and
	/// fetches the friend code when account details exist.
	/// </summary>
	public void SetGameSparksAuthentication(bool value, bool firstConnection = true)
    {
        m_IsGameSparksAuthenticationSet = true;

        m_HasGameSparksAuthentication = value;

        if (value == true)
        {
            BackendSavePlayer();

			Singleton<FriendManager>.Instance.BackendGetSocialFriendlist(false);
			Singleton<FriendRequestManager>.Instance.BackendGetFriendRequests(false, 50, "FRIEND_REQUEST", FriendRequestState.RECEIVED);
			Singleton<FriendRequestManager>.Instance.BackendGetFriendRequests(false, 50, "FRIEND_REQUEST", FriendRequestState.ISSUED);
			Singleton<FriendRequestManager>.Instance.BackendGetDeclinedFriendRequests();
			
            if (firstConnection == false)
            {
                SendGSAuthenticatedEvent();
            }

            if (this.UserAccountDetails != null)
            {
                Singleton<FriendRequestManager>.Instance.BackendGetFriendCode(this.UserAccountDetails.userId);
            }
        }
    }

    /// <summary>
    /// Needs three conditions: the backend flag, the Facebook flag, and PrivacyManager permission
    /// for the current account details.
    /// </summary>
    public bool HasAuthentication()
    {
        if (m_HasGameSparksAuthentication == true &&
            m_HasFacebookAuthentication == true &&
            Singleton<PrivacyManager>.Instance.BackendAllowed(UserAccountDetails) == true)
        {
            return true;
        }

        return false;
    }

    public void BackendSavePlayer(bool forced = false)
    {
        Singleton<RequestManager>.Instance.SendRequest("backendSaveProfile", forced);
    }

    public void FacebookLogin()
    {
        // The first callback shows a localized no-connection message; the second reports
        // "facebookLogin", whose result is handled in OnAPIActionComplete.
        Singleton<InternetConnection>.Instance.CheckConnection(() =>
        {
            MenuManager.Instance.Show<MessageMenu>(new object[]
            {
                LanguageManager.GetText("NO_INTERNET_CONNECTION").ToUpper(),
                LanguageManager.GetText("NO_INTERNET_CONNECTION_MESSAGE")
            });
        },
        () =>
        {
            Singleton<APIManager>.Instance.ReportAPIAction("facebookLogin");
        });
    }

    public void BackendLogin()
    {
        Singleton<InternetConnection>.Instance.CheckConnection(() =>
        {
            MenuManager.Instance.Show<MessageMenu>(new object[]
            {
                LanguageManager.GetText("NO_INTERNET_CONNECTION").ToUpper(),
                LanguageManager.GetText("NO_INTERNET_CONNECTION_MESSAGE")
            });
        },
        () =>
        {
            // Authenticates with the token string saved under TOKENSTRING_SAVEKEY; the result
            // arrives as "backendAuthenticate".
            Singleton<RequestManager>.Instance.SendAuthenticationRequest("backendAuthenticate", SaveAndLoadProxy.Instance.Load(TOKENSTRING_SAVEKEY));
        });
    }

    /// <summary>
    /// Removes all four saved login and avatar keys before reporting "facebookLogout", so the later
    /// cleanup runs without stored credentials.
    /// </summary>
    public void Logout()
    {
        SaveAndLoadProxy.Instance.Delete(SocialManager.USERID_SAVEKEY);
        SaveAndLoadProxy.Instance.Delete(SocialManager.AVATAR_URL_SAVEKEY);
        SaveAndLoadProxy.Instance.Delete(SocialManager.TOKENSTRING_SAVEKEY);
        SaveAndLoadProxy.Instance.Delete(SocialManager.AVATAR_SAVEKEY);

        Singleton<APIManager>.Instance.ReportAPIAction("facebookLogout");
    }

    public int GetFacebookLoginRewardAmount()
    {
        // For example, ClusterID 3 gives index 2 and a reward of 20000 chips.
        int clusterID = (int)Singleton<GameProgressInfo>.Instance.ClusterID - 1;
        return _chipsAmountPerCluster[clusterID];
    }

    private void GiveReward()
    {
        // The "saveKeyReferFriend" key is written before the chips are added, so each later call
        // finds it and grants nothing.
        if (!SaveAndLoadProxy.Instance.HasKey("saveKeyReferFriend"))
        {
            SaveAndLoadProxy.Instance.Save("saveKeyReferFriend", "rewarded");

            int amount = GetFacebookLoginRewardAmount();

            Debug.Log("^^^^^^^ OnFBLoginRewardComplete");

            PlayerManager.Instance.UserChips += amount;
            GameEvents.FreeChipsEarned(amount);
            GameEvents.Source(SourceType.FREE_FB_LOGIN, ShopProductCurrencyType.CHIPS, amount);
            // The particle count repeats the reward lookup, which gives the same amount as above.
            MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Chips, Singleton<SocialManager>.Instance.GetFacebookLoginRewardAmount(), 0.5f, null, true);

            if (OnFBLoginRewardComplete != null)
                OnFBLoginRewardComplete();
        }
    }

    private void SendGSAuthenticatedEvent()
    {
        // Raised only when HasAuthentication passes, so one missing condition suppresses the event
        // without any error.
        if(HasAuthentication() && OnGSAuthenticated != null)
        {
            OnGSAuthenticated();
        }
    }

    /// <summary>
    /// Decodes the Base64 PNG that LoadAvatar cached. LoadImage resizes the texture to the decoded
    /// image, so 200x200 is only the starting size. With nothing cached, the default avatar is set
    /// only on the init path.
    /// </summary>
    private void LoadAvatarFromSave(bool setUserAvatar, bool calledFromInit)
    {
        string saveFile = PlayerPrefs.GetString(AVATAR_SAVEKEY);

        if (!string.IsNullOrEmpty(saveFile))
        {
            byte[] byteArray = System.Convert.FromBase64String(saveFile);

            Texture2D texture = new Texture2D(200, 200); // The avatars are 200x200 px
            texture.LoadImage(byteArray);
            texture.Apply();

            SetAvatar(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0)), setUserAvatar);

            if (OnAvatarLoaded != null)
                OnAvatarLoaded();
        }
        else
        {
            if (calledFromInit)
            {
                PlayerManager.Instance.SetDefaultAvatar();
            }
        }
    }

    /// <summary>
    /// An empty url or a download error falls back to the cached PNG. On success, the sprite is
    /// applied, re-encoded as PNG and cached in PlayerPrefs before OnAvatarLoaded fires.
    /// </summary>
    IEnumerator LoadAvatar(string url, bool setUserAvatar, bool calledFromInit)
    {
        if (string.IsNullOrEmpty(url))
        {
            LoadAvatarFromSave(setUserAvatar, calledFromInit);
            yield break;
        }

        WWW www = new WWW(url);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            Sprite avatar = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
            SetAvatar(avatar, setUserAvatar);

            string byteArray = System.Convert.ToBase64String(avatar.texture.EncodeToPNG());

            PlayerPrefs.SetString(AVATAR_SAVEKEY, byteArray);

            if (OnAvatarLoaded != null)
                OnAvatarLoaded();
        }
        else
        {
            LoadAvatarFromSave(setUserAvatar, calledFromInit);
        }
    }

    private void SetAvatar(Sprite avatar, bool setUserAvatar)
    {
        // The sprite gets the same name that the "facebookInit" branches compare AvatarName
        // against.
        avatar.name = PlayerManager.FACEBOOK_AVATAR_NAME;
        if (setUserAvatar)
            PlayerManager.Instance.UserAvatar = avatar;

        // FacebookAvatar is always replaced, while UserAvatar changes only when setUserAvatar is
        // true.
        PlayerManager.Instance.FacebookAvatar = avatar;
    }
}
