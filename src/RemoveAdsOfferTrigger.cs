/*
 * Offers a remove-ads deal after interstitial ads. Remote settings stored under the offer type's
 * name supply the show interval and product tuning. A finished interstitial may activate the offer
 * in the sibling OfferManager, and its popup waits for the next load of the world scene. Listeners
 * are attached in Start and detached in OnDestroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
[RequireComponent(typeof(OfferManager))]
public class RemoveAdsOfferTrigger : MonoBehaviour
{
    [SerializeField] private OfferData _offerData;
    private OfferManager _offerManager;
    private RemoveAdsOfferRemoteSetting _remoteSetting;
    private bool _offerAddedToShopButNotShownYet;

    private void Start()
    {
        _offerManager = GetComponent<OfferManager>();
        // Texts and id are filled once at start; the id equals the type name, which is also the
        // remote settings key and the popup key.
        _offerData.title = LanguageManager.GetText(_offerData.titleKey);
        _offerData.subTitle = LanguageManager.GetText(_offerData.subTitleKey);
        _offerData.id = _offerData.type.ToString();
        HandleListeners(true);
        GetRemoteData();
    }

    private void OnDestroy()
    {
        HandleListeners(false);
    }

    private void HandleListeners(bool add)
    {
        if (add)
        {
            AdManager.OnInterstitialFinished += OnInterstitialFinished;
            SceneManager.sceneLoaded += OnSceneLoaded;
            RemoteSettings.Completed += RemoteSettingsCompleted;
        }
        else
        {
            AdManager.OnInterstitialFinished -= OnInterstitialFinished;
            SceneManager.sceneLoaded -= OnSceneLoaded;
            RemoteSettings.Completed -= RemoteSettingsCompleted;
        }
    }

    private void RemoteSettingsCompleted(bool wasUpdatedFromServer, bool settingsChanged, int serverResponse)
    {
        GetRemoteData();
    }

    private void GetRemoteData()
    {
        // Reset first, so a missing or empty remote value leaves the trigger off, because
        // OnInterstitialFinished returns while this is null.
        _remoteSetting = null;
        var result = RemoteSettings.GetString(_offerData.type.ToString());
        if (string.IsNullOrEmpty(result)) return;
        _remoteSetting = JsonUtility.FromJson<RemoveAdsOfferRemoteSetting>(result);
        _offerData.minShopProductIndex = _remoteSetting.minShopProductIndex;
        _offerData.increasePercentage = _remoteSetting.increasePercentage;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        if (scene.name == "WorldSceneNewV3" && _offerAddedToShopButNotShownYet) ShowOffer();
        // The flag is cleared on every scene load, so the popup appears only if the next scene
        // loaded is the world scene.
        _offerAddedToShopButNotShownYet = false;
    }

    private void OnInterstitialFinished(bool showedAd)
    {
        if (_remoteSetting == null) return;
        if (showedAd == false) return;
        // No new offer is created while one is already active.
        if (_offerManager.HasActiveOffer()) return;
        // Fires when the count leaves the same remainder as 1, so with an interval of 5 it fires on the 1st,
        // 6th and 11th ad. An interval of 1 fires on every ad, and 0 turns the trigger off.
        if (_remoteSetting.intervalShowAds == 0) return;
        if (AdManager.Instance.InterstitialShownCount % _remoteSetting.intervalShowAds == 1 % _remoteSetting.intervalShowAds) CreateOfferAndAddToShop();
    }


    private void CreateOfferAndAddToShop()
    {
        // The offer is activated now but shown later, from OnSceneLoaded.
        _offerAddedToShopButNotShownYet = true;
        _offerManager.ActivateOffer(_offerData, false);
    }

    private void ShowOffer()
    {
        _offerManager.ShowOfferPopup(_offerData.type.ToString());
    }
}
