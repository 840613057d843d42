/*
 * Static event hub shared by the game's systems. Each event is a public static delegate field, and
 * most have a static raiser method that invokes it only when it has subscribers, so raising an
 * event nobody listens to does nothing. Publishers call the raisers; for example, CouponManager
 * calls Source and CanPlayQueuedReputationAnimations. Subscribers such as Statistics add handlers
 * in Start and remove them in OnDestroy. No state is kept beyond the delegate lists, and handlers
 * run synchronously on the caller's thread in the order they subscribed.
 */
using GameSparks.Api.Responses;
using IxdeTo.PokerWorld.Chests;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameEvents
{
    /// <summary>
    /// These are plain delegate fields rather than events. Use += and -= to add or remove a single
    /// handler, because = replaces every existing subscriber, and any class can also invoke a field
    /// directly.
    /// </summary>
    public static Action<UserInfo> OnSetUserInfoManual;
    /// <summary>
    /// Chip values are long, ticket values int and reputation values float, matching the parameters
    /// of the raisers below.
    /// </summary>
    public static Action<long, long> OnUserChipsChanged;
    public static Action<int, int> OnUserTicketsChanged;
    public static Action<float, float> OnUserReputationChanged;
    public static Action<Sprite> OnUserAvatarChanged;
    public static Action<int> OnUserLevelUp;

    public static Action<MatchInfo> OnTournamentStart;
    /// <summary>
    /// The Tournament events differ in their integer arguments: Completed carries a count of
    /// matches completed, Lost a place number, and Finished both a count and a place.
    /// </summary>
    public static Action<MatchInfo, int> OnTournamentEnd;
    public static Action<MatchInfo, int> OnTournamentCompleted;
    public static Action<MatchInfo, int> OnTournamentLost;
    public static Action<MatchInfo, int, int> OnTournamentFinished;
    public static Action<bool> OnInternetConnection;
    public static Action OnGameDeactivated;
    public static Action<int> OnGameActivated;
    public static Action OnClusterAnimationCompleted;

    public static Action<StatusSymbolInfo> OnStatusSymbolBought;
    public static Action<HandValue> OnUserHandWon;
    public static Action<HandValue> OnUserHandDefeated;
    public static Action OnUserWonRound;
    public static Action<bool> OnUserHandPlayed;
    public static Action OnUserAllin;
    public static Action OnUserBustedPlayer;
    public static Action<long> OnUserPotWon;
    public static Action<int> OnUserChipsWon;
    public static Action<int> OnUserTicketsWon;
    public static Action<int> OnUserReputationWon;
    public static Action<int> OnBustedPlayer;
    public static Action OnPlayerIsOnFire;
    public static Action OnPlayerIsBigStackBully;
    public static Action OnSaveDataFound;

    /// <summary>
    /// Sink and Source use named delegate types rather than Action, so handlers see the parameter
    /// names sinkType or sourceType, gameCurrency and amount.
    /// </summary>
    public delegate void SinkDelegate(SinkType sinkType, ShopProductCurrencyType gameCurrency, int amount);
    public static SinkDelegate OnSink;
    public delegate void SourceDelegate(SourceType sourceType, ShopProductCurrencyType gameCurrency, int amount);
    public static SourceDelegate OnSource;
    public static Action OnLikeUs;
    public static Action OnRateUs;
    public static Action OnShare;
    public static Action<long> OnFreeChipsEarned;
    public static Action OnBust3;
    public static Action OnBluff4;

    /// <summary>
    /// Card events pass List instances, so a handler that changes the list changes what later
    /// handlers and the caller see.
    /// </summary>
    public static Action<List<CardInfo>> OnDealUserCards;
    public static Action<List<CardInfo>, HandValue, List<CardInfo>> OnWinHand;

    public static Action<string> OnMenuShown;
    public static Action<string> OnShopShown;

    public static Action<string, string> IAPBought;



    public static Action OnEscapeClicked;
    public static Action<SettingsData> OnSettingsUpdated;

    public static Action<ObjectiveData> OnObjectiveStarted;
    public static Action<ObjectiveData> OnObjectiveCompleted;
    public static Action<ObjectiveData> OnObjectiveFailed;

    public static Action OnOutOfObjectives;

    public static Action<InventoryItem> OnItemAdded;
    public static Action<InventoryItem> OnItemRemoved;

    public static Action<Chest, string> OnChestOpened;

    public static Action<List<int>> OnBlackjackEndRound;

    public static Action<string> OnGameActionDone;
    public static Action<string> OnButtonClicked;
    public static Action<bool> OnHamburgerMenuActiveStateChanged;
    public static Action<string> OnLogError;

    public static Action<ShopProductCurrencyType, bool> OnShopAlertActiveStateChanged;
    public static Action OnOfferAddedToShop;
    public static Action OnLevelUpAnimationCompleted;
    public static Action OnFullLevelAnimationCompleted;
    public static Action OnCanPlayQueuedReputationAnimations;

    /// <summary>
    /// The private constructor means the class is never instantiated; only its static members are
    /// used.
    /// </summary>
    private GameEvents()
    {

    }

    /// <summary>
    /// Each raiser reads the field once for the null check and again to invoke it. A handler that
    /// throws stops the remaining handlers, and the exception reaches the caller.
    /// </summary>
    public static void LevelUpAnimationCompleted()
    {
        if (OnLevelUpAnimationCompleted != null)
        {
            OnLevelUpAnimationCompleted();
        }
    }

    public static void FullLevelAnimationCompleted()
    {
        if (OnFullLevelAnimationCompleted != null)
        {
            OnFullLevelAnimationCompleted();
        }
    }

    /// <summary>
    /// CouponManager raises this right after adding reputation from a coupon and spawning its
    /// particles.
    /// </summary>
    public static void CanPlayQueuedReputationAnimations()
    {
        if (OnCanPlayQueuedReputationAnimations != null)
        {
            OnCanPlayQueuedReputationAnimations();
        }
    }


    public static void SetUserInfoManual(UserInfo userInfo)
    {
        if(OnSetUserInfoManual != null)
        {
            OnSetUserInfoManual(userInfo);
        }
    }

    /// <summary>
    /// Passes both the old and the new total so listeners can work out the change; for example,
    /// 1000 then 1500 means 500 chips gained.
    /// </summary>
    public static void UserChipsChanged(long before, long current)
    {
        if (OnUserChipsChanged != null)
        {
            OnUserChipsChanged(before, current);
        }
    }

    /// <summary>
    /// Same pattern as UserChipsChanged, but with int ticket totals.
    /// </summary>
    public static void UserTicketsChanged(int before, int current)
    {
        if (OnUserTicketsChanged != null)
        {
            OnUserTicketsChanged(before, current);
        }
    }

    /// <summary>
    /// Reputation totals are floats, so the change a listener derives can be fractional.
    /// </summary>
    public static void UserReputationChanged(float before, float current)
    {
        if (OnUserReputationChanged != null)
        {
            OnUserReputationChanged(before, current);
        }
    }

    public static void UserAvatarChanged(Sprite avatar)
    {
        if (OnUserAvatarChanged != null)
        {
            OnUserAvatarChanged(avatar);
        }
    }

    public static void UserLevelUp(int level)
    {
        if (OnUserLevelUp != null)
        {
            OnUserLevelUp(level);
        }
    }



    public static void TournamentStarted(MatchInfo matchInfo)
    {
        if (OnTournamentStart != null)
        {
            OnTournamentStart(matchInfo);
        }
    }

    /// <summary>
    /// Statistics ignores both arguments and counts a win by the current spot's type, as a daily
    /// challenge or a match.
    /// </summary>
    public static void TournamentCompleted(MatchInfo matchInfo, int amountMatchesCompleted)
    {
        if (OnTournamentCompleted != null)
        {
            OnTournamentCompleted(matchInfo, amountMatchesCompleted);
        }
    }

    public static void TournamentLost(MatchInfo matchInfo, int placeNumber)
    {
        if (OnTournamentLost != null)
        {
            OnTournamentLost(matchInfo, placeNumber);
        }
    }

    /// <summary>
    /// Statistics counts every call as one tournament played, with daily challenge spots counted
    /// separately.
    /// </summary>
    public static void TournamentFinished(MatchInfo matchInfo, int amountMatchesFinished, int placeFinished)
    {
        if (OnTournamentFinished != null)
        {
            OnTournamentFinished(matchInfo, amountMatchesFinished, placeFinished);
        }
    }

    public static void StatusSymbolBought(StatusSymbolInfo statusSymbol)
    {
        if (OnStatusSymbolBought != null)
        {
            OnStatusSymbolBought(statusSymbol);
        }
    }

    /// <summary>
    /// Statistics counts each call as one hand won.
    /// </summary>
    public static void UserWonRound()
    {
        if(OnUserWonRound != null)
        {
            OnUserWonRound();
        }
    }

    /// <summary>
    /// Statistics keeps the highest HandValue seen, compared as an int.
    /// </summary>
    public static void UserHandWon(HandValue handValue)
    {
        if(OnUserHandWon != null)
        {
            OnUserHandWon(handValue);
        }
    }

    public static void UserHandDefeated(HandValue handValue)
    {
        if (OnUserHandDefeated != null)
        {
            OnUserHandDefeated(handValue);
        }
    }

    /// <summary>
    /// Statistics counts each call as a hand played, whether or not userFolded is true.
    /// </summary>
    public static void UserHandPlayed(bool userFolded)
    {
        if(OnUserHandPlayed != null)
        {
            OnUserHandPlayed(userFolded);
        }
    }

    public static void UserAllin()
    {
        if (OnUserAllin != null)
        {
            OnUserAllin();
        }
    }

    /// <summary>
    /// Statistics increments its playerBusted counter once per call.
    /// </summary>
    public static void UserBustedPlayer()
    {
        if (OnUserBustedPlayer != null)
        {
            OnUserBustedPlayer();
        }
    }

    public static void UserChipsWon(int amount)
    {
        if(OnUserChipsWon != null)
        {
            OnUserChipsWon(amount);
        }
    }

    /// <summary>
    /// potAmount is a long; Statistics stores the largest pot seen as an int.
    /// </summary>
    public static void UserPotWon(long potAmount)
    {
        if(OnUserPotWon != null)
        {
            OnUserPotWon(potAmount);
        }
    }

    public static void UserTicketsWon(int amount)
    {
        if (OnUserTicketsWon != null)
        {
            OnUserTicketsWon(amount);
        }
    }

    public static void UserReputationWon(int amount)
    {
        if(OnUserReputationWon != null)
        {
            OnUserReputationWon(amount);
        }
    }

    public static void BustedPlayer(int amount)
    {
        if(OnBustedPlayer != null)
        {
            OnBustedPlayer(amount);
        }
    }

    public static void PlayerIsOnFire()
    {
        if(OnPlayerIsOnFire != null)
        {
            OnPlayerIsOnFire();
        }
    }

    public static void PlayerIsBigStackBully()
    {
        if(OnPlayerIsBigStackBully != null)
        {
            OnPlayerIsBigStackBully();
        }
    }

    /// <summary>
    /// Takes no arguments, so listeners must read any save data themselves.
    /// </summary>
    public static void SaveDataFound()
    {
        if(OnSaveDataFound != null)
        {
            OnSaveDataFound();
        }
    }

    /// <summary>
    /// durationInactive is passed through unchanged, with no unit conversion here.
    /// </summary>
    public static void GameActivated(int durationInactive)
    {
        if (OnGameActivated != null)
        {
            OnGameActivated(durationInactive);
        }
    }

    public static void GameDeactivated()
    {
        if (OnGameDeactivated != null)
        {
            OnGameDeactivated();
        }
    }

    /// <summary>
    /// Sink and Source omit braces but follow the same null-checked pattern as the other raisers.
    /// </summary>
    public static void Sink(SinkType sinkType, ShopProductCurrencyType gameCurrency, int amount)
    {
        if (OnSink != null)
            OnSink(sinkType, gameCurrency, amount);
    }

    /// <summary>
    /// CouponManager calls this with SourceType.COUPON and the reward value cast to int.
    /// </summary>
    public static void Source(SourceType sourceType, ShopProductCurrencyType gameCurrency, int amount)
    {
        if (OnSource != null)
            OnSource(sourceType, gameCurrency, amount);
    }
    
    public static void LikedUs()
    {
        if (OnLikeUs != null)
        {
            OnLikeUs();
        }
    }
    public static void RatedUs()
    {
        if (OnRateUs != null)
        {
            OnRateUs();
        }
    }

    public static void Shared()
    {
        if(OnShare != null)
        {
            OnShare();
        }
    }

    /// <summary>
    /// The chip amount is a long, like the other chip values in this class.
    /// </summary>
    public static void FreeChipsEarned(long chips)
    {
        if(OnFreeChipsEarned != null)
        {
            OnFreeChipsEarned(chips);
        }
    }

    public static void Bust3()
    {
        if(OnBust3 != null)
        {
            OnBust3();
        }
    }

    public static void Bluff4()
    {
        if(OnBluff4 != null)
        {
            OnBluff4();
        }
    }

    public static void DealUserCards(List<CardInfo> cards)
    {
        if(OnDealUserCards != null)
        {
            OnDealUserCards(cards);
        }
    }

    /// <summary>
    /// Passes three arguments: two card lists and the HandValue between them, in the order the
    /// OnWinHand field declares.
    /// </summary>
    public static void WinHand(List<CardInfo> cards, HandValue handValue, List<CardInfo> handCards)
    {
        if(OnWinHand != null)
        {
            OnWinHand(cards, handValue, handCards);
        }
    }

    /// <summary>
    /// The argument is passed through as given, so listeners must agree on the menu names used.
    /// </summary>
    public static void ShownMenu(string menu)
    {
        if(OnMenuShown != null)
        {
            OnMenuShown(menu);

        }
    }

    /// <summary>
    /// The from argument is passed through as given.
    /// </summary>
    public static void ShownShop(string from)
    {
        if(OnShopShown != null)
        {
            OnShopShown(from);

        }
    }

    public static void EscapeClicked()
    {
        if(OnEscapeClicked != null)
        {
            OnEscapeClicked();
        }
    }

    public static void SettingsUpdated(SettingsData data)
    {
        if(OnSettingsUpdated != null)
        {
            OnSettingsUpdated(data);
        }
    }

    /// <summary>
    /// Statistics increments objectivesStarted, saves, and then reports the objective to
    /// ObjectivesManager.
    /// </summary>
    public static void ObjectiveStarted(ObjectiveData data)
    {
        if (OnObjectiveStarted != null)
        {
            OnObjectiveStarted(data);
        }
    }

    /// <summary>
    /// Statistics increments objectivesCompleted and saves before reporting to ObjectivesManager.
    /// </summary>
    public static void ObjectiveCompleted(ObjectiveData data)
    {
        if (OnObjectiveCompleted != null)
        {
            OnObjectiveCompleted(data);
        }
    }

    /// <summary>
    /// Statistics increments objectivesFailed and saves before reporting to ObjectivesManager.
    /// </summary>
    public static void ObjectiveFailed(ObjectiveData data)
    {
        if (OnObjectiveFailed != null)
        {
            OnObjectiveFailed(data);
        }
    }

    public static void OutOfObjectives()
    {
        if (OnOutOfObjectives != null)
            OnOutOfObjectives();
    }

    /// <summary>
    /// Each list entry is one hand's result; Statistics reads -1 as lost, 0 as tied and 1 as won.
    /// </summary>
    public static void BlackjackEndRound(List<int> results)
    {
        if(OnBlackjackEndRound != null)
        {
            OnBlackjackEndRound(results);
        }
    }

    public static void GameActionDone(string actionName)
    {
        if(OnGameActionDone != null)
        {
            OnGameActionDone(actionName);
        }
    }

    public static void ButtonClicked(string buttonName)
    {
        if(OnButtonClicked != null)
        {
            OnButtonClicked(buttonName);
        }
    }

    public static void HamburgerMenuActiveStateChanged(bool active)
    {
        if(OnHamburgerMenuActiveStateChanged != null)
        {
            OnHamburgerMenuActiveStateChanged(active);
        }
    }

    /// <summary>
    /// The error text is passed as given; nothing is logged here unless a listener does it.
    /// </summary>
    public static void LogError(string error)
    {
        if(OnLogError != null)
        {
            OnLogError(error);
        }
    }

    /// <summary>
    /// The raiser's name differs from its field: it raises OnShopAlertActiveStateChanged with the
    /// currency type and the new state.
    /// </summary>
    public static void SetShopAlertActiveState(ShopProductCurrencyType type, bool state)
    {
        if(OnShopAlertActiveStateChanged != null)
        {
            OnShopAlertActiveStateChanged(type, state);
        }
    }

    /// <summary>
    /// Takes no arguments, so listeners must look up the shop themselves to see what was added.
    /// </summary>
    public static void OfferAddedToShop()
    {
        if(OnOfferAddedToShop != null)
        {
            OnOfferAddedToShop();
        }
    }
}
