using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour 
{
	public string _lastViewedArea = "";
	public string _lastPlayedMatch = "";
	
    private static GameManager _instance;
    
    private int _deactivateTime;

    private GameObject _menuManager;
    
    [HideInInspector]
    public bool releaseBuild;
    [HideInInspector]
    public bool cheatsEnabled;
    [HideInInspector]
    public BuildPlatform buildPlatform;
	

    public void Awake()
    {
	    if (!_instance)
	    {
		    _instance = this;
		    DontDestroyOnLoad(gameObject);

		    Init();
	    }
	    else
	    {
		    Destroy(transform.gameObject);
	    }

	    TryCreateMenuManager();

	    SetAliasing();
    }

    private void SetAliasing() {
    }

    private void OnDestroy()
    {
    }

    public static GameManager Instance
    {
        get
        {
            return _instance;
        }
    }

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GameEvents.EscapeClicked();
        }
    }

    //=========================================

    public int SessionCount
    {
        get { return Singleton<SaveAndLoadProxy>.Instance.LoadInt("SessionCount"); }
        private set { Singleton<SaveAndLoadProxy>.Instance.SaveInt("SessionCount", value); }
    }

    private void Init()
    {
	    Debug.Log("Init GameManager " + Application.version);
	    
	    Application.targetFrameRate = 30;
	    Screen.sleepTimeout = SleepTimeout.NeverSleep;

	    SceneManager.sceneLoaded += OnSceneLoaded;

	    SetSessionCount();
	    HandleBuildVersions();

	    AddGameObjects();
    }

    public bool IsIPhoneX()
    {
        return SystemInfo.deviceModel.Contains("iPhone10"); 
    }

    [System.Obsolete("Use GameManager.Instance.IsAspectRatio(4, 3)")]
    public bool Is4by3()
    {
	    float width = Screen.width;
	    float height = Screen.height;
	    float aspect = width/height;
	    
	    const float wantedAR = 1.333333f;

	    if (aspect <= wantedAR + 0.000001f && aspect >= wantedAR - 0.000001f)
	    {
		    return true;
	    }

	    return false;
    }

	public bool IsSmallScreen(float margin = 0.01f)
	{
		float width = Screen.width;
		float height = Screen.height;
		float aspect = width/height;
		
		float wantedAR = 16f/9f;

		return aspect < wantedAR - margin;
	}
	
    public bool IsAspectRatio(int x, int y, float margin = 0.01f)
    {
	    float width = Screen.width;
	    float height = Screen.height;
	    float aspect = width/height;
	    
	    float wantedAR = (float) x / (float) y;

	    if (aspect <= wantedAR + margin 
	        && aspect >= wantedAR - margin)
	    {
		    return true;
	    }

	    return false;
    }

    private void TryCreateMenuManager()
    {
	    if (MenuManager.Instance == null)
	    {
		    GameObject g = Instantiate(Resources.Load("MenuManager")) as GameObject;

		    _menuManager = g;
	    }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode arg1)
    {
	    if (SceneManager.GetActiveScene().name != "StartScreen" && _menuManager != null)
	    {
		    _menuManager.SetActive(true);
	    }
    }

    void SetSessionCount()
    {
        if (SessionCount != 0
            || string.IsNullOrEmpty(BuildVersion))
        {
            SessionCount += 1;
        }
    }

    void AddGameObjects()
    {
	    Debug.Log("POKERWORLD_GOOGLEPLAY");

	    if (SceneLoader.Instance == null)
	    {
		    Instantiate(Resources.Load("SceneLoader"));
	    }
	    
	    Singleton<SessionInfo>.Instance.Init();
	    Singleton<SessionInfo>.Instance.transform.parent = transform;

	    Singleton<GameProgressInfo>.Instance.Init();
	    Singleton<GameProgressInfo>.Instance.transform.parent = transform;

	    Singleton<TimeManager>.Instance.transform.parent = transform;

	    Singleton<Inventory>.Instance.Init();
	    Singleton<Inventory>.Instance.transform.SetParent(transform);

	    Singleton<SafeAreaManager>.Instance.transform.parent = transform;

	    Singleton<InternetConnection>.Instance.Init();
	    Singleton<InternetConnection>.Instance.transform.parent = transform;

	    GameObject playerManager = Instantiate(Resources.Load("PlayerManager")) as GameObject;
	    playerManager.transform.parent = transform;

	    Singleton<LevelManager>.Instance.Init();
	    Singleton<LevelManager>.Instance.transform.parent = transform;

	    GameObject shopManager = Instantiate(Resources.Load("ShopManager")) as GameObject;
	    shopManager.transform.parent = transform;

	    Singleton<APIManagerProxy>.Instance.Init();
	    Singleton<APIManagerProxy>.Instance.transform.parent = transform;

	    GameObject go_resourcePool = Instantiate(Resources.Load("ResourcePool")) as GameObject;
	    go_resourcePool.transform.parent = transform;

	    GameObject ficheManager = Instantiate(Resources.Load("FicheManager")) as GameObject;
	    ficheManager.transform.parent = transform;

	    GameObject materialLibrary = Instantiate(Resources.Load("MaterialLibrary")) as GameObject;
	    materialLibrary.transform.parent = transform;

	    GameObject go_languageManager = Instantiate(Resources.Load("LanguageManager")) as GameObject;
	    go_languageManager.transform.parent = transform;

	    Singleton<BuddyManager>.Instance.Init();
	    Singleton<BuddyManager>.Instance.transform.parent = transform;

	    GameObject go_notoriousList = Instantiate(Resources.Load("NotoriousList")) as GameObject;
	    go_notoriousList.transform.parent = transform;

	    GameObject statusSymbolManager = Instantiate(Resources.Load("StatusSymbolManager")) as GameObject;
	    statusSymbolManager.transform.parent = transform;

	    Singleton<AdManager>.Instance.Init();
	    Singleton<AdManager>.Instance.transform.parent = transform;

	    Singleton<TournamentManager>.Instance.Init();
	    Singleton<TournamentManager>.Instance.transform.SetParent(transform);
	    
	    Singleton<Statistics>.Instance.Init();
	    Singleton<Statistics>.Instance.transform.parent = transform;
	    
	    Singleton<ButtonTips>.Instance.Init();
	    Singleton<ButtonTips>.Instance.transform.parent = transform;
	    
	    Singleton<DailyChallengeManager>.Instance.Init();
	    Singleton<DailyChallengeManager>.Instance.transform.parent = transform;

	    GameObject go_achievementManager = Instantiate(Resources.Load("AchievementManager")) as GameObject;
	    go_achievementManager.transform.parent = transform;

	    GameObject go_leaderboardManager = Instantiate(Resources.Load("LeaderboardManager")) as GameObject;
	    go_leaderboardManager.transform.parent = transform;

	    Singleton<CouponManager>.Instance.Init();
	    Singleton<CouponManager>.Instance.transform.parent = transform;

	    GameObject go_offerManager = Instantiate(Resources.Load("OfferManager")) as GameObject;
	    go_offerManager.transform.parent = transform;
	    
	    GameObject go_avatarPool = Instantiate(Resources.Load("AvatarPool")) as GameObject;
	    go_avatarPool.transform.parent = transform;
	    
	    Singleton<ReferralManager>.Instance.Init();
	    Singleton<ReferralManager>.Instance.transform.parent = transform;

	    Singleton<InputManager>.Instance.Init();
	    Singleton<InputManager>.Instance.transform.parent = transform;

	    Singleton<SpinnerManager>.Instance.Init();
	    Singleton<SpinnerManager>.Instance.transform.parent = transform;
	    
	    Singleton<LocalNotificationManager>.Instance.Init();
	    Singleton<LocalNotificationManager>.Instance.transform.parent = transform;
	    
	    Singleton<ScheduledItemManager>.Instance.transform.SetParent(transform);
	    
	    Singleton<ScheduledOfferManager>.Instance.transform.SetParent(transform);
	    
	    Singleton<ScheduledDiscountManager>.Instance.Init();
	    Singleton<ScheduledDiscountManager>.Instance.transform.SetParent(transform);

	    Singleton<ObjectivesManager>.Instance.transform.SetParent(transform);
	    
	    Singleton<ScheduleLocalNotificationsManager>.Instance.transform.parent = transform;
	    
	    Singleton<PersonalMessageManager>.Instance.Init();
	    Singleton<PersonalMessageManager>.Instance.transform.parent = transform;

	    Singleton<VersionLockManager>.Instance.Init();
	    Singleton<VersionLockManager>.Instance.transform.parent = transform;

	    Singleton<SocialManager>.Instance.Init();
	    Singleton<SocialManager>.Instance.transform.parent = transform;
	    
	    Singleton<ScreenShotManager>.Instance.transform.SetParent(transform);
	    
	    Singleton<FriendManager>.Instance.Init();
	    Singleton<FriendManager>.Instance.transform.SetParent(transform);
	    
	    Singleton<RequestManager>.Instance.transform.SetParent(transform);
	    
	    GameObject go_gameSparks = new GameObject("GameSparks");
	    go_gameSparks.AddComponent<GameSparksUnity>();
	    go_gameSparks.transform.SetParent(transform);
	    
	    Singleton<PrivacyManager>.Instance.transform.SetParent(transform);
	    
	    Singleton<CrossPromotionManager>.Instance.Init();
	    Singleton<CrossPromotionManager>.Instance.transform.SetParent(transform);
	    
	    Singleton<FriendRequestManager>.Instance.Init();
	    Singleton<FriendRequestManager>.Instance.transform.SetParent(transform);
	    
	    Singleton<CalendarManager>.Instance.Init();
	    Singleton<CalendarManager>.Instance.transform.SetParent(transform);
	    
	    Singleton<ChestManager>.Instance.Init();
	    Singleton<ChestManager>.Instance.transform.SetParent(transform);
    }

    public bool IsPointerOverUIObject() {
	    PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
	    eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
	    List<RaycastResult> results = new List<RaycastResult>();
	    EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
	    return results.Count > 0;
	}

    public void ResetSave()
    {
        Debug.Log("ResetSave");
        
        Singleton<SaveAndLoadProxy>.Instance.DeleteAll();
        
        #if UNITY_EDITOR
        UnityEditor.EditorApplication.isPlaying = false;
		#else
        Application.Quit();
        #endif
    }

    void HandleBuildVersions()
    {
	    if (BuildVersion == Application.version)
		    return;

	    PreviousBuildVersion = BuildVersion;
	    BuildVersion = Application.version;
    }

    public string BuildVersion
    {
        get { return Singleton<SaveAndLoadProxy>.Instance.Load ("BuildVersion"); }
        set { Singleton<SaveAndLoadProxy>.Instance.Save("BuildVersion", value); }
    }

    public string PreviousBuildVersion
    {
        get { return Singleton<SaveAndLoadProxy>.Instance.Load ("PreviousBuildVersion"); }
        set { Singleton<SaveAndLoadProxy>.Instance.Save("PreviousBuildVersion", value); }
    }

    public string StoreURL { get { return GameConfig.PLAY_STORE_URL; } }

    /// <summary>
    /// The last viewed worldmap area.
    /// </summary>
    public string LastViewedArea { get { return _lastViewedArea; } set { _lastViewedArea = value; } }

    /// <summary>
    /// The last played match.
    /// </summary>
    public string LastPlayedMatch { get { return _lastPlayedMatch; } set { _lastPlayedMatch = value; } }

    public bool UserInputLocked { get { return WorldManager.UserInputLocked; } }

    private int GameDeactivateTime
    {
	    get { return Singleton<SaveAndLoadProxy>.Instance.LoadInt("GameDeactivateTime"); }
	    set { Singleton<SaveAndLoadProxy>.Instance.SaveInt("GameDeactivateTime", value); }
    }

    void OnApplicationFocus(bool focus) {
	    if (!focus)
	    {
		    GameDeactivated();
	    }
	    else
	    {
		    GameActivated();
	    }
    }
    
    void GameActivated()
    {
	    int deactivateTime = GameDeactivateTime;
	    
	    if (deactivateTime == int.MinValue)
	    {
		    Debug.LogError("DeactivateTime has int.MinValue");
		    return;
	    }
	    
	    Singleton<TimeManager>.Instance.SetTime();
	    GameEvents.GameActivated(Singleton<TimeManager>.Instance.RealTime - deactivateTime);
    }

    void GameDeactivated()
    {
	    GameDeactivateTime = Singleton<TimeManager>.Instance.RealTime;
	    GameEvents.GameDeactivated();
    }

    public void SaveSettings(SettingsData data)
    {
	    Singleton<SaveAndLoadProxy>.Instance.Save("SettingsData", JsonUtility.ToJson(data));

	    GameEvents.SettingsUpdated(data);
    }

    public SettingsData LoadSettings()
    {
	    SettingsData settingsData;
	    
	    string settingsDataJson = Singleton<SaveAndLoadProxy>.Instance.Load("SettingsData");

	    if (string.IsNullOrEmpty(settingsDataJson))
	    {
		    settingsData = new SettingsData();
	    }
	    else
	    {
		    settingsData = JsonUtility.FromJson<SettingsData>(settingsDataJson);
	    }

	    return settingsData;
    }

    public void CheckConnection(System.Action actionFailed, System.Action actionSuccess)
    {
	    StartCoroutine(CheckInternetConnection(actionFailed, actionSuccess));
    }
    IEnumerator CheckInternetConnection(System.Action actionFailed, System.Action actionSuccess)
    {
	    WWW www = new WWW("http://google.com");
	    yield return www;
	    if (www.error != null)
	    {
		    actionFailed();
	    }
	    else
	    {
		    actionSuccess();
	    }
    }

    public void OpenFeedbackEmail()
    {
	    int id = 0;
	    int progress = 0;

	    if (SceneManager.GetActiveScene().name == "Poker")
	    {
		    id = (int) MatchManager.Instance.CurrentSpot.clusterId;
		    progress = 0;
	    }
	    else if (SceneManager.GetActiveScene().name == "WorldSceneNewV3")
	    {
		    ClusterID cluster = WorldManager.Instance.GetActiveCluster();

		    id = (int) cluster;
		    progress = (int) (WorldManager.Instance.GetClusterProgress(cluster) * 100f);
	    }

	    string deviceData = GameConfig.SUPPORT_EMAIL;
	    string subject = MyEscapeURL("Poker World Feedback v" + Application.version + " | " + SystemInfo.operatingSystem + " | " + SystemInfo.deviceModel + " | " + id + "_" + progress);
	    string body = MyEscapeURL("Please let us know what we can improve in the game: ");
	    Application.OpenURL("mailto:" + deviceData + "?subject=" + subject + "&body=" + body);
    }

    string MyEscapeURL(string url) {
        return WWW.EscapeURL(url).Replace("+","%20");
    }
}
