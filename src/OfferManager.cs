/*
 * Tracks limited-time shop offers: it decides when an offer should start, keeps active offers
 * until they expire or are bought, and persists all of it as JSON. Scene loads, cluster
 * animations, scheduled offers and a debug key lead into TryToActivateOffer or ActivateOffer,
 * which stamp an expiry time, attach a shop product, show a popup and notify listeners. A
 * one-second repeating check and shop purchases remove offers through DeactivateOffer. Each change
 * saves the shared OfferSaveData and refreshes the shop alert flags so the shop badges match the
 * active offers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OfferManager : MonoBehaviour
{
    /// <summary>
    /// Static events let other systems react without holding a reference; OnFoundActivatedOffers
    /// fires only for offers restored from a save, two seconds after loading.
    /// </summary>
    public static Action<OfferData> OnOfferActivated;
    public static Action<OfferData> OnFoundActivatedOffers;
    public static Action OnActiveOfferExpired;

    /// <summary>
    /// Holds every offer ever activated (offers) and the ones still running (activeOffers); both
    /// are written to storage together by Save.
    /// </summary>
    private OfferSaveData data;
    public OfferSaveData Data { get { return data; } }
    private OfferConfig offerConfig;

    private const float MAX_MONEY_SPEND_TO_ALLOW_OFFERS = 15f;
    private const float TIME_INTERVAL_OFFERS_NON_PAYING_USER = 86400f; // 24h

    private const int INCREASE_CHIPS_PERCENTAGE_OUT_OF_CHIPS = 100;
    private const int INCREASE_CHIPS_PERCENTAGE_OUT_OF_CHIPS_NON_PAYERS = 100;
    private const int INCREASE_CHIPS_PERCENTAGE_OUT_OF_TICKETS = 100;

    private const int DURATION_OUT_OF_CHIPS = 3600; //60m
    private const int DURATION_OUT_OF_TICKETS = 3600; //60m

    private static OfferManager _instance;
    public static OfferManager Instance { get { return _instance; } }

    /// <summary>
    /// Load runs before InvokeRepeating so data is never null when CheckExpireTimes first runs.
    /// </summary>
    private void Awake()
    {
        _instance = this;

        ShopManager.OnShopProductBought += OnShopProductBought;
        GameEvents.OnClusterAnimationCompleted += OnClusterAnimationCompleted;
        SceneManager.sceneLoaded += OnSceneLoaded;
        InputManager.OnKeyDownInput += OnInput;
        ScheduledOfferManager.OnScheduledOfferActivated += OnScheduledOfferActivated;

        offerConfig = new OfferConfig();
        Load();

        InvokeRepeating( "CheckExpireTimes", 0f, 1f );
    }

    /// <summary>
    /// Scheduled offers skip the activation limits that TryToActivateOffer applies and always show
    /// a popup.
    /// </summary>
    private void OnScheduledOfferActivated( OfferData offerData )
    {
        ActivateOffer( offerData, true );
        Save();
    }

    /// <summary>
    /// Alerts are refreshed on every scene except the start screen; the offer checks only run when
    /// the world map is entered from a scene other than the start screen, so the first map view
    /// after launch does not trigger them.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        if(scene.name != "StartScreen")
        {
            HandleAlerts();
        }
        if(scene.name == "WorldSceneNewV3" && SceneLoader.Instance.PreviousSceneName != "StartScreen")
        {
            StartCoroutine(CheckForOutOfTicketsOffer());
            StartCoroutine(CheckForOutOfChipsOffer());
            // Equality with 2 means the starter pack is only offered on the map visit where the
            // match count is exactly two.
            if(Statistics.Instance.data.totalMatchesPlayed == 2)
            {
                StartCoroutine(ShowFirstStarterPack());
            }
        }
    }

    private void OnInput(KeyCode key)
    {
        if(key == KeyCode.F8) // DEBUGGING
        {
            TryToActivateOffer(OfferType.OUT_OF_CHIPS);
            TryToActivateOffer(OfferType.OUT_OF_TICKETS);
        }
    }

    /// <summary>
    /// Compares each active offer's absolute expireTime with the current real time each second; an
    /// expired offer is removed, saved and reported through DeactivateOffer.
    /// </summary>
    private void CheckExpireTimes()
    {
        for (int i = 0; i < data.activeOffers.Count; i++)
        {
            if (data.activeOffers[i].expireTime < TimeManager.Instance.RealTime)
            {
                DeactivateOffer(data.activeOffers[i]);
            }
        }
    }

    // FLEXIBLE SPOT IMPLEMENTATION
    IEnumerator CheckForOutOfChipsOffer()
    {
        // Waits until the end of the frame so the map scene has finished loading before its spots
        // are read.
        yield return new WaitForEndOfFrame();

        // An out-of-chips offer already running blocks a second one.
        if (data.activeOffers.Any(offerData => offerData.type == OfferType.OUT_OF_CHIPS))
        {
            yield break;
        }

        ClusterID clusterId = GameProgressInfo.Instance.ClusterID;
        if (GameProgressInfo.Instance.RegionProgress >= 0) // TUTORIAL DISABLED
        {
            List<Spot> regionSpots = WorldManager.Instance.GetCluster(clusterId).GetSpots(true);
            for (int i = 0; i < regionSpots.Count; i++)
            {
                Spot spot = regionSpots[i];

                if (spot.state == SpotState.Unlocked) // FIRST UI SPOT 
                {
                    // Only chip-only spots count: a spot with a ticket cost is ignored even if
                    // chips are short, and the break means at most one activation per check.
                    if (spot.matchInfo.buyinTickets == 0 && spot.matchInfo.buyinChips > PlayerManager.Instance.UserChips) // AFFORD TO PLAY EVENT
                    {
                        TryToActivateOffer(OfferType.OUT_OF_CHIPS);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks if player is out of tickets, needs to be called after map has opened.
    /// </summary>
    IEnumerator CheckForOutOfTicketsOffer()
    {
        yield return new WaitForEndOfFrame();

        if (data.activeOffers.Any(offerData => offerData.type == OfferType.OUT_OF_TICKETS))
        {
            yield break;
        }

        // No out-of-tickets offer is made while a challenge is available.
        if (NotoriousList.Instance.IsChallengeAvailable())
        {
            yield break;
        }

        ClusterID clusterId = GameProgressInfo.Instance.ClusterID;
        if (GameProgressInfo.Instance.RegionProgress >= 10) // TUTORIAL DISABLED
        {
            List<Spot> regionSpots = WorldManager.Instance.GetCluster(clusterId).GetSpots(true);
            for (int i = 0; i < regionSpots.Count; i++)
            {
                Spot spot = regionSpots[i];

                if (spot.state == SpotState.Unlocked) // FIRST UI SPOT 
                {
                    // CHECK IF SPOT HAS BEEN PLAYED BEFORE
                    if (spot.data.finishedAtPosition < 1)
                    {
                        if (spot.matchInfo.buyinTickets > PlayerManager.Instance.UserTickets) // AFFORD TO PLAY EVENT
                        {
                            TryToActivateOffer(OfferType.OUT_OF_TICKETS);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Splits active offers by the currency of their product; offers in any other currency land in
    /// neither list and affect no alert.
    /// </summary>
    private void HandleAlerts()
    {
        // HANDLE TICKET OFFERS
        List<OfferData> ticketOffers = new List<OfferData>();
        List<OfferData> chipsOffers = new List<OfferData>();
        for (int i = 0; i < data.activeOffers.Count; i++)
        {
            switch (data.activeOffers[i].product.currencyType)
            {
                case ShopProductCurrencyType.CHIPS:
                    chipsOffers.Add(data.activeOffers[i]);
                    break;
                case ShopProductCurrencyType.TICKET:
                    ticketOffers.Add(data.activeOffers[i]);
                    break;
            }
        }
        if (ticketOffers.Count == 0)
        {
            GameEvents.SetShopAlertActiveState(ShopProductCurrencyType.TICKET, false);
        }
        else
        {
            GameEvents.SetShopAlertActiveState(ShopProductCurrencyType.TICKET, true);
        }

        if (chipsOffers.Count == 0)
        {
            GameEvents.SetShopAlertActiveState(ShopProductCurrencyType.CHIPS, false);
        }
        else
        {
            GameEvents.SetShopAlertActiveState(ShopProductCurrencyType.CHIPS, true);
        }
    }


    /// <summary>
    /// Returns true on the first active offer whose product uses the given currency.
    /// </summary>
    public bool ActiveOffersContain( ShopProductCurrencyType type )
    {
        for( int i = 0; i < data.activeOffers.Count; i++ )
        {
            if(data.activeOffers[i].product.currencyType == type )
            {
                return true;
            }
        }
        return false;
    }

    private void OnClusterAnimationCompleted()
    {
        TryToActivateOffer(OfferType.START_CLUSTER_PACK);
    }

    IEnumerator ShowFirstStarterPack()
    {
        yield return new WaitForEndOfFrame();
        TryToActivateOffer(OfferType.START_CLUSTER_PACK);
    }

    /// <summary>
    /// Builds the key that ties an offer to one cluster, e.g. a cluster X and OUT_OF_CHIPS give
    /// "X_OUT_OF_CHIPS"; GetOfferData and TryToActivateOffer compare stored ids against it.
    /// </summary>
    private string GetOfferIDString(OfferType offerType, ClusterID clusterID)
    {
        return clusterID.ToString().ToUpper() + "_" + offerType.ToString().ToUpper();
    }

    public void TryToActivateOffer( OfferType offerType )
    {
        // The cluster comes from WorldManager's active cluster, not from GameProgressInfo as in
        // the check coroutines.
        ClusterID clusterId = WorldManager.Instance.GetActiveCluster();

        // Only one offer of a given type per cluster can be active at once.
        if (data.activeOffers.Any(offerData => offerData.id == GetOfferIDString(offerType, clusterId)))
        {
            return; // already has current clusterID offer active.
        }

        OfferData offerData = GetOfferData(offerType, clusterId);

        bool isReactivatingOffer = false;

        // RE ACTIVATE STATIC OFFERS FOR NON PAYING USERS.
        if( ShopManager.Instance.GetProductBoughtAmount() == 0 && offerData.activations > 0 &&
            (TimeManager.Instance.RealTime - offerData.duration) - offerData.expireTime > TIME_INTERVAL_OFFERS_NON_PAYING_USER )
        {
            isReactivatingOffer = true;
            offerData.increasePercentage = INCREASE_CHIPS_PERCENTAGE_OUT_OF_CHIPS_NON_PAYERS;
        }
        
        // A maxActivations of 0 means no limit; otherwise activations must still be below the
        // limit.
        if( isReactivatingOffer || offerData.activations < offerData.maxActivations || offerData.maxActivations == 0 )
        {
            ActivateOffer( offerData );
        }
    }

    /// <summary>
    /// Counts the activation, sets expiry relative to now, then lets ShopManager supply the product
    /// that alerts and purchase matching later read, so product must be set before HandleAlerts and
    /// before any purchase arrives.
    /// </summary>
    public void ActivateOffer( OfferData tempOffer, bool showPopup = true )
    {
        Debug.Log("#### ActivateOffer increasePercentage = " + tempOffer.increasePercentage );

        tempOffer.activations += 1;
        tempOffer.expireTime = TimeManager.Instance.RealTime + tempOffer.duration;
        tempOffer.product = ShopManager.Instance.GetOffer(tempOffer);

        data.activeOffers.Add( tempOffer );

        // Offers taken from the history list by GetOfferData are already in it, so only newly
        // built offers are added.
        if( !data.offers.Contains( tempOffer ) )
        {
            data.offers.Add(tempOffer);
        }

        if( tempOffer.type == OfferType.OUT_OF_CHIPS )
        {
            data.hasSeenOutOfChipsOffer = true;
        }

        if ( showPopup )
        {
            ShowOfferPopup( tempOffer );
        }

        HandleAlerts();
        Save();

        // Listeners are told last, after the offer is saved and alerts reflect it.
        if ( OnOfferActivated != null )
        {
            OnOfferActivated( tempOffer );
        }
    }

    private void ShowOfferPopup(OfferData offerData)
    {
        MenuManager.Instance.Show<OfferMenu>(offerData);
    }

    /// <summary>
    /// Opens the popup for the first active offer with a matching id and does nothing if none
    /// matches.
    /// </summary>
    public void ShowOfferPopup(string id)
    {
        if (data == null || data.activeOffers == null)
            return;
      
            foreach (var offer in data.activeOffers)
        {
            if (offer.id == id)
            {
                ShowOfferPopup(offer);
                return;
            }
        }
    }

    public bool HasActiveOffer()
    {
        if (data == null || data.activeOffers == null)
            return false;

        if(data.activeOffers.Count > 0)
        {
            return true;
        }

        return false;
    }

    public bool HasActiveOfferWithType(OfferType offerType)
    {
        if (data == null || data.activeOffers == null)
            return false;

        if( data.activeOffers.Any(offerData => offerData.type == offerType))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the stored offer for this type and cluster if one exists, so its activation count
    /// and last expiry carry over; otherwise builds a new one. Cluster packs come from OfferConfig,
    /// out-of-chips and out-of-tickets offers are built here with a one-activation limit, and any
    /// other type yields null.
    /// </summary>
    private OfferData GetOfferData(OfferType offerType, ClusterID clusterId)
    {
        for (int i = 0; i < data.offers.Count; i++)
        {
            if (GetOfferIDString(offerType, clusterId) == data.offers[i].id)
            {
                return data.offers[i];
            }
        }

        OfferData returnData = null;

        switch (offerType)
        {
            case OfferType.START_CLUSTER_PACK:
                returnData = offerConfig.offerDict[offerType][clusterId];
                returnData.title = LanguageManager.GetText(returnData.titleKey);
                returnData.subTitle = LanguageManager.GetText(returnData.subTitleKey);
                break;

            case OfferType.OUT_OF_CHIPS:
                returnData = new OfferData()
                {
                    title = LanguageManager.GetText("SPECIAL_CHIPS_OFFER"),
                    subTitle = LanguageManager.GetText("SPECIAL_CHIPS_OFFER_SUBTITLE"),
                    increasePercentage = INCREASE_CHIPS_PERCENTAGE_OUT_OF_CHIPS,
                    type = OfferType.OUT_OF_CHIPS,
                    duration = DURATION_OUT_OF_CHIPS,
                    maxActivations = 1,
                };
                break;
            case OfferType.OUT_OF_TICKETS:
                returnData = new OfferData()
                {
                    title = LanguageManager.GetText("SPECIAL_TICKET_OFFER"),
                    subTitle = LanguageManager.GetText("SPECIAL_TICKET_OFFER_SUBTITLE"),
                    increasePercentage = INCREASE_CHIPS_PERCENTAGE_OUT_OF_TICKETS,
                    type = OfferType.OUT_OF_TICKETS,
                    duration = DURATION_OUT_OF_TICKETS,
                    maxActivations = 1,
                };
                break;
            default:
                return null;
        }

        // Id and colors are set on every newly built offer; the 150/255 alpha gives a
        // semi-transparent black for subtitle and free text.
        returnData.id = GetOfferIDString(offerType, clusterId);
        returnData.titleTextColor = Color.white;
        returnData.subtitleTextColor = new Color(0, 0, 0, 150f/255f);
        returnData.freeTextColor = new Color(0, 0, 0, 150f / 255f);
        returnData.backGradientColor = ClusterManager.Instance.GetSeaColorOfClusterId(clusterId);
        // The sea color is kept at half opacity for the background gradient.
        returnData.backGradientColor.a = 0.5f;
        returnData.backgroundColor = ClusterManager.Instance.GetTableColorOfClusterId(clusterId);
        return returnData;
    }

    /// <summary>
    /// Removes the offer from the active list only; it stays in data.offers so its activation count
    /// is kept.
    /// </summary>
    private void DeactivateOffer(OfferData offer)
    {
        data.activeOffers.Remove(offer);

        Save();
        HandleAlerts();

        if ( OnActiveOfferExpired != null )
        {
            OnActiveOfferExpired();
        }
    }

    /// <summary>
    /// A purchase ends the first active offer whose product has the same id, ticket amount and chip
    /// amount; only that one offer is removed.
    /// </summary>
    private void OnShopProductBought( ShopProduct shopProduct )
    {
       for( int i = 0; i < data.activeOffers.Count; i++ )
        {
            ShopProduct shopProduct2 = data.activeOffers[i].product;
            if (shopProduct.id == shopProduct2.id && shopProduct.tickets == shopProduct2.tickets && shopProduct.chips == shopProduct2.chips )
            {
                DeactivateOffer(data.activeOffers[i]);
                return;
            }
        }
    }

    /// <summary>
    /// True if an out-of-chips offer was ever activated, or if one is active now.
    /// </summary>
    public bool HasSeenOutOfChipsOffer()
    {
        if (data.hasSeenOutOfChipsOffer)
        {
            return true;
        }

        if (data.activeOffers != null && data.activeOffers.Count > 0)
        {
            for (int i = 0; i < data.activeOffers.Count; i++)
            {
                if ( data.activeOffers[i].type == OfferType.OUT_OF_CHIPS)
                {
                    return true;
                }
            }
        }
            return false;
    }

    #region Save and Load
    /// <summary>
    /// Stores the whole OfferSaveData as JSON under the "OfferSaveData" key.
    /// </summary>
    private void Save()
    {
        Singleton<SaveAndLoadProxy>.Instance.Save("OfferSaveData", JsonUtility.ToJson(data));
    }

    private void Load()
    {
        string json = Singleton<SaveAndLoadProxy>.Instance.Load("OfferSaveData");
        // With no saved data, starts with empty lists so later code can iterate them without null
        // checks.
        if (string.IsNullOrEmpty(json))
        {
            data = new OfferSaveData();
            data.activeOffers = new List<OfferData>();
            data.offers = new List<OfferData>();
            data.hasSeenOutOfChipsOffer = false;
            return;
        }
        data = JsonUtility.FromJson<OfferSaveData>(json);
        StartCoroutine(LoadDelay());
    }

    /// <summary>
    /// The two-second delay gives other systems time to subscribe before restored active offers are
    /// announced.
    /// </summary>
    private IEnumerator LoadDelay()
    {
        yield return new WaitForSeconds(2f);
        for (int i = 0; i < data.activeOffers.Count; i++)
        {
            if (OnFoundActivatedOffers != null)
            {
                OnFoundActivatedOffers(data.activeOffers[i]);
            }
        }
    }
    #endregion
}
