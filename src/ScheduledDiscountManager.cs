/*
 * Turns a scheduled "discount" item into an active discount: it reads the discount's id, image and
 * percentage from remote settings, raises OnScheduledDiscountActivated, and shows the discount
 * menu at most once per cooldown. Init must run first, because it loads the saved DiscountData
 * that OnScheduledItemFound reads for the cooldown check. Start subscribes to
 * ScheduledItemManager, which calls OnScheduledItemFound for each active scheduled item. The
 * cooldown end time is the only state that is saved; the other fields are kept in memory.
 */
using UnityEngine;
using System;

public class ScheduledDiscountManager : Singleton<ScheduledDiscountManager>
{
    public static ScheduledDiscountActivatedDelegate OnScheduledDiscountActivated;

    private const string SCHEDULED_DISCOUNT = "SCHEDULED_DISCOUNT";
    private string scheduledType = "discount";

    private string discountID;
    private static Sprite discountSprite;
    private string discountUrl;
    private int discountPercentage;
    private string language;
    private DiscountData _discountData;

    /// <summary>
    /// 60 * 60 * 12 = 43200, twelve hours in the seconds that TimeManager.RealTime counts.
    /// </summary>
    private const int COOLDOWN_DURATION = 60 * 60 * 12;
    private const string SAVE_KEY_DISCOUNT = "DiscountData";
    private int discountActiveTimer;

    public void Init()
    {
        Load();
    }

    private void Start()
    {
        ScheduledItemManager.OnScheduledItemFound += OnScheduledItemFound;
    }

    private void OnScheduledItemFound(string type, string jsonString, DateTime endTime)
    {
        if (type == scheduledType)
        {
            // Seconds left until the item's end time are added to RealTime. For example, an end
            // two hours away gives 7200; at RealTime 1000 the timer is 8200, and
            // GetDiscountActiveTimer returns 6600 when RealTime reaches 1600.
            int duration = (int)(endTime - DateTime.Now).TotalSeconds;
            discountActiveTimer = TimeManager.Instance.RealTime + duration;

            language = LanguageManager.SelectedLanguage.ToString();
            // The JSON passed by the caller is replaced with the value stored under the
            // SCHEDULED_DISCOUNT remote key.
            jsonString = RemoteSettings.GetString(SCHEDULED_DISCOUNT);
            DiscountItem scheduledDiscount = JsonUtility.FromJson<DiscountItem>(jsonString);
            discountID = scheduledDiscount.id;
            // The image URL is the remote imageUrl with the lower-cased language name and ".png"
            // appended, so a language named English gives imageUrl + "english.png".
            discountUrl = scheduledDiscount.imageUrl + language.ToLower() + ".png";
            discountPercentage = scheduledDiscount.percentage;
            // The activation event fires on every call, whatever the cooldown. Only the menu below
            // is limited by the cooldown.
            OnScheduledDiscountActivated(scheduledDiscount);
            // The menu is shown only once the saved cooldown has passed. The cooldown is then
            // restarted and saved right after the image is requested, not after the menu appears.
            if(TimeManager.Instance.RealTime > _discountData.cooldownEndTime)
            {
                ShowImage(discountPercentage);
                StartCooldown();
            }
        }
    }

    public int GetDiscountPercentage
    {
        get
        {
            return discountPercentage;
        }
    }

    public int GetDiscountActiveTimer
    {
        get { return discountActiveTimer - TimeManager.Instance.RealTime; }
    }

    /// <summary>
    /// Shows the discount menu with the downloaded image as a sprite built from the whole texture,
    /// pivoted at its bottom-left corner. If the download fails, the same menu is shown with only
    /// the percentage.
    /// </summary>
    private void ShowImage(int discountPercentage)
    {
        LoadFileFromURL.Instance.Load(
            discountUrl,
            (WWW www) =>
            {
                discountSprite = Sprite.Create(www.texture, new Rect(0, 0,
                    www.texture.width,
                    www.texture.height), new Vector2(0, 0));

                MenuManager.Instance.Show<ScheduledDiscountMenu>(discountPercentage, discountSprite);
            },
            (string error) =>
            {
                MenuManager.Instance.Show<ScheduledDiscountMenu>(discountPercentage);
            });
    }

    private void StartCooldown()
    {
        _discountData.cooldownEndTime = TimeManager.Instance.RealTime + COOLDOWN_DURATION;

        Save();
    }

    #region SAVE & LOAD

    /// <summary>
    /// Empty saved content, JSON that JsonUtility rejects with ArgumentException, or a null parse
    /// result all lead to a fresh DiscountData. After this method, _discountData is never null.
    /// </summary>
    private void Load()
    {
        string content = SaveAndLoadProxy.Instance.Load(SAVE_KEY_DISCOUNT);

        if (string.IsNullOrEmpty(content))
        {
            CreateNewDiscountData();
            return;
        }

        try
        {
            _discountData = JsonUtility.FromJson<DiscountData>(content);
        }
        catch (ArgumentException)
        {
            _discountData = null;
        }

        if (_discountData == null)
        {
            CreateNewDiscountData();
        }
    }

    private void CreateNewDiscountData()
    {
        _discountData = new DiscountData();
    }

    private void Save()
    {
        string content = JsonUtility.ToJson(_discountData);
        SaveAndLoadProxy.Instance.Save(SAVE_KEY_DISCOUNT, content);
    }
    #endregion

    public delegate void ScheduledDiscountActivatedDelegate(DiscountItem discountItem);
}
