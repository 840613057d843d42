/*
 * Sends one tracking POST to a DMP endpoint, with profile, event and user-id attributes as JSON
 * arrays of numeric keys and values. Start asks Unity for the advertising id asynchronously and
 * hooks scene loading. The payload is built and posted on the first scene load that comes from
 * StartScreen while the DMP_ENABLED remote setting is true. The id request and the scene load
 * race, so the uids array is only filled when the id callback has already arrived. The
 * _loadEventSent flag limits the post to once per instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DMPApiProxy : IAPIProxy {
    private const string CID = "YOUR_DMP_CID";
    private const string PID = "YOUR_DMP_PID";
    /// <summary>
    /// Const concatenation puts CID and PID into the query string at compile time.
    /// </summary>
    private const string URL =
        "https://dmp.mediaglacier.com/?dmpkit_cid=" + CID + "&dmpkit_tgt=tm.load&dmpkit_ctid=" + PID + "&dmpkit_evn=DMPKit.Track.Event";

    private List<string> _interestedActions = new List<string> {
    
    };

    private string _advertisingId;
    private int _instanceId;
    /// <summary>
    /// Set before the payload is built, so later qualifying scene loads return early whether or not
    /// the request succeeds.
    /// </summary>
    private bool _loadEventSent;

    public List<string> interestedActions {
        get { return _interestedActions; }
    }

    public int instanceId {
        get { return _instanceId; }
        set { _instanceId = value; }
    }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
    }

    public void Start()
    {
        Application.RequestAdvertisingIdentifierAsync(OnAdvertisingIdentifierLoaded);

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene loadedScene, LoadSceneMode arg1)
    {
        // Both conditions must hold when a scene finishes loading; the previous scene name is read
        // from SceneLoader.
        if(SceneLoader.Instance.PreviousSceneName == "StartScreen" && RemoteSettings.GetBool("DMP_ENABLED"))
        {
            OnLoadEvent();
        }
    }

    private void OnAdvertisingIdentifierLoaded(string advertisingId, bool trackingEnabled, string error)
    {
        // Stored regardless of trackingEnabled or error. A null or empty id makes
        // AddAdvertisementID skip its entry.
        _advertisingId = advertisingId;
    }

    private void OnLoadEvent()
    {
        if (_loadEventSent)
            return;
        
        _loadEventSent = true;

        // Payload shape is {profileAttrs:[[k,v]...], eventAttrs:[[k,v]...], uids:[[k,v1,v2]...]},
        // and each entry is built by a GetKeyValueArray overload.
        JSONObject postData = new JSONObject();

        JSONObject profileAttrs = new JSONObject(JSONObject.Type.ARRAY);

        AddOS(profileAttrs);
        
        postData.AddField("profileAttrs", profileAttrs);

        JSONObject eventAttrArray = new JSONObject(JSONObject.Type.ARRAY);

        eventAttrArray.Add(GetKeyValueArray(50001, "Poker World"));
        eventAttrArray.Add(GetKeyValueArray(21002, 683));
        // Inserted third, so the language pair sits between the fixed pairs. An unlisted language
        // adds no pair.
        AddContentLanguage(eventAttrArray);
        eventAttrArray.Add(GetKeyValueArray(21004, 10003));

        postData.AddField("eventAttrs", eventAttrArray);

        JSONObject uidJsonArray = new JSONObject(JSONObject.Type.ARRAY);

        AddAdvertisementID(uidJsonArray);

        postData.AddField("uids", uidJsonArray);

        // The payload is logged only in non-release builds.
        if (!GameManager.Instance.releaseBuild)
            Debug.Log("%%%%%%%% postData = " + postData);

        // Completion and failure handlers are attached to the returned request, and both ignore
        // the response text.
        PostRequest request = PostRequest.Make(URL, postData.ToString());

        request.OnComplete += OnLoadEventCompleted;
        request.OnError += OnLoadEventFailed;
    }

    private void OnLoadEventFailed(string obj)
    {
    }

    private void OnLoadEventCompleted(string obj)
    {
    }

    private void AddOS(JSONObject container)
    {
        // Only GooglePlay and iOS add an OS pair; any other platform leaves profileAttrs empty.
        switch(GameManager.Instance.buildPlatform)
        {
            case BuildPlatform.GooglePlay:
                container.Add(GetKeyValueArray(10118, 10001));
                break;
            
            case BuildPlatform.iOS:
                container.Add(GetKeyValueArray(10118, 10001));
                break;
        }
    }

    private void AddAdvertisementID(JSONObject container)
    {
        if (string.IsNullOrEmpty(_advertisingId))
            return;
        
        BuildPlatform platform = GameManager.Instance.buildPlatform;

        // Only GooglePlay adds a uid entry: a three-element array of key, a second number and the
        // id string.
        switch (platform)
        {
            case BuildPlatform.GooglePlay:
                container.Add(GetKeyValueArray(10008, 10006, _advertisingId));
                break;
        }
    }

    private void AddContentLanguage(JSONObject container)
    {
        // Maps the selected language to a fixed number under key 21003. Languages outside the
        // seven cases add nothing.
        switch(LanguageManager.SelectedLanguage)
        {
            case SystemLanguage.English:
                container.Add(GetKeyValueArray(21003, 10037));
                break;

            case SystemLanguage.French:
                container.Add(GetKeyValueArray(21003, 10047));
                break;

            case SystemLanguage.German:
                container.Add(GetKeyValueArray(21003, 10032));
                break;

            case SystemLanguage.Italian:
                container.Add(GetKeyValueArray(21003, 10072));
                break;

            case SystemLanguage.Portuguese:
                container.Add(GetKeyValueArray(21003, 10100));
                break;

            case SystemLanguage.Russian:
                container.Add(GetKeyValueArray(21003, 10101));
                break;

            case SystemLanguage.Spanish:
                container.Add(GetKeyValueArray(21003, 10039));
                break;
        }
    }    

    /// <summary>
    /// The overloads differ only in value types. Each returns a new JSON array in argument order,
    /// e.g. (21004, 10003) gives [21004,10003].
    /// </summary>
    private JSONObject GetKeyValueArray(int key, string value)
    {
        JSONObject v = new JSONObject(JSONObject.Type.ARRAY);
        v.Add(key);
        v.Add(value);
        return v;
    }

    private JSONObject GetKeyValueArray(int key, int value)
    {
        JSONObject v = new JSONObject(JSONObject.Type.ARRAY);
        v.Add(key);
        v.Add(value);
        return v;
    }

    private JSONObject GetKeyValueArray(int key, int value1, string value2)
    {
        JSONObject v = new JSONObject(JSONObject.Type.ARRAY);
        v.Add(key);
        v.Add(value1);
        v.Add(value2);
        return v;
    }
}
