/*
 * Gates backend requests by authentication, a remote on/off switch and a minimum time per request
 * name, then passes them to APIManager. A completion saves the current time under the action name,
 * and SendRequest compares that stored time with the name's interval to block repeats. Remote
 * settings can switch requests off and replace every interval with one value chosen by build
 * version.
 */
using System.Collections.Generic;
using UnityEngine;

public class RequestManager : Singleton<RequestManager>
{
	/// <summary>
	/// The intervals are in the units of TimeManager.RealTime. A name missing from this table is
	/// rejected by SendRequest.
	/// </summary>
	private Dictionary<string, int> timeIntervalPerRequest = new Dictionary<string, int>()
	{
		{ "backendAuthenticate", 1 },
		{ "backendAccountDetails", 1 },
		{ "backendDeletePlayer", 1 },
		{ "backendGetSocialFriendlist", 300 },
		{ "backendSaveProfile", 300 },
		{ "backendRetrieveLeaderboard", 300 },

        // Custom
        { "backendCreateFriendRequest", 1 },
        { "backendGetFriendRequests", 300},
        { "backendCompleteFriendRequest", 1},
        { "backendGetFriendCode", 1},
        { "backendAddFriendByCode", 1},
        { "backendWithdrawFriendRequest", 1},
        { "backendGetDeclinedFriendRequests", 1 },
    };

    const string GAMESPARKS_SETTINGS = "GAMESPARKS_SETTINGS";

    public static RequestManager.RequestCompletedDelegate OnRequestCompleted;
    public static RequestManager.RequestFailedDelegate OnRequestFailed;

    bool gameSparksEnabled = true;
    /// <summary>
    /// Used only to overwrite every entry in the table once remote settings are applied.
    /// </summary>
    int intervalPerRequest = 300;
    List<string> requestStringList = new List<string>();

    private void Start()
	{
		AddListeners(true);
		// Deleting stored times at start means throttling counts only completions from this run.
		ClearRequestTimes();
	}
	
	private void AddListeners(bool add)
	{
		if (add)
        {
            APIManager.OnAPIActionComplete += OnAPIActionComplete;
            APIManager.OnAPIActionFail += OnAPIActionFail;
            
            RemoteSettings.Completed += RemoteSettingsCompleted;
        }
        else
        {
            APIManager.OnAPIActionComplete -= OnAPIActionComplete;
            APIManager.OnAPIActionFail -= OnAPIActionFail;

            RemoteSettings.Completed -= RemoteSettingsCompleted;
        }

    }

    void RemoteSettingsCompleted(bool wasUpdatedFromServer, bool settingsChanged, int serverResponse)
    {
        string gameSparksRemote = RemoteSettings.GetString(GAMESPARKS_SETTINGS);

        if (!string.IsNullOrEmpty(gameSparksRemote))
        {
            GameSparksInfo gameSparksInfo = JsonUtility.FromJson<GameSparksInfo>(gameSparksRemote);

            GetDataFromVersion(gameSparksInfo);
        }
    }

    private void OnAPIActionFail(string actionName, IAPIProxy apiProxy, string message, object[] args)
	{
		Debug.LogError("ERROR: RequestManager.OnActionFailed actionName=" + actionName + " ,message=" + message);
		if (OnRequestFailed != null)
		{
			OnRequestFailed(actionName, message, args);
		}
	}

	private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
	{
        // Only completions are stamped, so a failed request can be sent again at once.
        Singleton<SaveAndLoadProxy>.Instance.SaveInt(actionName, Singleton<TimeManager>.Instance.RealTime);
		if (OnRequestCompleted != null)
		{
			OnRequestCompleted(actionName, message, args);
		}
	}
	
	private void ClearRequestTimes()
	{
		foreach (KeyValuePair<string, int> item in timeIntervalPerRequest)
		{
			Singleton<SaveAndLoadProxy>.Instance.Delete(item.Key);
		}
	}

    /// <summary>
    /// Checks, in order, the remote switch, authentication, a registered name, and then the
    /// interval unless forced.
    /// </summary>
    public void SendRequest(string requestName, bool forced = false, params object[] args)
	{
        if (!gameSparksEnabled)
            return;

        if (!Singleton<SocialManager>.Instance.HasAuthentication())
		{
			return;
		}

		if (!timeIntervalPerRequest.ContainsKey(requestName))
		{
			Debug.LogError("Error: RequestManager has no interval defined for " + requestName);
			return;
		}

		// Example: interval 300 and last completion at 1000. A call at 1200 is blocked because
		// 1300 > 1200, while a call at 1300 goes through.
		if (!forced && Singleton<SaveAndLoadProxy>.Instance.LoadInt(requestName) + timeIntervalPerRequest[requestName] > Singleton<TimeManager>.Instance.RealTime)
		{
			if (!GameManager.Instance.releaseBuild)
			{
				Debug.Log("RequestManager has blocked the request " + requestName + ", because the time interval did not expired yet");
			}
			return;
		}

        Singleton<APIManager>.Instance.ReportAPIAction(requestName, args);
	}

    /// <summary>
    /// These three skip the authentication and interval checks, so only the remote switch applies.
    /// </summary>
    public void SendAuthenticationRequest(string requestName, params object[] args)
    {
        if (!gameSparksEnabled)
            return;

        Singleton<APIManager>.Instance.ReportAPIAction(requestName, args);
    }

    public void SendAccountDetailsRequest(string requestName, params object[] args)
    {
        if (!gameSparksEnabled)
            return;

        Singleton<APIManager>.Instance.ReportAPIAction(requestName, args);
    }

    public void SendDeletePlayerRequest(string requestName, params object[] args)
    {
        if (!gameSparksEnabled)
            return;

        Singleton<APIManager>.Instance.ReportAPIAction(requestName, args);
    }

    /// <summary>
    /// Selects the settings for this build from the remote versions list.
    /// </summary>
    private void GetDataFromVersion(GameSparksInfo gameSparksInfo)
    {
        // Later matching entries overwrite earlier ones. A build-version entry wins over "default"
        // only when it comes after it in the list.
        for(int i = 0; i < gameSparksInfo.versions.Count; i++)
        {
            if(gameSparksInfo.versions[i].version == "default")
            {
                gameSparksEnabled = gameSparksInfo.versions[i].gameSparksEnabled;
                intervalPerRequest = gameSparksInfo.versions[i].intervalPerRequest;
            }

            if (gameSparksInfo.versions[i].version == GameManager.Instance.BuildVersion)
            {
                gameSparksEnabled = gameSparksInfo.versions[i].gameSparksEnabled;
                intervalPerRequest = gameSparksInfo.versions[i].intervalPerRequest;
            }
        }

        // Keys are copied out first because assigning to the dictionary while enumerating it can
        // invalidate the enumerator.
        foreach (KeyValuePair<string, int> item in timeIntervalPerRequest)
        {
            requestStringList.Add(item.Key);
        }

        for (int i = 0; i < requestStringList.Count; i++)
        {
            // Every request gets the same interval. For example, if no version entry matches, each
            // 1-second entry becomes 300.
            timeIntervalPerRequest[requestStringList[i]] = intervalPerRequest;
        }
    }

    public delegate void RequestCompletedDelegate(string requestName, string message, params object[] args);
    public delegate void RequestFailedDelegate(string requestName, string message, params object[] args);
}
