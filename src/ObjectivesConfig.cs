/*
 * Defines the fixed catalogue of objectives as one static list of ObjectiveData entries, and a
 * plain class that holds a player's objective progress. The catalogue is a public static mutable
 * list, and each entry in it is a single shared object. Any code can therefore change an entry,
 * and every reader of the list sees that change. ObjectivesSaveData points at ObjectiveData both
 * as the current objective and as a list of newly selected ones. It also keeps the ObjectiveType
 * values picked earlier.
 */
using System.Collections.Generic;

/// <summary>
/// Has no instance state; its only member is static, so callers use it without constructing it.
/// </summary>
public class ObjectivesConfig
{
    /// <summary>
    /// Holds 29 entries whose string ids skip 2, 4, 21 to 24, 32, 34 and 36, so an id is not a
    /// position in the list. Every entry uses INCREMENTAL counting, starts at currentAmount 0 and
    /// pays CHIPS. Most ObjectiveTypes appear twice as an easier and a harder tier. For example,
    /// POKERACTION_ALLIN id 5 needs 30 for 1000 chips with duration 3600, while id 6 needs 60 for
    /// 3000 with duration 7200. WIN_TROPHIES, WIN_GOLDEN_TROPHIES, BIG_STACK_BULLY, ONFIRE and
    /// DEFEAT_WORLDTOP_PLAYERS appear once each.
    /// </summary>
    public static List<ObjectiveData> objectDataList = new List<ObjectiveData>() {

        new ObjectiveData { id = "1", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.WIN_TROPHIES, objectiveGroup=ObjectiveGroup.WIN_TROPHIES, objectiveDesciptionKey = "WIN_TROPHIES",
            targetAmount = 3, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 1000, duration = 3600},
        new ObjectiveData { id = "3", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.WIN_GOLDEN_TROPHIES,objectiveGroup=ObjectiveGroup.WIN_TROPHIES, objectiveDesciptionKey = "WIN_GOLDEN_TROPHIES",
            targetAmount = 3, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 2000, duration = 14400},
        new ObjectiveData { id = "5", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.POKERACTION_ALLIN,objectiveGroup=ObjectiveGroup.POKERACTION, objectiveDesciptionKey = "POKERACTION_ALLIN",
            targetAmount = 30, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 1000, duration = 3600},
        new ObjectiveData { id = "6", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.POKERACTION_ALLIN,objectiveGroup=ObjectiveGroup.POKERACTION, objectiveDesciptionKey = "POKERACTION_ALLIN",
            targetAmount = 60, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 3000, duration = 7200},
        new ObjectiveData { id = "7", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.POKERACTION_BUST,objectiveGroup=ObjectiveGroup.POKERACTION, objectiveDesciptionKey = "POKERACTION_BUST",
            targetAmount = 20, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 1000, duration = 3600},
        new ObjectiveData { id = "8", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.POKERACTION_BUST,objectiveGroup=ObjectiveGroup.POKERACTION, objectiveDesciptionKey = "POKERACTION_BUST",
            targetAmount = 80, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 3000, duration = 86400},
        new ObjectiveData { id = "9", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.BUY_STATUS_SYMBOL, objectiveGroup=ObjectiveGroup.STATUS_SYMBOL,objectiveDesciptionKey = "BUY_STATUS_SYMBOL",
            targetAmount = 3, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 1000, duration = 3600},
        new ObjectiveData { id = "10", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.BUY_STATUS_SYMBOL,objectiveGroup=ObjectiveGroup.STATUS_SYMBOL, objectiveDesciptionKey = "BUY_STATUS_SYMBOL",
            targetAmount = 4, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 3000, duration = 7200},
        new ObjectiveData { id = "11", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.HAND_THREE_OF_KIND,objectiveGroup=ObjectiveGroup.WIN_HAND, objectiveDesciptionKey="HAND_THREE_OF_KIND",
            targetAmount = 4, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 500, duration = 3600},
        new ObjectiveData { id = "12", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.HAND_THREE_OF_KIND, objectiveGroup=ObjectiveGroup.WIN_HAND,objectiveDesciptionKey="HAND_THREE_OF_KIND",
            targetAmount = 10, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 1000, duration = 86400},
        new ObjectiveData { id = "13", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.HAND_STRAIGHT,objectiveGroup=ObjectiveGroup.WIN_HAND, objectiveDesciptionKey="HAND_STRAIGHT",
            targetAmount = 4, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 500, duration = 3600},
        new ObjectiveData { id = "14", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.HAND_STRAIGHT,objectiveGroup=ObjectiveGroup.WIN_HAND, objectiveDesciptionKey="HAND_STRAIGHT",
            targetAmount = 10, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 1000, duration = 86400},
        new ObjectiveData { id = "15", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.HAND_FLUSH,objectiveGroup=ObjectiveGroup.WIN_HAND, objectiveDesciptionKey="HAND_FLUSH",
            targetAmount = 2, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 1000, duration = 3600},
        new ObjectiveData { id = "16", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.HAND_FLUSH,objectiveGroup=ObjectiveGroup.WIN_HAND, objectiveDesciptionKey="HAND_FLUSH",
            targetAmount = 7, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 2000, duration = 86400},
        new ObjectiveData { id = "17", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.HAND_FULL_HOUSE,objectiveGroup=ObjectiveGroup.WIN_HAND, objectiveDesciptionKey="HAND_FULL_HOUSE",
            targetAmount = 2, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 1000, duration = 3600},
        new ObjectiveData { id = "18", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.HAND_FULL_HOUSE,objectiveGroup=ObjectiveGroup.WIN_HAND, objectiveDesciptionKey="HAND_FULL_HOUSE",
            targetAmount = 5, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 2000, duration = 86400},
        new ObjectiveData { id = "19", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.HAND_FOUR_OF_A_KIND,objectiveGroup=ObjectiveGroup.WIN_HAND, objectiveDesciptionKey="HAND_FOUR_OF_A_KIND",
            targetAmount = 2, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 1000, duration = 7200},
        new ObjectiveData { id = "20", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.HAND_FOUR_OF_A_KIND,objectiveGroup=ObjectiveGroup.WIN_HAND, objectiveDesciptionKey="HAND_FOUR_OF_A_KIND",
            targetAmount = 5, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 2000, duration = 86400},
        new ObjectiveData { id = "25", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.DEFEAT_THREE_OF_KIND,objectiveGroup=ObjectiveGroup.DEFEAT_HAND, objectiveDesciptionKey="DEFEAT_THREE_OF_KIND",
            targetAmount = 2, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 500, duration = 3600},
        new ObjectiveData { id = "26", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.DEFEAT_THREE_OF_KIND,objectiveGroup=ObjectiveGroup.DEFEAT_HAND, objectiveDesciptionKey="DEFEAT_THREE_OF_KIND",
            targetAmount = 5, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 1000, duration = 43200},
        new ObjectiveData { id = "27", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.DEFEAT_STRAIGHT,objectiveGroup=ObjectiveGroup.DEFEAT_HAND, objectiveDesciptionKey="DEFEAT_STRAIGHT",
            targetAmount = 1, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 1000, duration = 3600},
        new ObjectiveData { id = "28", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.DEFEAT_STRAIGHT,objectiveGroup=ObjectiveGroup.DEFEAT_HAND, objectiveDesciptionKey="DEFEAT_STRAIGHT",
            targetAmount = 6, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 2000, duration = 86400},
        new ObjectiveData { id = "29", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.DEFEAT_FLUSH,objectiveGroup=ObjectiveGroup.DEFEAT_HAND, objectiveDesciptionKey="DEFEAT_FLUSH",
            targetAmount = 2, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 1000, duration = 7200},
        new ObjectiveData { id = "30", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.DEFEAT_FLUSH,objectiveGroup=ObjectiveGroup.DEFEAT_HAND, objectiveDesciptionKey="DEFEAT_FLUSH",
            targetAmount = 5, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 2000, duration = 86400},
        new ObjectiveData { id = "31", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.POKER_STATE_BIG_STACK_BULLY,objectiveGroup=ObjectiveGroup.POKER_STATE, objectiveDesciptionKey="BIG_STACK_BULLY",
            targetAmount = 8, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 3000, duration = 7200},
        new ObjectiveData { id = "33", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.POKER_STATE_ONFIRE,objectiveGroup=ObjectiveGroup.POKER_STATE, objectiveDesciptionKey="ONFIRE",
            targetAmount = 6, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 2000, duration = 3600},
        new ObjectiveData { id = "35", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.DEFEAT_WORLDTOP_PLAYERS,objectiveGroup=ObjectiveGroup.WORLDTOP_PLAYERS, objectiveDesciptionKey="DEFEAT_WORLDTOP_PLAYERS",
            targetAmount = 2, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 5000, duration = 43200},
        new ObjectiveData { id = "37", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.WIN_CHIPS,objectiveGroup=ObjectiveGroup.WIN_CHIPS, objectiveDesciptionKey="WIN_CHIPS",
            targetAmount = 8000, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 1000, duration = 7200},
        new ObjectiveData { id = "38", countType = ObjectiveCountType.INCREMENTAL, objectiveType = ObjectiveType.WIN_CHIPS,objectiveGroup=ObjectiveGroup.WIN_CHIPS, objectiveDesciptionKey="WIN_CHIPS",
            targetAmount = 20000, currentAmount = 0, rewardType = ShopProductCurrencyType.CHIPS, rewardAmount = 3000, duration = 86400},
    };
}

/// <summary>
/// Mutable progress record with public fields only; apart from previousSelectedObjectiveTypes, its
/// references start null and its numbers start at zero until set.
/// </summary>
public class ObjectivesSaveData
{
    /// <summary>
    /// Kept as a plain string; no date format is imposed here.
    /// </summary>
    public string lastDayPlayed;
    public int matchesPlayedSinceUsingObjectives;
    public int reminderTipShownCount;
    /// <summary>
    /// Holds an ObjectiveData reference; if it is assigned straight from
    /// ObjectivesConfig.objectDataList, raising its currentAmount also changes that shared
    /// catalogue entry.
    /// </summary>
    public ObjectiveData currentObjective;
    /// <summary>
    /// Starts null, unlike the list below, so readers must check for null before the first
    /// assignment.
    /// </summary>
    public List<ObjectiveData> selectedNewObjectives;
    /// <summary>
    /// Initialised to an empty list so that adding to it works on a freshly created record without
    /// a null check.
    /// </summary>
    public List<ObjectiveType> previousSelectedObjectiveTypes = new List<ObjectiveType>();
    /// <summary>
    /// Stored apart from selectedNewObjectives.Count; nothing in this class keeps the two values in
    /// step.
    /// </summary>
    public int selectedNewObjectivesCount;
    public int amountCompleted;
    public bool introduced;
}
