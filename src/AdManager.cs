/*
 * Drives rewarded (incentivized) and interstitial ads by sending named actions through APIManager
 * and reacting to the matching completion and failure callbacks. Init subscribes the listeners,
 * then requests an interstitial fetch and an "abTest" action. The reply to "abTest" sets how many
 * played matches each AdTiming needs before an interstitial may show. Interstitials pause the game
 * through Time.timeScale until a reply restores it, and each successful one increments a persisted
 * counter. Rewarded availability is set when a fetch completes and cleared on a failed fetch or
 * when an ad is shown. A new rewarded ad is fetched after each show and whenever the free chips
 * menu opens.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AdManager : Singleton<AdManager> {
	public static AdFinishedDelegate OnIncentivizedFinished;
	public static IncentivizedAvailable OnIncentivizedAvailable;
	public static InterstitialFinishedDelegate OnInterstitialFinished;

	public delegate void AdFinishedDelegate(bool success);

	public delegate void IncentivizedAvailable();

	public delegate void InterstitialFinishedDelegate(bool showedAd);

	/// <summary>
	/// Holds the minimum totalMatchesPlayed for each ad timing. The constructor sets the defaults,
	/// and the abTest reply may lower them.
	/// </summary>
	private Dictionary<AdTiming, int> _matchesPlacedToAllowAd;
	private bool _incentivizedAdAvailable;
	public bool IncentivedAdAvailable
	{
		get
		{
			return _incentivizedAdAvailable;
		}
	}
	public void Init() {
		// Listeners are attached before the requests so that replies arriving during
		// ReportAPIAction are not missed.
		AddListeners(true);
		APIManager.Instance.ReportAPIAction("fetchInterstitialAd");
		APIManager.Instance.ReportAPIAction("abTest", "adInit");
	}

	public override void OnDestroy() {
		AddListeners(false);
		base.OnDestroy();
	}

	private void AddListeners(bool add) {
		if (add) {
			APIManager.OnAPIActionComplete += OnAPIActionComplete;
			APIManager.OnAPIActionFail += OnAPIActionFail;
			GameEvents.OnMenuShown += OnMenuShown;
		}
		else {
			APIManager.OnAPIActionComplete -= OnAPIActionComplete;
			APIManager.OnAPIActionFail -= OnAPIActionFail;
			GameEvents.OnMenuShown -= OnMenuShown;
		}
	}

	void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args) {
		switch (actionName) {
			case "showIncentivizedAd":
				// The reward flag is forwarded only when the proxy supplied one, but a new ad is
				// fetched either way.
				if (args != null && args.Length != 0 && args[0] != null) {
					IncentivizedFinished((bool) args[0]);
				}

				APIManager.Instance.ReportAPIAction("fetchIncentivizedAd");
				break;

			case "fetchIncentivizedAd":
				_incentivizedAdAvailable = true;
				if (OnIncentivizedAvailable != null) {
					OnIncentivizedAvailable();
				}

				break;

			case "showInterstitialAd":
				Time.timeScale = 1f;
				InterstitialShownCount++;
				if (OnInterstitialFinished != null) {
					OnInterstitialFinished(true);
				}

				break;
			case "abTest":
				if (message == "adInit") {
					// The proxy must pass a dictionary as the first argument, and a missing
					// itemAmount key falls back to 5.
					var dic = (Dictionary<string, object>) args[0];
					if (dic != null && dic.ContainsKey("itemAmount")) {
						HandleABCTest(Convert.ToInt32(dic["itemAmount"]));
					}
					else {
						HandleABCTest(5);
					}
				}

				break;
		}
	}

	void OnAPIActionFail(string actionName, IAPIProxy apiProxy, string message, object[] args) {
		switch (actionName) {
			case "fetchIncentivizedAd":
				_incentivizedAdAvailable = false;
				break;
			case "showInterstitialAd":
				Time.timeScale = 1f;
				if (OnInterstitialFinished != null) {
					OnInterstitialFinished(false);
				}

				break;
		}
	}

	/// <summary>
	/// Only 3 and 4 change the table. The fallback 5, or any other value, keeps the constructor
	/// defaults of 5, 6, 11 and 11.
	/// </summary>
	private void HandleABCTest(int matchesPlayed) {
		switch (matchesPlayed) {
			case 3:
				_matchesPlacedToAllowAd[AdTiming.POKER_START] = 3;
				_matchesPlacedToAllowAd[AdTiming.POKER_START_SAVEGAME] = 4;
				_matchesPlacedToAllowAd[AdTiming.POKER_END] = 9;
				_matchesPlacedToAllowAd[AdTiming.BLACKJACK_START] = 9;
				break;
			case 4:
				_matchesPlacedToAllowAd[AdTiming.POKER_START] = 4;
				_matchesPlacedToAllowAd[AdTiming.POKER_START_SAVEGAME] = 5;
				_matchesPlacedToAllowAd[AdTiming.POKER_END] = 10;
				_matchesPlacedToAllowAd[AdTiming.BLACKJACK_START] = 10;
				break;
		}
	}

	private void OnMenuShown(string obj) {
		if (obj == "FreeChipsMenu") {
			APIManager.Instance.ReportAPIAction("fetchIncentivizedAd");
		}
	}

	public void ShowIncentivizedAd() {
		APIManager.Instance.ReportAPIAction("showIncentivizedAd");
		// Availability is cleared at once so the ad is not offered again before the refetch that
		// follows its completion.
		_incentivizedAdAvailable = false;
	}

	public void ShowInterstitialAd(AdTiming adLocation) {
		if (!AreAdsActivated) {
			if (OnInterstitialFinished != null) {
				OnInterstitialFinished(false);
			}

			return;
		}

		// For example, with 4 matches played and POKER_START needing 5, no ad is requested and
		// listeners get false right away.
		if (Statistics.Instance.data.totalMatchesPlayed >= _matchesPlacedToAllowAd[adLocation]) {
			// Pauses gameplay while the ad runs, and both the completion and failure handlers set
			// the time scale back to 1.
			Time.timeScale = 0f;
			APIManager.Instance.ReportAPIAction("showInterstitialAd");
		}
		else {
			if (OnInterstitialFinished != null) {
				OnInterstitialFinished(false);
			}
		}
	}

	public bool AreAdsActivated
	{
		get
		{
			if (CouponManager.Instance.RemoveAdsCouponUsed) {
				return false;
			}

			if (ShopManager.Instance == null || Statistics.Instance == null) {
				return false;
			}

			if (ShopManager.Instance.TotalMoneySpend > 0f) {
				return false;
			}

			return Statistics.Instance.data.totalMatchesPlayed < _matchesPlacedToAllowAd[AdTiming.POKER_START] &&
			       false;
		}
	}

	private void IncentivizedFinished(bool success) {
		if (OnIncentivizedFinished != null) {
			OnIncentivizedFinished(success);
		}
	}

	public int InterstitialShownCount
	{
		get
		{
			return SaveAndLoadProxy.Instance.LoadInt("InterstitialShownCount");
		}
		private set
		{
			SaveAndLoadProxy.Instance.SaveInt("InterstitialShownCount", value);
		}
	}

    public AdManager()
    {
        var d = new Dictionary<AdTiming, int>();
        d.Add(AdTiming.POKER_START, 5);
        d.Add(AdTiming.POKER_START_SAVEGAME, 6);
        d.Add(AdTiming.POKER_END, 11);
        d.Add(AdTiming.BLACKJACK_START, 11);
        _matchesPlacedToAllowAd = d;
    }
}
