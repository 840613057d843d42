using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(StatusSymbolConfig))]
public class StatusSymbolManager : MonoBehaviour 
{
    //Symbol state changed delegate
    public delegate void StateChangedDelegate(StatusSymbolInfo symbolInfo);

    //Category completed delegate
    public delegate void CategoryCompletedDelegate(StatusSymbolCategory category);

    //State changed event
    public static StateChangedDelegate OnSymbolStateChanged;

    //Category completed event
    public static CategoryCompletedDelegate OnCategoryCompleted;

    //Array of status symbol categories
    private List<StatusSymbolCategory> _categoryList;

    //Instance of this manager
    private static StatusSymbolManager _instance;

    //Am i disabled
    private bool DISABLED = false;

    //Is menu open or not
    private bool _menuOpen = false;

    //Instance
    public static StatusSymbolManager Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            // Only the first instance survives scene loads; later copies destroy their whole
            // GameObject before Init runs, so events are subscribed once.
            DontDestroyOnLoad(gameObject);
            Init();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Initialize
    /// </summary>
    public void Init()
    {
        //Subscribe to user reputation and chips changed events => this updates category and symbol states
        GameEvents.OnUserReputationChanged += OnUserReputationChanged;
        // The chips handler is empty, so chip changes never change symbol states.
        GameEvents.OnUserChipsChanged += OnUserChipsChanged;

        //Load
        Load();

        //Update states
        UpdateCategoryStates(false);
        // Categories must be updated first, because symbol states depend on the category state.
        UpdateSymbolStates();
    }

    void OnDestroy()
    {
        //Unsubscribe
        GameEvents.OnUserReputationChanged -= OnUserReputationChanged;
        GameEvents.OnUserChipsChanged -= OnUserChipsChanged;
    }

    /// <summary>
    /// Wipes progress: categories go back to UNAVAILABLE and items to LOCKED, then level unlocks
    /// are applied again without notifications before saving.
    /// </summary>
    public void Reset()
    {
        //Loop categories
        for (int i = 0; i < _categoryList.Count; i++)
        {
            //Get category
            StatusSymbolCategory category = _categoryList[i];

            //Reset states
            category.state = StatusSymbolState.UNAVAILABLE;

            //Loop items
            for (int j = 0; j < category.items.Count; j++)
            {
                //Reset state
                category.items[j].state = StatusSymbolState.LOCKED;
            }
        }

        //Update status symbol states
        UpdateCategoryStates(false);
        UpdateSymbolStates();

        //Save
        Save();
    }

    public void Save()
    {
        //Create save object
        StatusSymbolSave save = new StatusSymbolSave();
        // The whole config list is saved, including the config fields and not only the states.
        save.categoryList = _categoryList;

        //Create JSON
        string jsonData = JsonUtility.ToJson(save);

        //Save
        SaveAndLoadProxy.Instance.Save("statusSymbols", jsonData);
    }

    /// <summary>
    /// The config list comes from the inspector, and the save restores only item states, matched by
    /// position. Category states are not restored here; they are recomputed from level. A save with
    /// more categories or items than the config throws an out-of-range error.
    /// </summary>
    public void Load()
    {
        //Load the static data
        string jsonData = SaveAndLoadProxy.Instance.Load("statusSymbols");

        //Load data from inspector
        _categoryList = GetComponent<StatusSymbolConfig>().list;

        //Add IDs
        for (int i = 0; i < _categoryList.Count; i++)
        {
            //Get category
            StatusSymbolCategory category = _categoryList[i];

            //Loop items
            for (int j = 0; j < category.items.Count; j++)
            {
                //Set type
                category.items[j].type = category.type;

                //Give ID, Example: "smoking_0"
                category.items[j].id = "" + category.id + "_" + j;
            }
        }

        //If we have save, apply to categories
        if (!string.IsNullOrEmpty(jsonData))
        {
            //Deserialize
            StatusSymbolSave save = JsonUtility.FromJson<StatusSymbolSave>(jsonData);

            //Map to categories
            for (int i = 0; i < save.categoryList.Count; i++)
            {
                //Get category
                StatusSymbolCategory saveCategory = save.categoryList[i];
                // Matching is by index, so reordering categories or items in the config moves the
                // saved ownership onto different items.
                StatusSymbolCategory category = _categoryList[i];

                //Loop items
                for (int j = 0; j < saveCategory.items.Count; j++)
                {
                    //Update state
                    category.items[j].state = saveCategory.items[j].state;
                }
            }
        }
    }

    private void OnUserChipsChanged(long chipsBefore, long chipsAfter)
    {
    }

    /// <summary>
    /// Only gains are handled; unlocking is based on level, and this handler only triggers a
    /// recheck.
    /// </summary>
    private void OnUserReputationChanged(float reputationBefore, float reputationAfter)
    {
        //Reputation can increase or decrease with some actions. In some cases we want to show notification (Like winning big pots.)
        if (reputationBefore < reputationAfter)
            UpdateCategoryStates(true);

        //No need to update the closed categories since lost reputation can not be taken back
    }

    /// <summary>
    /// Loop categories and change states based on unlocking conditions.
    /// </summary>
    private void UpdateCategoryStates(bool showNotification = true)
    {
        //Get user reputation
        float userReputation = PlayerManager.Instance.UserInfo.Reputation;

        //Get users level
        int userLevel = Singleton<LevelManager>.Instance.GetUserLevel();

        //Loop category items
        for (int i = 0; i < _categoryList.Count; i++)
        {
            //Get category
            StatusSymbolCategory category = _categoryList[i];

            //Skip if not unavailable
            if (category.state != StatusSymbolState.UNAVAILABLE)
                continue;

            //Unlock?
            bool unlock = false;

            //Unlock is based on level
            if (category.userLevel <= userLevel)
                unlock = true;

            //Unlock?
            if (unlock)
            {
                //Change state
                category.state = StatusSymbolState.AVAILABLE;

                //Update symbol states for category
                UpdateSymbolStatesForCategory(category);

                //Should we show notification?
                if (showNotification && !_menuOpen)
                    ShowCategoryNotification(category);
            }
        }

        //Save
        Save();
    }

    /// <summary>
    /// Change status symbol states of every category
    /// </summary>
    private void UpdateSymbolStates()
    {
        // This value is unused; the chip cost of an item does not affect its availability.
        long userChips = PlayerManager.Instance.UserInfo.TotalChips;
        for (int i = 0; i < _categoryList.Count; i++)
        {
            //Get category
            StatusSymbolCategory category = _categoryList[i];

            // Passing false keeps to one save after the loop instead of one save per category.
            UpdateSymbolStatesForCategory(category, false);
        }

        //Save
        Save();
    }

    /// <summary>
    /// In an AVAILABLE category, owned items stay owned, the first unowned item becomes AVAILABLE
    /// and every later item becomes LOCKED. Example: with [OWNED, x, y], item 1 becomes AVAILABLE
    /// and item 2 becomes LOCKED.
    /// </summary>
    private void UpdateSymbolStatesForCategory(StatusSymbolCategory category, bool save = true)
    {
        List<StatusSymbolInfo> items = category.items;

        //Bool
        bool foundFirstUnownedOne = false;
        // A LOCKED category locks all of its items, because the flag starts already set.
        if (category.state == StatusSymbolState.LOCKED)
            foundFirstUnownedOne = true;

        //Loop items
        for (int i = 0; i < items.Count; i++)
        {
            //Get info
            StatusSymbolInfo info = items[i];

            //Category is unavailable => all items are unavailable
            if (category.state == StatusSymbolState.UNAVAILABLE)
            {
                //Set info state
                SetInfoState(info, StatusSymbolState.UNAVAILABLE);
            }
            
            //If we have found first unowned one or category is locked => item is locked
            else if (foundFirstUnownedOne)
            {
                //Set info state
                SetInfoState(info, StatusSymbolState.LOCKED);
            }
            //If not owned
            else if (info.state != StatusSymbolState.OWNED)
            {
                //Set info state
                SetInfoState(info, StatusSymbolState.AVAILABLE);

                //Set state
                foundFirstUnownedOne = true;
            }
        }

        //Save
        if (save)
            Save();
    }

    /// <summary>
    /// Raises the event only on a real change, so repeated updates stay silent.
    /// </summary>
    private void SetInfoState(StatusSymbolInfo info, StatusSymbolState state)
    {
        //Already in that state
        if (info.state == state)
            return;

        //Set info state
        info.state = state;

        //State changed event
        if (OnSymbolStateChanged != null)
            OnSymbolStateChanged(info);
    }

    private void ShowNotification(StatusSymbolInfo info)
    {
    }

    private string GetNotificationMessage(StatusSymbolInfo info)
    {
        return LanguageManager.GetText("STATUS_NOTIFICATION_MESSAGE");
    }

    private void ShowCategoryNotification(StatusSymbolCategory category)
    {
    }

    private void OpenMenu()
    {
        //Show menu
        MenuManager.Instance.Show<StatusSymbolMenu>();
    }

    public bool UserOwnsItem(StatusSymbolInfo item)
    {
        if (item.state == StatusSymbolState.OWNED)
            return true;
        return false;
    }

    public bool UserOwnsItem(string id)
    {
        // An unknown id makes GetItem return null, which throws in UserOwnsItem.
        StatusSymbolInfo item = GetItem(id);
        return UserOwnsItem(item);
    }

    public StatusSymbolInfo GetItem(string id)
    {
        //Symbol found
        for (int i = 0; i < _categoryList.Count; i++)
        {
            //Get category
            StatusSymbolCategory category = _categoryList[i];

            //Get info item
            for (int j = 0; j < category.items.Count; j++)
            {
                //Found?
                if (category.items[j].id == id)
                    return category.items[j];
            }
        }

        //Not found
        return null;
    }

    public List<StatusSymbolInfo> GetStatusSymbolListByType(StatusSymbolType type)
    {
        //Loop
        for (int i = 0; i < _categoryList.Count; i++)
        {
            //Found it?
            if (_categoryList[i].type == type)
                return _categoryList[i].items;
        }

        //Not found
        return null;
    }

    /// <summary>
    /// The cost is not checked against the balance here; the caller must check it. The item is
    /// marked owned before the category update, so the next item becomes available.
    /// OnSymbolStateChanged fires twice for this item: once in SetInfoState and once below.
    /// </summary>
    public void OwnStatusSymbol(StatusSymbolInfo info)
    {
        if (info == null)
        {
            Debug.LogError("[StatusSymbolManager.cs] OwnStatusSymbol(StatusSymbolInfo info) info == null");
            return;
        }

        if (PlayerManager.Instance == null)
        {
            Debug.LogError("[StatusSymbolManager.cs] OwnStatusSymbol(StatusSymbolInfo info) PlayerManager.Instance == null");
            return;
        }

        //Set info state
        SetInfoState(info, StatusSymbolState.OWNED);

        //Update symbol states for this category
        UpdateSymbolStatesForCategory(GetCategory(info.type));

        //Add rep
        PlayerManager.Instance.UserReputation += info.reputation;

        //Pay with chips
        PlayerManager.Instance.UserChips -= info.chips;

        //Analytics event
        GameEvents.Sink(SinkType.BUY_STATUS_SYMBOL, ShopProductCurrencyType.CHIPS, (int)info.chips);

        //Symbol changed event
        if (OnSymbolStateChanged != null)
            OnSymbolStateChanged(info);

        //CHeck category is completed
        if (CheckCategoryCompleted(info.type))
        {
            //Fire category completed event
            if (OnCategoryCompleted != null)
                OnCategoryCompleted(GetCategory(info.type));
        }

        //Status symbol bought firebase event
        GameEvents.StatusSymbolBought(info);
    }

    /// <summary>
    /// Return category of symbols
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public StatusSymbolCategory GetCategory(StatusSymbolType type)
    {
        //Loop
        for (int i = 0; i < _categoryList.Count; i++)
        {
            //Found it?
            if (_categoryList[i].type == type)
                return _categoryList[i];
        }

        //Not found
        return null;
    }

    /// <summary>
    /// Get list of category data
    /// </summary>
    public List<StatusSymbolCategory> CategoryList
    {
        get { return _categoryList; }
    }

    public bool CheckCategoryCompleted(StatusSymbolType type)
    {
        //List
        List<StatusSymbolInfo> items = GetStatusSymbolListByType(type);

        //Loop items, if there is one that is not owned => return
        for (int i = 0; i < items.Count; i++)
        {
            // Throws if no category has this type, because the lookup then returns null.
            if (items[i].state != StatusSymbolState.OWNED)
                return false;
        }

        //All are bought
        return true;
    }

    public void MenuClosed()
    {
        _menuOpen = false;
    }

    public void MenuOpened()
    {
        _menuOpen = true;
    }
}
