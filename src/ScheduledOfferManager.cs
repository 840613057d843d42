/*
 * Turns scheduled "offer" and "spin_offer" items into OfferData and raises
 * OnScheduledOfferActivated with it. An offer is rejected when an offer of the same OfferType is
 * already active, or when its id matches the last id saved for its product type. Spin offers must
 * also fall inside the user's paying-segment range. The activated id is saved under a key chosen
 * by product type, which is how each offer is shown at most once.
 */
using UnityEngine;
using System;

public class ScheduledOfferManager : Singleton<ScheduledOfferManager>
{
    public static ScheduledOfferActivatedDelegate OnScheduledOfferActivated;

    /// <summary>
    /// Holds the most recently parsed scheduled offer, which is overwritten on each matching item.
    /// </summary>
    private ScheduledOffer _scheduledOffer;
    private const string SCHEDULED_OFFER_TYPE = "offer";
    private const string SCHEDULED_SPIN_OFFER_TYPE = "spin_offer";
    private const string SAVE_KEY = "ScheduledOfferSaveKey";
    private const string SAVE_KEY_SPIN = "ScheduledSpinOfferSaveKey";

    private void Start()
    {
        ScheduledItemManager.OnScheduledItemFound += OnScheduledItemFound;
    }

    private void OnScheduledItemFound(string type, string jsonString, DateTime endTime)
    {
        if(type == SCHEDULED_OFFER_TYPE)
        {
            _scheduledOffer = JsonUtility.FromJson<ScheduledOffer>(jsonString);
            if (IsAllowed(_scheduledOffer, OfferType.SCHEDULED_OFFER))
            {
                ActivateOffer(_scheduledOffer, OfferType.SCHEDULED_OFFER);
            }
        }
        else if (type == SCHEDULED_SPIN_OFFER_TYPE)
        {
            _scheduledOffer = JsonUtility.FromJson<ScheduledOffer>(jsonString);
            if (IsAllowed(_scheduledOffer, OfferType.SPIN_TOKEN))
            {
                int currentPayingSegment = ShopManager.Instance.GetUserPayingSegment();
                // The segment range is inclusive at both ends. With a minimum of 2 and a maximum
                // of 4, segments 2, 3 and 4 are accepted.
                if (currentPayingSegment >= _scheduledOffer.minPayingSegment && currentPayingSegment <= _scheduledOffer.maxPayingSegment)
                {
                    ActivateOffer(_scheduledOffer, OfferType.SPIN_TOKEN);
                }
                else
                {
                    Debug.Log("Scheduled offer not allowed for paying segment! " + currentPayingSegment);
                }
            }
        }
    }

    /// <summary>
    /// The offer is refused if an offer of the same OfferType is already running, or if its id
    /// equals the id stored for its product type.
    /// </summary>
    private bool IsAllowed(ScheduledOffer scheduledOffer, OfferType offerType)
    {
        if (OfferManager.Instance.HasActiveOfferWithType(offerType))
        {
            return false;
        }

        string loadId = SaveAndLoadProxy.Instance.Load(GetSaveKey(scheduledOffer.productType));
        string id = scheduledOffer.id;

        if (loadId == id)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Spin-token products use their own save key; every other product type shares SAVE_KEY. As a
    /// result, only one seen offer id is stored per group.
    /// </summary>
    private string GetSaveKey(string offerType)
    {
        if(offerType == ShopProductCurrencyType.SPIN_TOKEN.ToString())
        {
            return SAVE_KEY_SPIN;
        }
        else
        {
            return SAVE_KEY;
        }
    }

    private void ActivateOffer(ScheduledOffer scheduledOffer, OfferType offerType)
    {
        // The id is saved before the language lookup. An offer with no text for the current
        // language is still recorded as seen, and IsAllowed will reject it on later scans.
        SaveAndLoadProxy.Instance.Save(GetSaveKey(scheduledOffer.productType), scheduledOffer.id);

        LanguageObj languageObj = GetLanguageObj(scheduledOffer);
        if (languageObj == null)
        {
            return;
        }
        // The offer is built with maxActivations fixed at 1. Its title and subtitle come from the
        // matched language entry.
        OfferData offer = new OfferData()
        {
            id = scheduledOffer.id,
            title = languageObj.title,
            subTitle = languageObj.subtitle,
            type = offerType,
            duration = scheduledOffer.duration,
            maxActivations = 1,
            imageUrl = scheduledOffer.imageUrl,
            increasePercentage = scheduledOffer.increasePercentage,
            productType = scheduledOffer.productType,
            productId = scheduledOffer.productId,
            productAmount = scheduledOffer.productAmount,
        };
        // Each colour string is parsed as an HTML colour such as "#FF0000" and written straight
        // into the offer's colour field.
        ColorUtility.TryParseHtmlString(scheduledOffer.titleTextColor, out offer.titleTextColor);
        ColorUtility.TryParseHtmlString(scheduledOffer.subtitleTextColor, out offer.subtitleTextColor);
        ColorUtility.TryParseHtmlString(scheduledOffer.freeTextColor, out offer.freeTextColor);
        ColorUtility.TryParseHtmlString(scheduledOffer.backgroundColor, out offer.backgroundColor);
        ColorUtility.TryParseHtmlString(scheduledOffer.backGradientColor, out offer.backGradientColor);

        if (OnScheduledOfferActivated != null)
        {
            OnScheduledOfferActivated(offer);
        }
    }

    /// <summary>
    /// Compares the lower-cased selected language name exactly against each entry's language string
    /// and returns the first match. Returns null when nothing matches.
    /// </summary>
    private LanguageObj GetLanguageObj(ScheduledOffer scheduledOffer)
    {
        string language = LanguageManager.SelectedLanguage.ToString().ToLower();
        LanguageObj[] languages = scheduledOffer.languages.ToArray();
        for (int i = 0; i < languages.Length; i++)
        {
            if (language == languages[i].language)
            {
                return languages[i];
            }
        }

        return null;
    }

    private void Update()
    {
    }

    public delegate void ScheduledOfferActivatedDelegate(OfferData offerData);
}
