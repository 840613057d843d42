/*
 * Tracks progress on a list of achievements and reports unlocks to the game services. Awake loads
 * the saved list and subscribes to scene, sign-in and game events. Each handler picks the matching
 * entries by type or by card and hand rules, then raises their progress. Reaching the target
 * unlocks an entry. The handlers that change progress write the whole list back as JSON. On each
 * scene load, a one-time pass also credits tournament results the player already had, guarded by a
 * flag kept in the saved data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AchievementManager : MonoBehaviour
{
    /// <summary>
    /// Achievements carrying this GPGS id or the Steam id below are linked: unlocking any one of
    /// them completes all of them in UnlockAchievement.
    /// </summary>
    private const string HighDivingGpgsId = "YOUR_GPGS_ACHIEVEMENT_ID";
    private const string FibonacciSteamId = "ACH_FIBONACCI";

    public static AchievementManager instance;

    #region Public Functions
    /// <summary>
    /// Entries set up in the inspector are used only until a save exists; Load then replaces this
    /// list with the deserialized one.
    /// </summary>
    public List<AchievementInfo> achievementInfo = new List<AchievementInfo>();
    #endregion

    #region PrivateFunctions

    private GameServicesManager gameService;
    AchievementData data;
    /// <summary>
    /// Counts tournaments completed since the last loss. It lives only in memory, is not part of
    /// the saved data, and starts at zero each session.
    /// </summary>
    int tournamentsWonInARow = 0;

    #endregion

    #region Lifecycle Functions

    /// <summary>
    /// A second instance removes only its component, yet it still runs the Load and subscriptions
    /// below; OnDestroy then unsubscribes them.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }

        Load();

        SceneManager.sceneLoaded += OnSceneLoaded;

        GameServicesManager.GPGSSignedIn += OnSignedIn;

        GameEvents.OnTournamentFinished += OnTournamentFinished;
        GameEvents.OnTournamentCompleted += OnTournamentCompleted;
        GameEvents.OnTournamentLost += OnTournamentLost;
        GameEvents.OnStatusSymbolBought += OnStatusSymbolBought;
        GameEvents.OnFreeChipsEarned += OnFreeChipsEarned;
        GameEvents.OnBust3 += OnBust3;
        GameEvents.OnBluff4 += OnBluff4;
        GameEvents.OnDealUserCards += OnDealUserCards;
        GameEvents.OnWinHand += OnWinHand;
    }

    /// <summary>
    /// Drops in-memory progress by reloading the saved list, or keeps the current list when nothing
    /// is saved.
    /// </summary>
    public void Reset()
    {
        Load();
    }

    // Start is called before the first frame update
    void Start()
    {
        gameService = GameServicesManager.instance;
    }

    void OnSceneLoaded(UnityEngine.SceneManagement.Scene arg0, LoadSceneMode arg1)
    {
        // This runs on every scene load, but CheckExistingUserProgress returns at once after its
        // first full pass.
        CheckExistingUserProgress();
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;

        GameServicesManager.GPGSSignedIn -= OnSignedIn;

        GameEvents.OnTournamentFinished -= OnTournamentFinished;
        GameEvents.OnTournamentCompleted -= OnTournamentCompleted;
        GameEvents.OnTournamentLost -= OnTournamentLost;
        GameEvents.OnStatusSymbolBought -= OnStatusSymbolBought;
        GameEvents.OnFreeChipsEarned -= OnFreeChipsEarned;
        GameEvents.OnBust3 -= OnBust3;
        GameEvents.OnBluff4 -= OnBluff4;
        GameEvents.OnDealUserCards -= OnDealUserCards;
        GameEvents.OnWinHand -= OnWinHand;
    }

    #endregion

    #region Events
    /// <summary>
    /// Reports every completed entry again on sign-in, so unlocks earned while signed out reach the
    /// service.
    /// </summary>
    void OnSignedIn(object sender, System.EventArgs e)
    {
        for (int i = 0; i < achievementInfo.Count; i++)
        {
            if (achievementInfo[i].completed)
            {
                GameServicesManager.instance.UnlockAchievement(achievementInfo[i].GPGS_id);
            }
        }
    }

    void OnTournamentFinished(MatchInfo matchInfo, int amountMatchesFinished, int placeNumber)
    {
        // Daily challenge tournaments count toward no achievement.
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
            return;

        // A first place outside notorious spots counts as a golden trophy. It also advances each
        // CompleteTournamentX entry whose spotId matches the finished spot.
        if (placeNumber == 1 && Singleton<MatchManager>.Instance.CurrentSpot.spotType != SpotType.NotoriousSpot)
        {
            IncrementAchievementProgress(AchievementType.WinGoldenTrophies);
            for (int i = 0; i < achievementInfo.Count; i++)
            {
                if (achievementInfo[i].type == AchievementType.CompleteTournamentX && achievementInfo[i].spotId == matchInfo.spotId)
                {
                    IncrementAchievementProgress(achievementInfo[i]);
                }
            }
        }

        if (placeNumber == 1 && Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.NotoriousSpot)
        {
            IncrementAchievementProgress(AchievementType.BeatNotorious);
        }

        Save();
    }

    void OnTournamentCompleted(MatchInfo matchInfo, int amountMatchesCompleted)
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
            return;

        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType != SpotType.NotoriousSpot)
        {
            IncrementAchievementProgress(AchievementType.WinTournaments);
        }

        // The streak counts every completion, notorious spots included. Once it reaches 7, every
        // further completion adds one to Win7InARow progress: the 7th, then the 8th, and so on.
        tournamentsWonInARow++;
        if (tournamentsWonInARow >= 7)
        {
            IncrementAchievementProgress(AchievementType.Win7InARow);
        }
        Save();
    }

    void OnTournamentLost(MatchInfo matchInfo, int placeNumber)
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
            return;

        // Only a loss resets the streak, and nothing is saved here because no achievement progress
        // changes.
        tournamentsWonInARow = 0; //reset winstreak
    }

    void OnStatusSymbolBought(StatusSymbolInfo info)
    {
        // Adds the chips spent rather than 1, so the target of these entries is a chip total.
        IncrementAchievementProgress(AchievementType.SpendChipsOnStatusSymbols, info.chips);
        Save();
    }

    void OnFreeChipsEarned(long chips)
    {
        IncrementAchievementProgress(AchievementType.FreeChipsEarned, chips);
        Save();
    }

    void OnBust3()
    {
        IncrementAchievementProgress(AchievementType.Bust3);
        Save();
    }
    void OnBluff4()
    {
        IncrementAchievementProgress(AchievementType.Bluff4);
        Save();
    }

    /// <summary>
    /// Advances each GetHandCards entry whose required cards are all found among the dealt cards.
    /// </summary>
    void OnDealUserCards(List<CardInfo> cards)
    {
        for (int i = 0; i < achievementInfo.Count; i++)
        {
            AchievementInfo info = achievementInfo[i];
            if (info.type == AchievementType.GetHandCards)
            {
                bool tmp = CheckCards(info.cards, cards, info.offSuit, info.offValue);
                if (tmp)
                {
                    IncrementAchievementProgress(info);
                }
            }
        }
        Save();
    }
    void OnWinHand(List<CardInfo> cards, HandValue handValue, List<CardInfo> handCards)
    {
        for (int i = 0; i < achievementInfo.Count; i++)
        {
            AchievementInfo info = achievementInfo[i];
            if (info.type == AchievementType.WinWithHand)
            {
                // An entry either matches on the hand ranking or on specific cards. A two-card
                // rule is checked against handCards; any other count is checked against cards.
                if (info.useHandValue)
                {
                    if (info.handValue == handValue)
                    {
                        IncrementAchievementProgress(info);
                    }
                }
                else
                {
                    if (info.cards.Count == 2)
                    {
                        bool tmp2 = CheckCards(info.cards, handCards, info.offSuit, info.offValue);
                        if (tmp2)
                        {
                            IncrementAchievementProgress(info);
                        }
                    }
                    else
                    {
                        bool tmp = CheckCards(info.cards, cards, info.offSuit, info.offValue);
                        if (tmp)
                        {
                            IncrementAchievementProgress(info);
                        }
                    }
                }
            }
        }

        Save();
    }

    /// <summary>
    /// Returns true when each required card can be paired with a different card in result. It works
    /// on a copy, so the caller's list keeps its cards. Because matches are removed, duplicates
    /// need duplicates. For example, two required aces with offSuit match against an ace and any
    /// other ace, but not against one ace and a king. A null or empty rule returns false.
    /// </summary>
    bool CheckCards(List<CardInfo> info, List<CardInfo> result, bool offSuit, bool offValue)
    {
        if (info == null || info.Count == 0)
            return false;

        List<CardInfo> tmpCards = new List<CardInfo>(result);

        for (var i = 0; i < info.Count; i++)
        {
            if (!FindAndRemoveCard(info[i], tmpCards, offSuit, offValue))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Removes the first card that matches under the rule and returns true, or returns false when
    /// none matches. offSuit compares only cardValue and takes precedence over offValue. offValue
    /// compares only cardColor. With neither flag set, both fields must match.
    /// </summary>
    bool FindAndRemoveCard(CardInfo card, List<CardInfo> list, bool offSuit, bool offValue)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (offSuit)
            {
                if (card.cardValue == list[i].cardValue)
                {
                    list.RemoveAt(i);
                    return true;
                }
            }
            else if (offValue)
            {
                if (card.cardColor == list[i].cardColor)
                {
                    list.RemoveAt(i);
                    return true;
                }
            }
            else
            {
                if (card.cardValue == list[i].cardValue && card.cardColor == list[i].cardColor)
                {
                    list.RemoveAt(i);
                    return true;
                }
            }
        }
        return false;
    }

    #endregion

    #region Achievements

    /// <summary>
    /// Adds one step to this entry and unlocks it at its target. Completed entries are left
    /// unchanged.
    /// </summary>
    void IncrementAchievementProgress(AchievementInfo achievementInfo)
    {
        if (achievementInfo.completed)
            return;

        achievementInfo.progress++;

        if (achievementInfo.progress >= achievementInfo.target)
        {
            UnlockAchievement(achievementInfo);
        }
    }

    /// <summary>
    /// Adds one step to every incomplete entry of the given type, since several entries can share a
    /// type with different targets.
    /// </summary>
    void IncrementAchievementProgress(AchievementType achType)
    {
        for (int i = 0; i < achievementInfo.Count; i++)
        {
            if (achievementInfo[i].type == achType && achievementInfo[i].completed == false)
            {
                achievementInfo[i].progress++;

                if (achievementInfo[i].progress >= achievementInfo[i].target)
                {
                    UnlockAchievement(achievementInfo[i]);
                }
            }
        }
    }

    /// <summary>
    /// Adds value to each incomplete entry of the type, and progress is not clamped. For example, a
    /// target of 1000 with progress 900 and a value of 200 gives 1100, which unlocks the entry.
    /// </summary>
    void IncrementAchievementProgress(AchievementType achType, long value)
    {
        for (int i = 0; i < achievementInfo.Count; i++)
        {
            if (achievementInfo[i].type == achType && achievementInfo[i].completed == false)
            {
                achievementInfo[i].progress += value;

                if (achievementInfo[i].progress >= achievementInfo[i].target)
                {
                    UnlockAchievement(achievementInfo[i]);
                }
            }
        }
    }

    /// <summary>
    /// Marks the entry complete and reports its GPGS id. For a linked entry, every entry carrying
    /// either linked id is set to progress 1 and completed. Those others are not reported
    /// separately.
    /// </summary>
    void UnlockAchievement(AchievementInfo info)
    {
        if (info.completed)
            return;

        info.completed = true;
        GameServicesManager.instance.UnlockAchievement(info.GPGS_id);
        if (info.GPGS_id == HighDivingGpgsId || info.steam_id == FibonacciSteamId)
        {
            for (int i = 0; i < achievementInfo.Count; i++)
            {
                if (achievementInfo[i].GPGS_id == HighDivingGpgsId || achievementInfo[i].steam_id == FibonacciSteamId)
                {
                    achievementInfo[i].progress = 1;
                    achievementInfo[i].completed = true;
                }

            }
        }
    }

    void Save()
    {
        // Points the wrapper at the live list so the JSON holds current progress and keeps the
        // existingChecked flag.
        data.achievementInfo = achievementInfo;
        Singleton<SaveAndLoadProxy>.Instance.Save("AchievementData", JsonUtility.ToJson(data));
    }

    void Load()
    {
        string jsonData = Singleton<SaveAndLoadProxy>.Instance.Load("AchievementData");
        // With no save, a fresh wrapper adopts the inspector list, so the first Save stores it.
        if (string.IsNullOrEmpty(jsonData))
        {
            data = new AchievementData();
            data.achievementInfo = achievementInfo;
            return;
        }
        data = JsonUtility.FromJson<AchievementData>(jsonData);
        achievementInfo = data.achievementInfo;
    }

    void CheckExistingUserProgress()
    {
        // The flag reaches storage only with the next Save call made by an event handler.
        if (data.existingChecked)
            return;

        if (WorldManager.Instance == null)
            return;

        int amountTournamentsWon = 0;
        int amountTournamentsWonFirst = 0;
        int amountNotoriousWonFirst = 0;
        List<Spot> spots = WorldManager.Instance.GetAllSpots();
        for (int i = 0; i < spots.Count; i++)
        {
            Spot tmpSpot = spots[i];
            if (tmpSpot.spotType != SpotType.NotoriousSpot)
            {
                // Finishing positions 1 to 3 on a non-notorious spot count as a won tournament,
                // and position 1 also counts as a golden trophy. For example, positions 1, 3, 0
                // and 5 give 2 wins and 1 trophy. Position 0 is never counted.
                if (tmpSpot.data.finishedAtPosition > 0 &&
                    tmpSpot.data.finishedAtPosition < 4)
                {
                    amountTournamentsWon++;
                }

                if (tmpSpot.data.finishedAtPosition == 1)
                {
                    amountTournamentsWonFirst++;
                }
            }
            else
            {
                if (tmpSpot.data.finishedAtPosition == 1)
                {
                    amountNotoriousWonFirst++;
                }
            }
        }

        for (int i = 0; i < achievementInfo.Count; i++)
        {
            if (achievementInfo[i].type == AchievementType.CompleteTournamentX)
            {
                if (WorldManager.Instance.GetSpot(achievementInfo[i].spotId).data.finishedAtPosition == 1)
                {
                    IncrementAchievementProgress(achievementInfo[i]);
                }
            }
        }

        // The totals are added in one step each through the value overload, so several targets can
        // be crossed at once.
        IncrementAchievementProgress(AchievementType.BeatNotorious, amountNotoriousWonFirst);
        IncrementAchievementProgress(AchievementType.WinTournaments, amountTournamentsWon);
        IncrementAchievementProgress(AchievementType.WinGoldenTrophies, amountTournamentsWonFirst);

        data.existingChecked = true;
    }

    #endregion
}
