/*
 * Runs the bonus spinners. Free spinners follow a saved cycle of five small spins and one jackpot
 * spin, with a cooldown between them. Paid spinners are settled either with an inventory token or
 * with a shop purchase. GetSpinnerData copies a prize table, scales chip amounts by the multiplier
 * for the current shop update index, and draws one weighted prize before any spin is shown, so the
 * result is decided before the menu animates. GiveSpinnerPrize credits free-spinner prizes and
 * reports every prize as a game event. Init must run before any other call, because it loads
 * _progressData and subscribes to shop purchases and time updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpinnerManager
    : Singleton<SpinnerManager>
{
    /// <summary>
    /// Raised only when spinButtonState actually changes value.
    /// </summary>
    public static Action<SpinState> OnSpinnerStateChanged;
    /// <summary>
    /// Indexed by ShopManager.ShopUpdateIndex in GetMultiplier, so that index must stay within 0..6
    /// for these seven entries. Paid spinners use this list.
    /// </summary>
    private float[] _paidMultiplierList = {
        1.0f, 3f, 10f, 30f, 70f, 120f, 170f
    };

    /// <summary>
    /// Free-spinner multipliers, with the same seven-entry index range as the paid list.
    /// </summary>
    private float[] _freeMultiplierList = {
        1.0f, 2f, 8f, 25f, 50f, 80f, 120f
    };

    private SpinnerProgressData _progressData;

    /// <summary>
    /// 60 * 60 * 4 = 14400 seconds of RealTime between free spins.
    /// </summary>
    private const int COOLDOWN_DURATION = 60 * 60 * 4;
    private const string SAVE_KEY = "SpinnerProgressData";
    public const int TOTAL_SPINNERS = 6;
    /// <summary>
    /// Set by ShowFreeSpinner or PaidSpinnerClicked. OnShopProductBought later reads it to learn
    /// which prize a completed spin pack purchase pays out.
    /// </summary>
    private SpinnerData _currentSpinnerData;

    /// <summary>
    /// Base prize tables. Every table uses the same ten win percentages in the same order, and they
    /// add up to 100 (19.8 + 2 + 16.8 + 2.8 + 19.6 + 5.6 + 4.8 + 15.8 + 0.2 + 12.6). CalculatePrize
    /// treats these as cumulative ranges, so the order of entries matters.
    /// </summary>
    private readonly Dictionary<SpinnerType, List<SpinnerItemData>> m_SpinnerData = new Dictionary<SpinnerType, List<SpinnerItemData>>()
    {
        {
            SpinnerType.SmallSpinner,
            new List<SpinnerItemData>()
            {
                new SpinnerItemData() {winPercentage = 19.8f, amount = 300, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 2.0f, amount = 1, type = SpinnerPrizeType.Tickets},
                new SpinnerItemData() {winPercentage = 16.8f, amount = 500, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 2.8f, amount = 1100, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 19.6f, amount = 400, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 5.6f, amount = 100, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 4.8f, amount = 800, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 15.8f, amount = 200, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 0.2f, amount = 2000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 12.6f, amount = 600, type = SpinnerPrizeType.Chips},
            }
        },
        {
            SpinnerType.JackpotSpinner,
            new List<SpinnerItemData>()
            {
                new SpinnerItemData() {winPercentage = 19.8f, amount = 900, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 2.0f, amount = 3, type = SpinnerPrizeType.Tickets},
                new SpinnerItemData() {winPercentage = 16.8f, amount = 1500, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 2.8f, amount = 3300, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 19.6f, amount = 1200, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 5.6f, amount = 300, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 4.8f, amount = 2400, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 15.8f, amount = 600, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 0.2f, amount = 6000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 12.6f, amount = 2000, type = SpinnerPrizeType.Chips},
            }
        },
        
        
        {
            SpinnerType.PaidSpinner1,
            new List<SpinnerItemData>()
            {
                new SpinnerItemData() {winPercentage = 19.8f, amount = 1500, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 2.0f, amount = 3, type = SpinnerPrizeType.Tickets},
                new SpinnerItemData() {winPercentage = 16.8f, amount = 3000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 2.8f, amount = 6000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 19.6f, amount = 2000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 5.6f, amount = 800, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 4.8f, amount = 4000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 15.8f, amount = 1000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 0.2f, amount = 8000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 12.6f, amount = 3500, type = SpinnerPrizeType.Chips},
            }
        },
        {
            SpinnerType.PaidSpinner10,
            new List<SpinnerItemData>()
            {
                new SpinnerItemData() {winPercentage = 19.8f, amount = 30000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 2.0f, amount = 18, type = SpinnerPrizeType.Tickets},
                new SpinnerItemData() {winPercentage = 16.8f, amount = 60000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 2.8f, amount = 120000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 19.6f, amount = 45000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 5.6f, amount = 15000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 4.8f, amount = 90000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 15.8f, amount = 20000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 0.2f, amount = 150000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 12.6f, amount = 80000, type = SpinnerPrizeType.Chips},
            }
        },
        {
            SpinnerType.PaidSpinner30,
            new List<SpinnerItemData>()
            {
                new SpinnerItemData() {winPercentage = 19.8f, amount = 150000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 2.0f, amount = 50, type = SpinnerPrizeType.Tickets},
                new SpinnerItemData() {winPercentage = 16.8f, amount = 300000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 2.8f, amount = 600000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 19.6f, amount = 225000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 5.6f, amount = 75000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 4.8f, amount = 450000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 15.8f, amount = 100000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 0.2f, amount = 750000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() {winPercentage = 12.6f, amount = 400000, type = SpinnerPrizeType.Chips},
            }
        }
    };

    [SerializeField]
    private SpinState m_SpinButtonState;
    
    public void Init()
    {
        // Starts in Cooldown before loading. The direct call to OnTimeValueUpdated below then
        // switches to Active right away if the saved cooldown has already expired.
        spinButtonState = SpinState.Cooldown;
        
        Load();
        
        ShopManager.OnShopProductBought += OnShopProductBought;
        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
        
        OnTimeValueUpdated();
    }

    /// <summary>
    /// Returns a new SpinnerData, so the shared tables are never changed by the multiplication.
    /// With calculatePrize false, itemDataPrize is left unset; GiveSpinnerPrize and the paid-spin
    /// paths read it, so they need data built with a prize.
    /// </summary>
    public SpinnerData GetSpinnerData(SpinnerType type, bool calculatePrize = true)
    {
        SpinnerData spinnerData = new SpinnerData();
        spinnerData.spinnerType = type;

        float multiplier = GetMultiplier(type);
        
        List<SpinnerItemData> itemDataList = m_SpinnerData[type];
        
        for (int i = 0; i < itemDataList.Count; i++)
        {
            SpinnerItemData itemData = new SpinnerItemData();
            itemData.winPercentage = itemDataList[i].winPercentage;
            itemData.amount = itemDataList[i].amount;
            itemData.type = itemDataList[i].type;
            
            // we multiply only if prize type is chips, otherwise only inventory items
            if (itemData.type == SpinnerPrizeType.Chips)
            {
                // For example, the 300-chip small-spinner entry at shop update index 2 uses the
                // free multiplier 8 and becomes 2400. The cast to long drops any fraction.
                itemData.amount = (long) (itemData.amount * multiplier);
            }
            
            spinnerData.itemDataList.Add(itemData);
        }
        
        if(calculatePrize)
            spinnerData.itemDataPrize = CalculatePrize(spinnerData.itemDataList, type);
        
        return spinnerData;
    }

    /// <summary>
    /// Free-spinner prizes are added to the player's balance here. For paid spinners, this method
    /// only reports the source event, because their chips or tickets are added by
    /// PaidSpinnerClicked or carried on the bought ShopProduct.
    /// </summary>
    public void GiveSpinnerPrize(SpinnerData spinnerData)
    {
        if (spinnerData.itemDataPrize.type == SpinnerPrizeType.Chips)
        {
            switch (spinnerData.spinnerType)
            {
                case SpinnerType.SmallSpinner:
                case SpinnerType.JackpotSpinner:
                    PlayerManager.Instance.UserChips += spinnerData.itemDataPrize.amount;
                    // Amounts are cast to int for event reporting.
                    GameEvents.Source(SourceType.FREE_SPINNER, ShopProductCurrencyType.CHIPS, (int)spinnerData.itemDataPrize.amount);
                    break;
                
                case SpinnerType.PaidSpinner1:
                case SpinnerType.PaidSpinner10:
                case SpinnerType.PaidSpinner30:
                    GameEvents.Source(SourceType.PURCHASE_SPINNER, ShopProductCurrencyType.CHIPS, (int)spinnerData.itemDataPrize.amount);
                    break;
            }
        }
        else if (spinnerData.itemDataPrize.type == SpinnerPrizeType.Tickets)
        {
            switch (spinnerData.spinnerType)
            {
                case SpinnerType.SmallSpinner:
                case SpinnerType.JackpotSpinner:
                    PlayerManager.Instance.UserTickets += (int) spinnerData.itemDataPrize.amount;
                    GameEvents.Source(SourceType.FREE_SPINNER, ShopProductCurrencyType.TICKET, (int)spinnerData.itemDataPrize.amount);
                    break;
                
                case SpinnerType.PaidSpinner1:
                case SpinnerType.PaidSpinner10:
                case SpinnerType.PaidSpinner30:
                    GameEvents.Source(SourceType.PURCHASE_SPINNER, ShopProductCurrencyType.TICKET, (int)spinnerData.itemDataPrize.amount);
                    break;
            }
        }
    }
    
    #region PROGRESS DATA

    public SpinnerProgressData progressData
    {
        get { return _progressData; }
    }
    
    #endregion
    
    #region SPINNERS
    
    /// <summary>
    /// The prize is credited and the cycle advanced before the menu opens, so the menu only
    /// displays a result that has already been applied. It slides in from SpinProgressMenu when
    /// that menu is open and is shown directly otherwise.
    /// </summary>
    public void ShowFreeSpinner()
    {
        _currentSpinnerData = GetSpinnerData(GetCurrentFreeSpinnerType());
        
        GiveSpinnerPrize(_currentSpinnerData);

        CompleteCurrentSpinner();

        if (MenuManager.Instance.MenuOpen("SpinProgressMenu"))
        {
            MenuManager.Instance.ShowWithTransition<SpinMenu>(MenuManager.Instance.GetBottomMenu<SpinProgressMenu>(), _currentSpinnerData);
        }
        else
        {
            MenuManager.Instance.Show<SpinMenu>(_currentSpinnerData);    
        }
    }
    
    /// <summary>
    /// The prize is drawn before any purchase, and its amount is written onto the shop product, so
    /// the purchase delivers exactly the prize the wheel will show. A matching token in the
    /// inventory pays the prize directly and uses up the token. Without a token, a shop purchase
    /// starts, and OnShopProductBought finishes the spin.
    /// </summary>
    public void PaidSpinnerClicked(SpinnerType type)
    {
        _currentSpinnerData = GetSpinnerData(type);
        
        ShopProduct product = GetShopProduct(type);
        
        switch (_currentSpinnerData.itemDataPrize.type)
        {
            case SpinnerPrizeType.Chips:
                product.chips = (int)_currentSpinnerData.itemDataPrize.amount;
                break;
            
            case SpinnerPrizeType.Tickets:
                product.tickets = (int)_currentSpinnerData.itemDataPrize.amount;
                break;
        }
        
        /**
         * Check if a spin item is in the inventory, remove it and give rewards
         */
        var isSpinInInventory = false;
        var itemIndex = 0;
        
        if (Inventory.Instance.InventoryData.items.Count > 0)
        {
            for (int i = 0; i < Inventory.Instance.InventoryData.items.Count; i++)
            {
                // Token ids map to spinner types: superSpinToken for PaidSpinner1, megaSpinToken
                // for PaidSpinner10 and ultraSpinToken for PaidSpinner30. The first match stops
                // the search.
                if ((type.Equals(SpinnerType.PaidSpinner1) && Inventory.Instance.InventoryData.items[i].id == "superSpinToken")
                    || (type.Equals(SpinnerType.PaidSpinner10) && Inventory.Instance.InventoryData.items[i].id == "megaSpinToken")
                    || (type.Equals(SpinnerType.PaidSpinner30) && Inventory.Instance.InventoryData.items[i].id == "ultraSpinToken"))
                {
                    isSpinInInventory = true;
                    itemIndex = i;
                    break;
                }
                else
                {
                    isSpinInInventory = false;
                }
            }
        }
        else
        {
            isSpinInInventory = false;
        }
        
        
        if (isSpinInInventory)
        {
            if (_currentSpinnerData.itemDataPrize.type == SpinnerPrizeType.Chips)
            {
                product.currencyType = ShopProductCurrencyType.CHIPS;
                product.chips = (int) _currentSpinnerData.itemDataPrize.amount;
                // The paid prize is credited here, because GiveSpinnerPrize only reports events
                // for paid spinner types.
                PlayerManager.Instance.UserChips += product.chips;    
            }
            else
            {
                product.currencyType = ShopProductCurrencyType.TICKET;
                product.tickets = (int)_currentSpinnerData.itemDataPrize.amount;
                PlayerManager.Instance.UserTickets += product.tickets;
            }
            
            GiveSpinnerPrize(_currentSpinnerData);
        
            MenuManager.Instance.ShowWithTransition<SpinMenu>(MenuManager.Instance.GetBottomMenu<SpinShopMenu>(), _currentSpinnerData);
            
            // One token is removed, looked up by the id found in the search above.
            Inventory.Instance.RemoveItem(Inventory.Instance.InventoryData.items[itemIndex].id, 1);
        }
        else
        {
            ShopManager.Instance.PurchaseProduct(product);
        }
    }

    /// <summary>
    /// Handles completed purchases whose id contains "spinpack". It applies the prize drawn in
    /// PaidSpinnerClicked by setting the bought product's currency type and amount, then shows the
    /// spin result. If no spinner data has been prepared, nothing happens.
    /// </summary>
    private void OnShopProductBought(ShopProduct shopProduct)
    {
        if (!shopProduct.id.Contains("spinpack"))
        {
            return;
        }
        
        if (_currentSpinnerData == null)
        {
            return;
        }

        
        if (_currentSpinnerData.itemDataPrize.type == SpinnerPrizeType.Chips)
        {
            shopProduct.currencyType = ShopProductCurrencyType.CHIPS;
            shopProduct.chips = (int) _currentSpinnerData.itemDataPrize.amount;  
        }
        else
        {
            shopProduct.currencyType = ShopProductCurrencyType.TICKET;
            shopProduct.tickets = (int)_currentSpinnerData.itemDataPrize.amount;
        }

        GiveSpinnerPrize(_currentSpinnerData);
        
        MenuManager.Instance.ShowWithTransition<SpinMenu>(MenuManager.Instance.GetBottomMenu<SpinShopMenu>(), _currentSpinnerData);    
    }
    
    /// <summary>
    /// Builds the shop product for a paid spinner: PaidSpinner1 maps to SPINPACK_01, PaidSpinner10
    /// to SPINPACK_05 and PaidSpinner30 to SPINPACK_08. Price fields come from ShopManager's price
    /// info for that id.
    /// </summary>
    private ShopProduct GetShopProduct(SpinnerType type)
    {
        var product = new ShopProduct();

        switch (type)
        {
            case SpinnerType.PaidSpinner1:
                product.id = ShopProductId.SPINPACK_01;
                break;
            
            case SpinnerType.PaidSpinner10:
                product.id = ShopProductId.SPINPACK_05;
                break;
            
            case SpinnerType.PaidSpinner30:
                product.id = ShopProductId.SPINPACK_08;
                break;
        }

        var priceInfo = ShopManager.Instance.GetPriceInfo(product.id);
        product.price = priceInfo.price;
        product.priceString = priceInfo.priceString;
        product.priceCurrencyCode = priceInfo.priceCurrencyCode;

        product.type = "SPINNER";
        
        return product;
    }
    
    /// <summary>
    /// Free spinners use the free list; every other type uses the paid list, indexed by the current
    /// shop update index.
    /// </summary>
    private float GetMultiplier(SpinnerType type)
    {
        switch (type)
        {
            case SpinnerType.SmallSpinner:
            case SpinnerType.JackpotSpinner:
                return _freeMultiplierList[ShopManager.Instance.ShopUpdateIndex];
            
            case SpinnerType.PaidSpinner1:
            case SpinnerType.PaidSpinner10:
            case SpinnerType.PaidSpinner30:
                return _paidMultiplierList[ShopManager.Instance.ShopUpdateIndex];
            
            default:
                return _paidMultiplierList[ShopManager.Instance.ShopUpdateIndex];
        }
    }

    /// <summary>
    /// The cycle index runs from 0 to 5. Indices 0 to 4 give the small spinner, and index 5 (5 + 1
    /// &gt;= 6) gives the jackpot spinner.
    /// </summary>
    private SpinnerType GetCurrentFreeSpinnerType()
    {
        if (_progressData.index + 1 >= TOTAL_SPINNERS)
        {
            return SpinnerType.JackpotSpinner;
        }

        return SpinnerType.SmallSpinner;
    }
    
    #endregion

    #region STATUS

    public SpinState spinButtonState
    {
        get
        {
            return m_SpinButtonState;
        }
        // Setting the same value again fires no event.
        private set
        {
            if (m_SpinButtonState != value)
            {
                m_SpinButtonState = value;

                if (OnSpinnerStateChanged != null)
                {
                    OnSpinnerStateChanged.Invoke(m_SpinButtonState);
                }
            }
        }
    }
    
    /// <summary>
    /// Only moves the state from Cooldown to Active once RealTime is past the saved cooldown end.
    /// The change back to Cooldown happens only in CompleteCurrentSpinner.
    /// </summary>
    private void OnTimeValueUpdated()
    {
        if (spinButtonState == SpinState.Active)
            return;

        if (TimeManager.Instance.RealTime > _progressData.cooldownEndTime)
        {
            spinButtonState = SpinState.Active;
        }
    }
    
    #endregion
    
    #region Calculate Prize

    /// <summary>
    /// Draws a roll in 0..100 and returns the first entry whose running total of percentages is
    /// greater than the roll. For example, a roll of 25.0 passes 19.8 and 21.8 and stops at 38.6,
    /// the third entry.
    /// </summary>
    private SpinnerItemData CalculatePrize(List<SpinnerItemData> itemDataList, SpinnerType type)
    {
        float totalPercentage = 0f;

        float randomPercentage = UnityEngine.Random.Range(0f, 100f);
        
        for (int i = 0; i < itemDataList.Count; i++)
        {
            totalPercentage += itemDataList[i].winPercentage;

            if (randomPercentage < totalPercentage)
            {
                return itemDataList[i];
            }
        }
        
        Debug.LogError("Unlucky, Should never happen!!!");
        // Reached only when the roll is not below the final float total, for example a roll of
        // exactly 100. A uniformly random entry is returned instead.
        return itemDataList[UnityEngine.Random.Range(0, itemDataList.Count)];
    }
    #endregion
    
    #region COOLDOWN METHODS
    
    /// <summary>
    /// Advances the free-spin cycle, wrapping from 6 back to 0, then starts and saves the cooldown.
    /// The index is advanced first, so ScheduleNotification describes the next spin, not the one
    /// just taken.
    /// </summary>
    private void CompleteCurrentSpinner()
    {
        _progressData.index++;

        if (_progressData.index >= TOTAL_SPINNERS)
        {
            _progressData.index = 0;
        }
        
        StartCooldown();
        
        spinButtonState = SpinState.Cooldown;

        // Schedule notification
        if (LocalNotificationManager.Instance.IsNotificationActive(LocalNotificationType.BONUS_SPIN))
        {
            ScheduleNotification();
        }
    }
    #endregion

    #region HELPERS
    
    /// <summary>
    /// Fixed display colour for each spinner type, with white for any other value.
    /// </summary>
    public Color GetColorByType(SpinnerType type)
    {
        switch (type)
        {
            case SpinnerType.SmallSpinner:
                return new Color32(41, 143, 202, 255);
            
            case SpinnerType.JackpotSpinner:
                return new Color32(255, 190, 000, 255);
            
            case SpinnerType.PaidSpinner1:
                return new Color32(198, 198, 198, 255);
            
            case SpinnerType.PaidSpinner10:
                return new Color32(255, 162, 0, 255);
            
            case SpinnerType.PaidSpinner30:
                return new Color32(208, 0, 191, 255);
            
            default:
                return Color.white;
        }
    }

    public void UnScheduleNotification()
    {
        LocalNotificationManager.Instance.UnScheduleNotification(LocalNotificationType.BONUS_SPIN);
    }
    
    /// <summary>
    /// Schedules the bonus-spin notification for the saved cooldown end time. The text names the
    /// jackpot when the next free spin is the jackpot spinner.
    /// </summary>
    public void ScheduleNotification()
    {
        var type = GetCurrentFreeSpinnerType();

        string title = LanguageManager.GetText("POKER_WORLD");
        string description = "";
        
        switch (type)
        {
            case SpinnerType.SmallSpinner:
                description = LanguageManager.GetText("SPIN_NOTIFICATION");
                break;
            
            case SpinnerType.JackpotSpinner:
                description = LanguageManager.GetText("JACKPOT_SPIN_NOTIFICATION");
                break;
        }

        LocalNotificationManager.Instance.ScheduleLocalNotification(LocalNotificationType.BONUS_SPIN, title, description, _progressData.cooldownEndTime);
    }
    #endregion

    
    /// <summary>
    /// Saves the whole progress data, including the index just advanced, together with the new
    /// cooldown end.
    /// </summary>
    private void StartCooldown()
    {
        _progressData.cooldownEndTime = TimeManager.Instance.RealTime + COOLDOWN_DURATION;

        Save();
    }

    #region SAVE & LOAD

    /// <summary>
    /// Same fallback as the discount data: empty content, JSON that JsonUtility rejects, or a null
    /// result gives fresh progress data. After this method, _progressData is never null.
    /// </summary>
    private void Load()
    {
        string content = SaveAndLoadProxy.Instance.Load(SAVE_KEY);

        if (string.IsNullOrEmpty(content))
        {
            CreateNewProgressData();
            return;
        }

        try
        {
            _progressData = JsonUtility.FromJson<SpinnerProgressData>(content);
        }
        catch (ArgumentException)
        {
            _progressData = null;
        }

        if (_progressData == null)
        {
            CreateNewProgressData();
        }
    }

    private void CreateNewProgressData()
    {
        _progressData = new SpinnerProgressData();
    }

    private void Save()
    {
        string content = JsonUtility.ToJson(_progressData);
        SaveAndLoadProxy.Instance.Save(SAVE_KEY, content);
    }
    #endregion
}
