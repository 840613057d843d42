/*
 * Connects Unity Ads to APIManager's action interface. ReportAction dispatches the four action
 * names in interestedActions, either showing an ad or answering a fetch, and outcomes return
 * through CompleteAPIAction. Start initializes the SDK with the game ID for the build platform,
 * then reports the proxy ready.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsAPIProxy : IAPIProxy
{
    private List<string> _interestedActions = new List<string> {
        "showInterstitialAd",
        "showIncentivizedAd",
        "fetchInterstitialAd",
        "fetchIncentivizedAd"
    };
    /// <summary>
    /// Stored and returned for callers; nothing in this class reads it.
    /// </summary>
    private int _instanceId;

    // Getter

    public List<string> interestedActions
    {
        get { return _interestedActions; }
    }
    public int instanceId
    {
        get { return _instanceId; }
        set { _instanceId = value; }
    }

    // Public methods

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        switch (actionName)
        {
            case "showInterstitialAd":
                ShowInterstitial();
                break;
            case "showIncentivizedAd":
                ShowIncentivized();
                break;
            // Fetches complete at once with an empty payload; nothing is preloaded here.
            case "fetchIncentivizedAd":
                Singleton<APIManager>.Instance.CompleteAPIAction("fetchIncentivizedAd", this, "");
                break;
            case "fetchInterstitialAd":
                Singleton<APIManager>.Instance.CompleteAPIAction("fetchInterstitialAd", this, "");
                break;
        }
    }

    // other functions

    public void Start()
    {
        if (GameManager.Instance.buildPlatform == BuildPlatform.GooglePlay)
        {
            Advertisement.Initialize(GameConfig.UNITY_ADS_GAMEID_ANDROID);
        }
        else if (GameManager.Instance.buildPlatform == BuildPlatform.iOS)
        {
            Advertisement.Initialize(GameConfig.UNITY_ADS_GAMEID_IOS);
        }
        // Readiness is reported as true on every platform, including ones where neither Initialize
        // call runs.
        Singleton<APIManager>.Instance.APIReady(this, true, "");
    }

    private void ShowInterstitial()
    {
        Debug.Log("UnityAds; ShowInterstitial");

        ShowOptions options = new ShowOptions();
        options.resultCallback = ShowInterstitialComplete;

        // The callback completes the action whatever the ShowResult, so skipped or failed
        // interstitials also finish.
        Advertisement.Show("video", options);
    }

    private void ShowInterstitialComplete(ShowResult result)
    {
        Debug.Log("ShowInterstitialComplete; result:" + result);

        Singleton<APIManager>.Instance.CompleteAPIAction("showInterstitialAd", this, "");
    }

    private void ShowIncentivized()
    {
        Debug.Log("UnityAds; ShowIncentivized; Advertisement.IsReady(rewardedVideo):" + Advertisement.IsReady("rewardedVideo"));

        // The rewarded placement is shown only when the SDK reports it ready.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        Debug.Log("HandleShowResult; result:" + result);

        // The extra argument is true only for Finished; Skipped and Failed both pass false.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                Singleton<APIManager>.Instance.CompleteAPIAction("showIncentivizedAd", this, "", true);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                Singleton<APIManager>.Instance.CompleteAPIAction("showIncentivizedAd", this, "", false);
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                Singleton<APIManager>.Instance.CompleteAPIAction("showIncentivizedAd", this, "", false);
                break;
        }
    }
}
