/*
 * Turns game, store, attribution and session callbacks into DeltaDNA analytics events, and answers
 * "abTest" requests with DeltaDNA engagements. Start configures and starts the SDK, registers push
 * notifications, and then subscribes one handler per game event source. Each handler builds a
 * GameEvent, attaches the shared player and session snapshot from AddDefaultParameters, and
 * records it through DDNA.Instance. A few handlers keep state in SaveAndLoadProxy: per-spot
 * tournament attempt counters, a one-time attribution flag, and the last objective state sent.
 * Start should run once per proxy, since every call adds another full set of event handlers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DeltaDNA;
using IxdeTo.PokerWorld;
using IxdeTo.PokerWorld.Chests;
using UnityEngine;
using UnityEngine.Purchasing;
using Product = DeltaDNA.Product;

public class DeltaDNAAPIProxy : IAPIProxy
{
    /// <summary>
    /// Both keys go into the SDK Configuration in Start, which chooses between them by index rather
    /// than by reading EnvironmentKey.
    /// </summary>
    public const string ENVIRONMENT_KEY_DEV = "YOUR_DEV_ENVIRONMENT_KEY";
    public const string ENVIRONMENT_KEY_LIVE = "YOUR_LIVE_ENVIRONMENT_KEY";

    public const string COLLECT_URL = "https://collect-placeholder.deltadna.net/collect/api";

    public const string ENGAGE_URL = "https://engage-placeholder.deltadna.net";

    /// <summary>
    /// Only stored and returned here; the value is assigned from outside through the instanceId
    /// setter.
    /// </summary>
    private int _instanceId;

    /// <summary>
    /// Actions this proxy reports it can handle; ReportAction acts on "abTest" alone, so this list
    /// and that check must stay in step.
    /// </summary>
    private List<string> _interestedActions = new List<string>
    {
        "abTest"
    };

    public List<string> interestedActions
    {
        get { return _interestedActions; }
    }

    public int instanceId
    {
        get { return _instanceId; }
        set { _instanceId = value; }
    }

    /// <summary>
    /// Release builds resolve to the live key and all other builds to the dev key, the same rule
    /// Start uses for deltaConfiguration.environmentKey.
    /// </summary>
    public string EnvironmentKey
    {
        get
        {
            if (GameManager.Instance.releaseBuild)
            {
                return ENVIRONMENT_KEY_LIVE;
            }

            return ENVIRONMENT_KEY_DEV;
        }
    }

    /// <summary>
    /// Acts only on "abTest" with at least one argument, whose first element must be the decision
    /// point string; a non-string first argument throws at the cast, and every other action name is
    /// ignored without a reply.
    /// </summary>
    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        if (actionName == "abTest" && args.Length > 0)
        {
            HandleABTest((string) args[0]);
        }
    }

    /// <summary>
    /// Reports the proxy ready to APIManager first, then sets logging, client version and platform
    /// on the instance before StartSDK, and subscribes to game events only after the SDK has been
    /// started.
    /// </summary>
    public void Start()
    {
        Singleton<APIManager>.Instance.APIReady(this, true, "");

        if (GameManager.Instance.releaseBuild)
        {
            DDNA.Instance.SetLoggingLevel(DeltaDNA.Logger.Level.ERROR);
        }
        else
        {
            DDNA.Instance.SetLoggingLevel(DeltaDNA.Logger.Level.DEBUG);
        }

        DDNA.Instance.ClientVersion = Application.version;
        DDNA.Instance.Platform = GetPlatform();
        HandleNotifications();

        Configuration deltaConfiguration = new Configuration();
        deltaConfiguration.environmentKeyDev = ENVIRONMENT_KEY_DEV;
        deltaConfiguration.environmentKeyLive = ENVIRONMENT_KEY_LIVE;
        // Index 1 selects environmentKeyLive for release builds and 0 selects environmentKeyDev
        // otherwise, which keeps it consistent with the EnvironmentKey property.
        deltaConfiguration.environmentKey = GameManager.Instance.releaseBuild ? 1 : 0;
        deltaConfiguration.clientVersion = Application.version;
        deltaConfiguration.collectUrl = COLLECT_URL;
        deltaConfiguration.engageUrl = ENGAGE_URL;
        deltaConfiguration.useApplicationVersion = true;

        DDNA.Instance.StartSDK(deltaConfiguration);

        HandleListeners(true);
    }

    /// <summary>
    /// Passing true subscribes and false unsubscribes the same handlers, so any new handler must be
    /// added to both branches for removal to stay symmetric.
    /// </summary>
    private void HandleListeners(bool add)
    {
        if (add)
        {
            SteamInAppAPIProxy.OnTransactionCompleted += Steam_OnTransactionCompleted;
            UnityInAppAPIProxy.OnTransactionCompleted += OnTransactionCompleted;
            FacebookInAppApiProxy.OnTransactionCompleted += Facebook_OnTransactionCompleted;
            GameEvents.OnSink += OnSink;
            GameEvents.OnSource += OnSource;
            GameEvents.OnBlackjackEndRound += OnBlackjackEndRound;
            GameEvents.OnTournamentStart += OnMatchStarted;
            GameEvents.OnTournamentFinished += OnMatchEnded;
            GameEvents.OnChestOpened += OnChestOpened;
            GameEvents.OnLogError += OnLogError;
            CalendarEvents.OnCalendarCompleted += OnCalendarCompleted;
            CalendarEvents.OnCalendarDayObjectiveCompleted += OnCalendarDayObjectiveCompleted;
            CalendarEvents.OnCalendarDayClaimed += OnCalendarDayClaimed;
            BlackjackEventHandler.BankruptEvent += OnBlackjackBankrupt;
            SessionInfo.OnSessionCountChanged += OnSessionCountChanged;
            GameProgressInfo.OnGameProgressChanged += OnGameProgressChanged;
            OfferManager.OnOfferActivated += OnOfferActivated;
            SocialManager.OnFBLoginRewardComplete += OnFBLoginRewardComplete;
            AppsFlyerTrackerCallbacks.OnReceiveConversionData += DidReceiveConversionData;
            AppsFlyerTrackerCallbacks.OnReceiveConversionDataWithError += DidReceiveConversionDataWithError;
            GameEvents.OnGameActionDone += OnGameActionDone;
            GameEvents.OnButtonClicked += OnButtonClicked;
            FriendManager.OnFriendsLoaded += OnFriendsLoaded;
            ObjectivesManager.OnObjectiveStatisticsSaved += OnObjectiveStatisticsSaved;
            GameEvents.OnOutOfObjectives += OnOutOfObjectives;
            IxdeTo.PokerWorld.Slots.Events.OnUserBankrupt += OnSlotBankrupt;
        }
        else
        {
            SteamInAppAPIProxy.OnTransactionCompleted -= Steam_OnTransactionCompleted;
            UnityInAppAPIProxy.OnTransactionCompleted -= OnTransactionCompleted;
            FacebookInAppApiProxy.OnTransactionCompleted -= Facebook_OnTransactionCompleted;
            GameEvents.OnSink -= OnSink;
            GameEvents.OnSource -= OnSource;
            GameEvents.OnBlackjackEndRound -= OnBlackjackEndRound;
            GameEvents.OnTournamentStart -= OnMatchStarted;
            GameEvents.OnTournamentFinished -= OnMatchEnded;
            GameEvents.OnChestOpened -= OnChestOpened;
            GameEvents.OnLogError -= OnLogError;
            CalendarEvents.OnCalendarCompleted -= OnCalendarCompleted;
            CalendarEvents.OnCalendarDayObjectiveCompleted -= OnCalendarDayObjectiveCompleted;
            CalendarEvents.OnCalendarDayClaimed -= OnCalendarDayClaimed;
            BlackjackEventHandler.BankruptEvent -= OnBlackjackBankrupt;
            SessionInfo.OnSessionCountChanged -= OnSessionCountChanged;
            GameProgressInfo.OnGameProgressChanged -= OnGameProgressChanged;
            OfferManager.OnOfferActivated -= OnOfferActivated;
            SocialManager.OnFBLoginRewardComplete -= OnFBLoginRewardComplete;

            AppsFlyerTrackerCallbacks.OnReceiveConversionData -= DidReceiveConversionData;
            AppsFlyerTrackerCallbacks.OnReceiveConversionDataWithError -= DidReceiveConversionDataWithError;
            GameEvents.OnGameActionDone -= OnGameActionDone;
            GameEvents.OnButtonClicked -= OnButtonClicked;
            FriendManager.OnFriendsLoaded -= OnFriendsLoaded;
            ObjectivesManager.OnObjectiveStatisticsSaved -= OnObjectiveStatisticsSaved;
            GameEvents.OnOutOfObjectives -= OnOutOfObjectives;
            IxdeTo.PokerWorld.Slots.Events.OnUserBankrupt -= OnSlotBankrupt;
        }
    }

    /// <summary>
    /// The handlers are empty, so notification callbacks are received but produce no events;
    /// registration is requested on both iOS and Android whatever the build platform.
    /// </summary>
    private void HandleNotifications()
    {
        DDNA.Instance.IosNotifications.OnDidRegisterForPushNotifications += n => { };
        DDNA.Instance.IosNotifications.OnDidReceivePushNotification += n => { };
        DDNA.Instance.IosNotifications.OnDidLaunchWithPushNotification += n => { };

        DDNA.Instance.IosNotifications.RegisterForPushNotifications();

        DDNA.Instance.AndroidNotifications.OnDidRegisterForPushNotifications += n => { };
        DDNA.Instance.AndroidNotifications.OnDidFailToRegisterForPushNotifications += n => { };
        DDNA.Instance.AndroidNotifications.OnDidReceivePushNotification += n => { };
        DDNA.Instance.AndroidNotifications.OnDidLaunchWithPushNotification += n => { };

        DDNA.Instance.AndroidNotifications.RegisterForPushNotifications(false);
    }

    private void OnFBLoginRewardComplete()
    {
        GameEvent fbLoginRewardPacket = new GameEvent("facebookLoginReward");
        AddDefaultParameters(fbLoginRewardPacket);
        DDNA.Instance.RecordEvent(fbLoginRewardPacket);
    }

    private void OnChestOpened(Chest chest, string openedBy)
    {
        // A missing chest or item list records nothing rather than an event with an empty product.
        if (chest == null || chest.items == null) return;

        GameEvent chestOpened = new GameEvent("chestOpened");
        Product prod = new Product();

        // Each chest item becomes one product line, with its category name as the type and its
        // amount truncated to an int.
        foreach (var item in chest.items)
        {
            prod.AddItem(item.id, item.category.ToString(), (int) item.amount);
        }

        chestOpened.AddParam("productsReceived", prod);
        chestOpened.AddParam("chestLevel", chest.level);
        chestOpened.AddParam("chestOpenedBy", openedBy);
        AddDefaultParameters(chestOpened);

        DDNA.Instance.RecordEvent(chestOpened);
    }

    private void OnLogError(string error)
    {
        GameEvent eventLog = new GameEvent("errorLog");

        eventLog.AddParam("errorMessage", error);
        AddDefaultParameters(eventLog);

        DDNA.Instance.RecordEvent(eventLog);
    }

    /// <summary>
    /// Unlike OnChestOpened, this reads chest.level without a null check, so callers must pass a
    /// chest.
    /// </summary>
    private void OnCalendarCompleted(Chest chest)
    {
        GameEvent calendarComplete = new GameEvent("calendarEndReward");
        calendarComplete.AddParam("chestLevel", chest.level);
        AddDefaultParameters(calendarComplete);

        DDNA.Instance.RecordEvent(calendarComplete);
    }

    /// <summary>
    /// Objective completion and claiming share the event name "calendarDayStateChanged" and differ
    /// only in the "state" value, COMPLETED here and CLAIMED below.
    /// </summary>
    private void OnCalendarDayObjectiveCompleted(CalendarDay day)
    {
        GameEvent dayObjectiveCompleted = new GameEvent("calendarDayStateChanged");
        dayObjectiveCompleted.AddParam("state", "COMPLETED");
        dayObjectiveCompleted.AddParam("dayIndex", day.index);
        AddDefaultParameters(dayObjectiveCompleted);

        DDNA.Instance.RecordEvent(dayObjectiveCompleted);
    }

    private void OnCalendarDayClaimed(CalendarDay day)
    {
        GameEvent dayClaimed = new GameEvent("calendarDayStateChanged");
        dayClaimed.AddParam("state", "CLAIMED");
        dayClaimed.AddParam("dayIndex", day.index);
        AddDefaultParameters(dayClaimed);

        DDNA.Instance.RecordEvent(dayClaimed);
    }

    /// <summary>
    /// The request is asynchronous; the decision point is captured in the lambda so that
    /// EngagementReceived can answer APIManager for the right request.
    /// </summary>
    private void HandleABTest(string decisionPoint)
    {
        var engagement = new Engagement(decisionPoint);

        DDNA.Instance.RequestEngagement(engagement,
            (actions) => EngagementReceived(decisionPoint, actions));
    }

    /// <summary>
    /// Completes the abTest action with the engagement's "parameters" dictionary when present,
    /// otherwise reports it as failed, so APIManager gets exactly one reply per response.
    /// </summary>
    private void EngagementReceived(string decisionPoint, Dictionary<string, object> actions)
    {
        if (actions.ContainsKey("parameters"))
        {
            Dictionary<string, object> customParameters = (Dictionary<string, object>) actions["parameters"];
            Singleton<APIManager>.Instance.CompleteAPIAction("abTest", this, decisionPoint,
                customParameters);
        }
        else
        {
            Singleton<APIManager>.Instance.FailAPIAction("abTest", this, decisionPoint);
        }
    }


    public void DidReceiveConversionDataWithError(string json)
    {
        Debug.LogError("DidReceiveConversionDataWithError: " + json);
    }

    /// <summary>
    /// Records the attribution event once per install as long as the "appsflyerEventSent" flag
    /// persists; the flag is saved only after RecordEvent returns, so a throw before that lets the
    /// next callback try again.
    /// </summary>
    public void DidReceiveConversionData(string json)
    {
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey("appsflyerEventSent")) return;

        if (!GameManager.Instance.releaseBuild)
        {
            Debug.Log("DidReceiveConversionData :" + json);
        }

        var result = new JSONObject(json);
        var appsflyerevent = new GameEvent("appsFlyerAttribution");

        // Missing source or campaign fields become empty strings, which drives the Organic check
        // below.
        var sourceString = result.HasField("media_source") ? result["media_source"].str : "";
        var campaign = result.HasField("campaign") ? result["campaign"].str : "";

        appsflyerevent.AddParam("afAttrMediaSource", sourceString);
        appsflyerevent.AddParam("afAttrCampaign", campaign);
        
        // Example: media_source "ads" and campaign "spring" give "ads::spring"; neither field
        // gives "Organic"; only a source "ads" gives "ads::".
        if (sourceString == string.Empty && campaign == string.Empty)
        {
            appsflyerevent.AddParam("acquisitionChannel", "Organic");
        }
        else
        {
            appsflyerevent.AddParam("acquisitionChannel", sourceString + "::" + campaign);
        }

        // The status is upper-cased, so "Non-organic" is sent as "NON-ORGANIC".
        appsflyerevent.AddParam("afAttrStatus",
            result.HasField("af_status") ? result["af_status"].str.ToUpper() : "");
        appsflyerevent.AddParam("afAttrMessage",
            result.HasField("af_message")
                ? result["af_message"].str
                : "");
        appsflyerevent.AddParam("afAttrClickID",
            result.HasField("clickid") ? result["clickid"].str : "");
        appsflyerevent.AddParam("afAttrSiteID",
            result.HasField("af_siteid") ? result["af_siteid"].str : "");
        appsflyerevent.AddParam("afAttrSub1",
            result.HasField("af_sub1") ? result["af_sub1"].str : "");
        appsflyerevent.AddParam("afAttrSub2",
            result.HasField("af_sub2") ? result["af_sub2"].str : "");
        appsflyerevent.AddParam("afAttrSub3",
            result.HasField("af_sub3") ? result["af_sub3"].str : "");
        appsflyerevent.AddParam("afAttrSub4",
            result.HasField("af_sub4") ? result["af_sub4"].str : "");
        appsflyerevent.AddParam("afAttrSub5",
            result.HasField("af_sub5") ? result["af_sub5"].str : "");

        // The click and install times are left out entirely when absent or empty, whereas the
        // other string fields default to "".
        if (result.HasField("click_time") && result["click_time"].str != "")
        {
            appsflyerevent.AddParam("afAttrClickTime", result["click_time"].str);
        }

        if (result.HasField("install_time") && result["install_time"].str != "")
        {
            appsflyerevent.AddParam("afAttrInstallTime", result["install_time"].str);
        }

        appsflyerevent.AddParam("afAttrAgency",
            result.HasField("agency") ? result["agency"].str : "");
        // The Facebook flag is read as a JSON boolean and defaults to false.
        appsflyerevent.AddParam("afAttrIsFacebook",
            result.HasField("is_fb") ? result["is_fb"].b : false);
        appsflyerevent.AddParam("afAttrAdgroupName",
            result.HasField("adgroup_name") ? result["adgroup_name"].str : "");
        appsflyerevent.AddParam("afAttrAdgroupID",
            result.HasField("adgroup_id") ? result["adgroup_id"].str : "");
        appsflyerevent.AddParam("afAttrCampaignID",
            result.HasField("campaign_id") ? result["campaign_id"].str : "");
        appsflyerevent.AddParam("afAttrAdsetName",
            result.HasField("adset_name") ? result["adset_name"].str : "");
        appsflyerevent.AddParam("afAttrAdsetID",
            result.HasField("adset_id") ? result["adset_id"].str : "");
        appsflyerevent.AddParam("afAttrAdID",
            result.HasField("ad_id") ? result["ad_id"].str : "");

        DDNA.Instance.RecordEvent(appsflyerevent);
        Singleton<SaveAndLoadProxy>.Instance.SaveInt("appsflyerEventSent", 1);
    }

    private void OnMatchEnded(MatchInfo matchInfo, int amountOfMatchesFinished, int finished)
    {
        // Reads the counter without incrementing it, so the end event reports the same attempt
        // number that OnMatchStarted saved for this spot.
        int attempts = Singleton<SaveAndLoadProxy>.Instance.LoadInt("tournamentAttempts_" + matchInfo.spotId, 0);
        // The name is "R", then the cluster id, "_" and the spot id; OnMatchStarted builds it the
        // same way so start and end events pair up.
        string tournamentName = "R" + matchInfo.clusterId + "_" + matchInfo.spotId;

        // Only placements that MatchManager counts as a win for the current spot produce a
        // tournamentEnded event; other finishes record nothing.
        if (Singleton<MatchManager>.Instance.CheckMatchWon(Singleton<MatchManager>.Instance.CurrentSpot, finished))
        {
            GameEvent tournamentEnded = new GameEvent("tournamentEnded")
                .AddParam("tournamentName", tournamentName)
                .AddParam("tournamentType", "POKER")
                .AddParam("tournamentAttempts", attempts)
                .AddParam("tournamentPlacement", finished);

            AddDefaultParameters(tournamentEnded);

            DDNA.Instance.RecordEvent(tournamentEnded);
        }
    }

    private void OnMatchStarted(MatchInfo matchInfo)
    {
        // Attempts are counted per spot and persisted: the first start on a spot loads 0, saves 1
        // and reports 1.
        int attempts = Singleton<SaveAndLoadProxy>.Instance.LoadInt("tournamentAttempts_" + matchInfo.spotId, 0);
        attempts++;
        Singleton<SaveAndLoadProxy>.Instance.SaveInt("tournamentAttempts_" + matchInfo.spotId, attempts);

        string tournamentName = "R" + matchInfo.clusterId + "_" + matchInfo.spotId;

        GameEvent tournamentStarted = new GameEvent("tournamentStarted")
            .AddParam("tournamentName", tournamentName)
            .AddParam("tournamentType", "POKER")
            .AddParam("tournamentAttempts", attempts);

        AddDefaultParameters(tournamentStarted);

        DDNA.Instance.RecordEvent(tournamentStarted);
    }

    /// <summary>
    /// The progress value is not attached; the new progress reaches the event only through the
    /// userGameProgress default parameter.
    /// </summary>
    private void OnGameProgressChanged(int totalProgress)
    {
        GameEvent mapProgressChangePacket = new GameEvent("gameProgressChanged");
        AddDefaultParameters(mapProgressChangePacket);
        DDNA.Instance.RecordEvent(mapProgressChangePacket);
    }

    /// <summary>
    /// Prefers the world map's active cluster, falls back to the cluster of the current match spot,
    /// and returns NONE when neither exists.
    /// </summary>
    private ClusterID GetClusterId()
    {
        if (WorldManager.Instance != null)
        {
            return WorldManager.Instance.GetActiveCluster();
        }

        if (Singleton<MatchManager>.Instance.CurrentSpot != null)
        {
            return Singleton<MatchManager>.Instance.CurrentSpot.clusterId;
        }

        return ClusterID.NONE;
    }

    private void OnSessionCountChanged(int sessionCount, int previousSessionTime)
    {
        GameEvent sessionStartedPacket = new GameEvent("sessionStarted")
            .AddParam("avatarID", PlayerManager.Instance.UserInfo.AvatarName);

        AddDefaultParameters(sessionStartedPacket);
        DDNA.Instance.RecordEvent(sessionStartedPacket);

        // The very first session of a player with no reputation also records a FIRST_SESSION
        // source event for the starting chips, sent directly instead of through GameEvents.
        if (sessionCount == 1 && PlayerManager.Instance.UserReputation == 0)
        {
            OnSource(SourceType.FIRST_SESSION, ShopProductCurrencyType.CHIPS, (int) PlayerManager.Instance.UserChips);
        }
    }

    private void OnOfferActivated(OfferData offerData)
    {
        GameEvent offerActivatedPacket = new GameEvent("offerActivated")
            .AddParam("productType", offerData.type);

        AddDefaultParameters(offerActivatedPacket);
        DDNA.Instance.RecordEvent(offerActivatedPacket);
    }

    private void OnSlotBankrupt()
    {
        GameEvent slotBankruptPacket = new GameEvent("slotsBankrupt");
        AddDefaultParameters(slotBankruptPacket);
        DDNA.Instance.RecordEvent(slotBankruptPacket);
    }

    private void OnBlackjackEndRound(List<int> results)
    {
        // Each entry is expected to be 1 for a win, 0 for a push and -1 for a loss; for [1, -1, 1]
        // this gives wins 2, pushes 0, losses 1, sum 1 and count 3. Values outside that range
        // change only the sum and count.
        int sum = results.Sum();
        int wins = results.Count(n => n == 1);
        int pushes = results.Count(n => n == 0);
        int losses = results.Count(n => n == -1);

        var play = new GameEvent("blackjackEndRound")
            .AddParam("blackjackHandWinCount", wins)
            .AddParam("blackjackHandPushCount", pushes)
            .AddParam("blackjackHandLoseCount", losses)
            .AddParam("blackjackResultSum", sum)
            .AddParam("blackjackResultCount", results.Count);

        AddDefaultParameters(play);
        DDNA.Instance.RecordEvent(play);
    }

    private void OnBlackjackBankrupt()
    {
        GameEvent blackjackBankruptPacket = new GameEvent("blackjackBankrupt");
        AddDefaultParameters(blackjackBankruptPacket);
        DDNA.Instance.RecordEvent(blackjackBankruptPacket);
    }

    private void OnSink(SinkType type, ShopProductCurrencyType gameCurrency, int amount)
    {
        var sink = new GameEvent("sink");
        // The default parameters go on before the sink fields; only the set of keys matters, not
        // the order they are added in.
        AddDefaultParameters(sink);

        sink.AddParam("sinkType", type.ToString())
            .AddParam("virtualCurrencyType", gameCurrency.ToString())
            .AddParam("virtualCurrencyAmount", amount);

        DDNA.Instance.RecordEvent(sink);
    }

    private void OnSource(SourceType type, ShopProductCurrencyType gameCurrency, int amount)
    {
        var source = new GameEvent("source");
        AddDefaultParameters(source);

        source.AddParam("sourceType", type.ToString())
            .AddParam("virtualCurrencyType", gameCurrency.ToString())
            .AddParam("virtualCurrencyAmount", amount);

        DDNA.Instance.RecordEvent(source);
    }

    /// <summary>
    /// Handles Unity IAP purchases directly; Steam and Facebook purchases arrive through wrappers
    /// that pass null event args, so receipt extraction is skipped for them.
    /// </summary>
    private void OnTransactionCompleted(ShopProduct shopProduct, PurchaseEventArgs e)
    {
        // The store bundle prefix is stripped from the product id, so the transaction name and
        // product ID carry only the trailing product name.
        var transactionEvent = new GameEvent("transaction")
            .AddParam("transactionName", shopProduct.id.Replace("com.norvira.pokerworld.", ""))
            .AddParam("productID", shopProduct.id.Replace("com.norvira.pokerworld.", ""))
            .AddParam("productType", shopProduct.type)
            .AddParam("transactionType", "PURCHASE")
            .AddParam("transactionCount", ShopManager.Instance.GetProductBoughtAmount())
            .AddParam("productsReceived", GetProductsReceived(shopProduct))
            .AddParam("productsSpent",
                new Product()
                    .SetRealCurrency(shopProduct.priceCurrencyCode,
                        ConvertPriceToInt(shopProduct.priceCurrencyCode, shopProduct.price)));

        AddPlatformSpecificDataToEvent(transactionEvent, shopProduct, e);
        AddDefaultParameters(transactionEvent);

        DDNA.Instance.RecordEvent(transactionEvent);
    }

    /// <summary>
    /// Convert.ToDecimal on a float rounds to about seven significant digits, so 4.99f becomes
    /// 4.99m rather than a long binary fraction; the SDK then turns it into an integer amount in
    /// the currency's minor units, e.g. 499 for USD.
    /// </summary>
    private int ConvertPriceToInt(string code, float price)
    {
        decimal priceCurrency = Convert.ToDecimal(price);
        return Product.ConvertCurrency(code, priceCurrency);
    }

    private void AddPlatformSpecificDataToEvent(GameEvent transactionEvent, ShopProduct shopProduct,
        PurchaseEventArgs e)
    {
        // Both receipt fields start as "none" and are set again only when a store receipt with a
        // Payload entry is parsed.
        transactionEvent.AddParam("transactionReceipt", "none");
        transactionEvent.AddParam("transactionReceiptSignature", "none");

        switch (GameManager.Instance.buildPlatform)
        {
            case BuildPlatform.GooglePlay:
            {
                transactionEvent.AddParam("transactionServer", "GOOGLE");
                // Unity IAP receipts are JSON with a Payload entry; on Google Play that payload is
                // itself JSON carrying the purchase data and its signature.
                if (e != null && e.purchasedProduct.hasReceipt)
                {
                    Dictionary<string, object> dict = MiniJsonExtensions.HashtableFromJson(e.purchasedProduct.receipt);
                    if (dict != null && dict.ContainsKey("Payload"))
                    {
                        GooglePlayPayload payload = JsonUtility.FromJson<GooglePlayPayload>(dict["Payload"].ToString());
                        transactionEvent.AddParam("transactionReceipt", payload.json);
                        transactionEvent.AddParam("transactionReceiptSignature", payload.signature);
                    }
                }

                break;
            }

            case BuildPlatform.iOS:
            {
                transactionEvent.AddParam("transactionServer", "APPLE");
                // On iOS the Payload is passed through as the receipt string, and the transaction
                // id is added only in this branch.
                if (e != null && e.purchasedProduct.hasReceipt)
                {
                    Dictionary<string, object> dict = MiniJsonExtensions.HashtableFromJson(e.purchasedProduct.receipt);
                    if (dict != null && dict.ContainsKey("Payload"))
                    {
                        string receipt = dict["Payload"].ToString();
                        transactionEvent.AddParam("transactionID", e.purchasedProduct.transactionID);
                        transactionEvent.AddParam("transactionReceipt", receipt);
                    }
                }

                break;
            }

            case BuildPlatform.Steam:
            {
                transactionEvent.AddParam("transactionServer", "VALVE");
                break;
            }

            case BuildPlatform.Gameroom:
            {
                transactionEvent.AddParam("transactionServer", "FACEBOOK");
                break;
            }

            // Any platform not listed, including editor and capture builds, is labelled EDITOR.
            default:
            {
                transactionEvent.AddParam("transactionServer", "EDITOR");
                break;
            }
        }
    }

    private void Steam_OnTransactionCompleted(ShopProduct shopProduct)
    {
        OnTransactionCompleted(shopProduct, null);
    }

    private void Facebook_OnTransactionCompleted(ShopProduct shopProduct)
    {
        OnTransactionCompleted(shopProduct, null);
    }

    /// <summary>
    /// Only positive chip and ticket amounts are added, so a product with neither yields an empty
    /// Product; the currency name is used as both the name and the type.
    /// </summary>
    private Product GetProductsReceived(ShopProduct shopProduct)
    {
        var product = new Product();

        if (shopProduct.chips > 0)
        {
            product.AddVirtualCurrency(ShopProductCurrencyType.CHIPS.ToString(), ShopProductCurrencyType.CHIPS.ToString(),
                shopProduct.chips);
        }

        if (shopProduct.tickets > 0)
        {
            product.AddVirtualCurrency(ShopProductCurrencyType.TICKET.ToString(), ShopProductCurrencyType.TICKET.ToString(),
                shopProduct.tickets);
        }

        return product;
    }

    /// <summary>
    /// Every recorded event except the attribution event passes through here, so any key added
    /// below appears on all of those events; it reads several singletons, which must exist before
    /// the first event fires.
    /// </summary>
    private void AddDefaultParameters(GameEvent gameEvent)
    {
        gameEvent
            .AddParam("sessionCount", Singleton<SessionInfo>.Instance.SessionCount)
            .AddParam("sessionTime", Singleton<SessionInfo>.Instance.SessionTime)
            .AddParam("sessionTimeTotal", Singleton<SessionInfo>.Instance.SessionTimeTotal)
            .AddParam("userLevel", Singleton<LevelManager>.Instance.GetUserLevel())
            .AddParam("userReputation", PlayerManager.Instance.UserInfo.Reputation)
            .AddParam("userRegion", Singleton<GameProgressInfo>.Instance.Region)
            .AddParam("userRegionProgress", Singleton<GameProgressInfo>.Instance.RegionProgress)
            .AddParam("userGameProgress", Singleton<GameProgressInfo>.Instance.GameProgress)
            .AddParam("userChips", PlayerManager.Instance.UserInfo.TotalChips)
            .AddParam("userTickets", PlayerManager.Instance.UserInfo.TotalTickets)
            .AddParam("clientVersion", Application.version)
            .AddParam("clientInstallDate", GetDeltaTimeStampFromUnixTime(Singleton<TimeManager>.Instance.InstallTime))
            .AddParam("userPayingSegment", GetPayerSegment());
    }

    /// <summary>
    /// Maps the build platform to the platform string given to the SDK; capture builds and unlisted
    /// platforms both report UNKNOWN.
    /// </summary>
    private string GetPlatform()
    {
        switch (GameManager.Instance.buildPlatform)
        {
            case BuildPlatform.GooglePlay:
                return "ANDROID";
            case BuildPlatform.iOS:
                return "IOS";
            case BuildPlatform.Steam:
                return "STEAM";
            case BuildPlatform.Gameroom:
                return "FACEBOOK_GAMEROOM";
            case BuildPlatform.CaptureBuild:
                return "UNKNOWN";
            default:
                return "UNKNOWN";
        }
    }

    /// <summary>
    /// Formats with the shared event timestamp format in the invariant culture; any ".1000" in the
    /// result becomes ".999", so "12:00:00.1000" is sent as "12:00:00.999".
    /// </summary>
    public string GetDeltaTimeStampFromUnixTime(int unixTime)
    {
        DateTime dt = UITools.UnixTimeStampToDateTime(unixTime);
        string timeStamp = dt.ToString(Settings.EVENT_TIMESTAMP_FORMAT, CultureInfo.InvariantCulture);
        if (timeStamp.EndsWith(".1000"))
        {
            timeStamp = timeStamp.Replace(".1000", ".999");
        }

        return timeStamp;
    }

    /// <summary>
    /// Returns -1 when ShopManager has no instance, so the default parameters can still be built
    /// before the shop exists.
    /// </summary>
    private int GetPayerSegment()
    {
        if (ShopManager.Instance != null)
        {
            return ShopManager.Instance.GetUserPayingSegment();
        }

        return -1;
    }

    private void OnFriendsLoaded()
    {
        NewGameEvent("friendList", "friendsAmount", Singleton<FriendManager>.Instance.GetPlayerFriendsList.Count);
        // Unsubscribes itself, so the friend count is recorded once per Start, on the first load
        // only.
        FriendManager.OnFriendsLoaded -= OnFriendsLoaded;
    }

    private void OnObjectiveStatisticsSaved(string objectiveState, ObjectiveData objectiveData)
    {
        ObjectiveEvent(objectiveState, objectiveData.id);
    }

    private void OnOutOfObjectives()
    {
        ObjectiveEvent("OutOfObjectives", "");
    }

    /// <summary>
    /// Skips an event whose state and id match the last one saved, e.g. two "Completed_obj3" in a
    /// row send once; the sequence A, B, A sends all three, because only the last value is kept.
    /// </summary>
    private void ObjectiveEvent(string objectiveState, string objectiveId)
    {
        string lastObjective = Singleton<SaveAndLoadProxy>.Instance.Load("SentObjectiveState");
        string currentObjective = objectiveState + "_" + objectiveId;

        if (lastObjective != currentObjective)
        {
            // The new state is saved before the event is built, so a failure while building or
            // recording still suppresses a retry of the same state.
            Singleton<SaveAndLoadProxy>.Instance.Save("SentObjectiveState", currentObjective);

            GameEvent objectivesPacket = new GameEvent("objectives")
                .AddParam("objectiveState", objectiveState)
                .AddParam("objectiveId", objectiveId)
                .AddParam("objectivesStarted", Singleton<Statistics>.Instance.data.objectivesStarted)
                .AddParam("objectivesCompleted", Singleton<Statistics>.Instance.data.objectivesCompleted)
                .AddParam("objectivesFailed", Singleton<Statistics>.Instance.data.objectivesFailed);

            AddDefaultParameters(objectivesPacket);
            DDNA.Instance.RecordEvent(objectivesPacket);
        }
    }

    private void OnGameActionDone(string actionName)
    {
        NewGameEvent("gameAction", "actionDone", actionName);
    }

    private void OnButtonClicked(string buttonName)
    {
        NewGameEvent("buttonClicked", "buttonClickedName", buttonName);
    }

    /// <summary>
    /// Records an event carrying only the default parameters.
    /// </summary>
    private void NewGameEvent(string eventName)
    {
        GameEvent newGameEvent = new GameEvent(eventName);
        AddDefaultParameters(newGameEvent);

        DDNA.Instance.RecordEvent(newGameEvent);
    }

    /// <summary>
    /// Adds a single event-specific parameter before the defaults; it is shared by the friend list,
    /// game action and button click events.
    /// </summary>
    private void NewGameEvent(string eventName, string key, object value)
    {
        GameEvent newGameEvent = new GameEvent(eventName)
            .AddParam(key, value);

        AddDefaultParameters(newGameEvent);

        DDNA.Instance.RecordEvent(newGameEvent);
    }
}
