/*
 * Keeps a ranked list of rival players and the user's rank among them, saved through
 * SaveAndLoadProxy under "UserNotoriousPosition", where index 0 is the top of the list. The single
 * surviving instance persists across scene loads, numbers each rival by its list index, and
 * listens for status-symbol purchases and played matches. After either event it looks at the rival
 * directly above the user (index rank minus one), tests that rival's challenge requirement and
 * queues a personal message. Each message type is shown once per rival, tracked by saved keys.
 * Other code queries it for rival states, localized message text, laurel sprites and display
 * placements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotoriousList : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself, so this points at the only live
    /// list.
    /// </summary>
    public static NotoriousList Instance;

    public List<Sprite> laurels;
    public List<Sprite> smallLaurels;

    /// <summary>
    /// List order is the ranking. Init and Reset overwrite each entry's notoriousListPosition with
    /// its index, so values set in the inspector are replaced.
    /// </summary>
    [SerializeField]
    private List<NotoriousPlayer> _notoriousPlayers = null;

    /// <summary>
    /// Only REQUIREMENT_NEEDED and CHALLENGE lead to a queued message; the two result types return
    /// early in ShowMessage.
    /// </summary>
    public enum NotoriousMessageType
    {
        REQUIREMENT_NEEDED = 0,
        CHALLENGE = 1,
        CHALLENGE_USERLOST = 2,
        CHALLENGE_USERWON = 3
    }

    /// <summary>
    /// Standart Unity Funktion
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            // Init runs only on the surviving instance, so the event handlers are attached once.
            Init();
        }
        else
        {
            Destroy(gameObject);
        }

    }

    /// <summary>
    /// Standart Unity Funktion
    /// </summary>
    private void Update()
    {
    }

    public void Reset()
    {
        // Writes the same starting rank Init uses on a first run, then renumbers the rivals.
        UserNotoriousPosition = 10;

        for (int i = 0; i < _notoriousPlayers.Count; i++)
        {
            _notoriousPlayers[i].notoriousListPosition = i;
        }
    }

    /// <summary>
    /// Notorious Player gets automatically set when creating the NotoriousList.
    /// </summary>
    private void Init()
    {
        // Only a missing key gets the starting rank, so a saved rank survives restarts.
        if (!Singleton<SaveAndLoadProxy>.Instance.HasKey("UserNotoriousPosition"))
            UserNotoriousPosition = 10;

        for (int i = 0; i < _notoriousPlayers.Count; i++)
        {
            _notoriousPlayers[i].notoriousListPosition = i;
        }

        GameEvents.OnStatusSymbolBought += OnStatusSymbolBought;
        MatchManager.OnMatchPlayed += OnMatchPlayed;
    }

    void OnDestroy()
    {
        // A duplicate destroyed in Awake never subscribed, and removing a handler that was never
        // added leaves a C# event unchanged.
        GameEvents.OnStatusSymbolBought -= OnStatusSymbolBought;
        MatchManager.OnMatchPlayed -= OnMatchPlayed;
    }

    /// <summary>
    /// Triggered when the match is played and just before leaving the overlay
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnMatchPlayed(object sender, MatchResultEventArgs e)
    {
        // Handled one end-of-frame later, not inside the event call.
        StartCoroutine(OnMatchPlayedDelayed(e));
    }

    /// <summary>
    /// Triggered with delay by function OnMatchPlayed.
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    IEnumerator OnMatchPlayedDelayed(MatchResultEventArgs e)
    {
        yield return new WaitForEndOfFrame();

        // At rank 0 no rival is above the user, so there is nothing to offer.
        if (UserNotoriousPosition == 0) yield break;

        Spot playedSpot = MatchManager.Instance.CurrentSpot;

        // Winning a rival's spot gives the user that rival's rank. Example: user at 5 wins against
        // the rival at 4, the rank becomes 4, and the next target is GetPlayer(3).
        if (playedSpot.spotType == SpotType.NotoriousSpot)
        {
            NotoriousPlayer playedNotoriousPlayer = GetPlayer(e.matchResult.spotId);

            if (MatchManager.Instance.CheckMatchWon(playedSpot, e.matchResult.placeNumber))
            {
                ShowMessage(NotoriousMessageType.CHALLENGE_USERWON, playedNotoriousPlayer);

                UserNotoriousPosition = playedNotoriousPlayer.notoriousListPosition;

                // Beating the rival at 0 puts the user on top, with no one left to announce.
                if (UserNotoriousPosition == 0) yield break;

                NotoriousPlayer oldNotoriousPlayer = GetPlayer(UserNotoriousPosition - 1);

                if (IsChallengeRequirementFulfilled(oldNotoriousPlayer))
                {
                    ShowMessage(NotoriousMessageType.CHALLENGE, oldNotoriousPlayer);
                }
                else
                {
                    ShowMessage(NotoriousMessageType.REQUIREMENT_NEEDED, oldNotoriousPlayer);
                }
            }
            else
            {
                ShowMessage(NotoriousMessageType.CHALLENGE_USERLOST, playedNotoriousPlayer);
            }
        }
        else if (playedSpot.spotType != SpotType.DailyChallengeSpot)
        {
            if (MatchManager.Instance.CheckMatchWon(playedSpot, e.matchResult.placeNumber))
            {
                NotoriousPlayer notoriousPlayerAbove = GetPlayer(UserNotoriousPosition - 1);

                if (IsChallengeRequirementFulfilled(notoriousPlayerAbove) && !notoriousPlayerAbove.lockedByBeta)
                {
                    ShowMessage(NotoriousMessageType.CHALLENGE, notoriousPlayerAbove);
                }
                else if (!notoriousPlayerAbove.lockedByBeta)
                {
                    ShowMessage(NotoriousMessageType.REQUIREMENT_NEEDED, notoriousPlayerAbove);
                }
            }
        }
    }

    private void OnStatusSymbolBought(StatusSymbolInfo obj)
    {
        if (obj == null)
        {
            Debug.LogError("[NotoriousList.cs]  OnStatusSymbolBought(StatusSymbolInfo obj) obj == null");
            return;
        }

        // The rival above is at rank minus one, so rank 0 must stop here before GetPlayer(-1).
        if (UserNotoriousPosition == 0) return;

        NotoriousPlayer notoriousPlayer = GetPlayer(UserNotoriousPosition - 1);

        if (notoriousPlayer == null)
        {
            Debug.LogError("[NotoriousList.cs]  OnStatusSymbolBought(StatusSymbolInfo obj) notoriousPlayer == null");
            return;
        }

        // A purchase can only complete a requirement, so a false result shows nothing here.
        if (IsChallengeRequirementFulfilled(notoriousPlayer))
        {
            ShowMessage(NotoriousMessageType.CHALLENGE, notoriousPlayer);
        }
    }

    /// <summary>
    /// Message dedupe. Each type stores the rank of the last rival it was shown for, and a repeat
    /// for that rank returns early. Example: with LastNotoriousChallenge at 3, another CHALLENGE
    /// for rival 3 is dropped, while rival 2 is shown and stores 2.
    /// </summary>
    private void ShowMessage(NotoriousMessageType messageType, NotoriousPlayer notPlayer)
    {
        string messageKey = "";

        switch (messageType)
        {
            case NotoriousMessageType.REQUIREMENT_NEEDED:
                if (Singleton<SaveAndLoadProxy>.Instance.LoadInt("LastNotoriousRequirement", -1) == notPlayer.notoriousListPosition) return;
                messageKey = GetMessageKey(messageType, notPlayer);
                // The saved value changes before the message is queued, so a second trigger in the
                // same frame is already blocked.
                Singleton<SaveAndLoadProxy>.Instance.SaveInt("LastNotoriousRequirement", notPlayer.notoriousListPosition);
                break;
            case NotoriousMessageType.CHALLENGE:
                if (Singleton<SaveAndLoadProxy>.Instance.LoadInt("LastNotoriousChallenge", -1) == notPlayer.notoriousListPosition) return;
                messageKey = GetMessageKey(messageType, notPlayer);
                Singleton<SaveAndLoadProxy>.Instance.SaveInt("LastNotoriousChallenge", notPlayer.notoriousListPosition);
                break;
            case NotoriousMessageType.CHALLENGE_USERWON:
                return;
            case NotoriousMessageType.CHALLENGE_USERLOST:
                return;
        }

        // Both queued messages share the same two button actions, which open the list menu or
        // close the message; only the first button's label key differs.
        switch (messageType)
        {
            case NotoriousMessageType.REQUIREMENT_NEEDED:
                Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(
                    PersonalMessageType.Notorious, messageKey, notPlayer, "OPEN_LIST", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenNotoriousMenu], "CANCEL", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage], ""));
                break;
            case NotoriousMessageType.CHALLENGE:
                Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(
                    PersonalMessageType.Notorious, messageKey, notPlayer, "CHALLENGE", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenNotoriousMenu], "CANCEL", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage], ""));
                break;
        }
    }

    /// <summary>
    /// Builds the text key as a prefix plus the rival's rank, so CHALLENGE for rank 4 gives
    /// "NOTORIOUS_CHALLENGE_4". An enum value outside the four cases gives "".
    /// </summary>
    public string GetMessageKey(NotoriousMessageType messageType, NotoriousPlayer notPlayer)
    {
        switch (messageType)
        {
            case NotoriousMessageType.REQUIREMENT_NEEDED:
                return "NOTORIOUS_REQUIREMENT_" + notPlayer.notoriousListPosition;
            case NotoriousMessageType.CHALLENGE:
                return "NOTORIOUS_CHALLENGE_" + notPlayer.notoriousListPosition;
            case NotoriousMessageType.CHALLENGE_USERWON:
                return "NOTORIOUS_CHALLENGE_USERWON_" + notPlayer.notoriousListPosition;
            case NotoriousMessageType.CHALLENGE_USERLOST:
                return "NOTORIOUS_CHALLENGE_USERLOST_" + notPlayer.notoriousListPosition;
        }

        return "";
    }

    /// <summary>
    /// Returns text only for the rival directly above the user. When both saved keys match that
    /// rival, the challenge text wins over the requirement text. If no message was recorded for
    /// them, it returns "".
    /// </summary>
    public string GetLatestNotoriousMessage(int notPlayerIndex)
    {
        if (UserNotoriousPosition - 1 != notPlayerIndex)
            return "";

        string notMessageKey = "";
        NotoriousPlayer notPlayer = GetPlayer(notPlayerIndex);

        if (Singleton<SaveAndLoadProxy>.Instance.LoadInt("LastNotoriousChallenge", -1) == notPlayer.notoriousListPosition)
        {
            notMessageKey = GetMessageKey(NotoriousMessageType.CHALLENGE, notPlayer);
        }
        else if (Singleton<SaveAndLoadProxy>.Instance.LoadInt("LastNotoriousRequirement", -1) == notPlayer.notoriousListPosition)
        {
            notMessageKey = GetMessageKey(NotoriousMessageType.REQUIREMENT_NEEDED, notPlayer);
        }
        if (!string.IsNullOrEmpty(notMessageKey))
            return LanguageManager.GetText(notMessageKey);
        else
            return "";
    }

    /// <summary>
    /// Localizes the key from GetMessageKey through LanguageManager.
    /// </summary>
    public string GetMessage(NotoriousMessageType messageType, NotoriousPlayer notPlayer)
    {
        string messageKey = GetMessageKey(messageType, notPlayer);

        return LanguageManager.GetText(messageKey);
    }

    public string GetMessage(NotoriousMessageType messageType, int notPlayerIndex)
    {
        NotoriousPlayer notoriousPlayer = GetPlayer(notPlayerIndex);
        string messageKey = GetMessageKey(messageType, notoriousPlayer);

        return LanguageManager.GetText(messageKey);
    }

    /// <summary>
    /// Returns the Notorious Player list
    /// </summary>
    /// <returns></returns>
    public List<NotoriousPlayer> GetList()
    {
        return _notoriousPlayers;
    }

    public List<NotoriousPlayer> GetPlayerForMatch(MatchInfo matchInfo)
    {
        List<NotoriousPlayer> notoriousPlayers = new List<NotoriousPlayer>();

        return notoriousPlayers;
    }

    /// <summary>
    /// Returns the Notorious Player specified by the parameter
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public NotoriousPlayer GetPlayer(int index)
    {
        if (index < _notoriousPlayers.Count && index >= 0)
        {
            return _notoriousPlayers[index];
        }

        Debug.LogError("Error: Notorious player not found with index " + index);
        return null;
    }

    /// <summary>
    /// Linear search that returns the first rival with a matching spotId. It returns null without
    /// logging when none matches.
    /// </summary>
    public NotoriousPlayer GetPlayer(string spotId)
    {
        for (var i = 0; i < _notoriousPlayers.Count; i++)
        {
            if (_notoriousPlayers[i].spotId == spotId)
            {
                return _notoriousPlayers[i];
            }
        }
        return null;
    }

    public NotoriousPlayer GetPlayerAboveUser()
    {
        NotoriousPlayer notoriousPlayerAboveUser = null;

        // At position 0 there is no rival above the user, so this returns null.
        if (UserNotoriousPosition > 0)
            notoriousPlayerAboveUser = GetPlayer(UserNotoriousPosition - 1);

        return notoriousPlayerAboveUser;
    }

    /// <summary>
    /// True only when a rival sits above the user and that rival's requirement is met.
    /// </summary>
    public bool IsChallengeAvailable()
    {
        NotoriousPlayer notPlayerAboveUser = GetPlayerAboveUser();

        if (notPlayerAboveUser == null) return false;

        if (IsChallengeRequirementFulfilled(notPlayerAboveUser))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Not cached: each get and set goes straight to SaveAndLoadProxy, so separate reads within one
    /// method can see different values if something writes in between.
    /// </summary>
    public int UserNotoriousPosition
    {
        get
        {
            return Singleton<SaveAndLoadProxy>.Instance.LoadInt("UserNotoriousPosition");
        }
        set
        {
            Singleton<SaveAndLoadProxy>.Instance.SaveInt("UserNotoriousPosition", value);
        }
    }

    /// <summary>
    /// Index-based getters are zero-based; position-based ones subtract one, so position 1 maps to
    /// element 0 and position 0 is out of range.
    /// </summary>
    public Sprite GetLaurelForIndex(int index)
    {
        return laurels[index];
    }

    public Sprite GetLaurelForPosition(int position)
    {
        return laurels[position - 1];
    }

    public Sprite GetSmallLaurelForIndex(int index)
    {
        return smallLaurels[index];
    }

    public Sprite GetSmallLaurelForPosition(int position)
    {
        return smallLaurels[position - 1];
    }

    public NotoriousPlayerState GetPlayerState(string spotId)
    {
        return GetPlayerState(GetPlayer(spotId));
    }

    public NotoriousPlayerState GetPlayerState(int index)
    {
        return GetPlayerState(GetPlayer(index));
    }

    /// <summary>
    /// Example with the user at rank 5: the rival at 4 is AVAILABLE or NEXT_ON_THE_LIST depending
    /// on its requirement, rivals 0 to 3 are TOO_HIGH_ON_THE_LIST, and rank 5 and below are BEATEN.
    /// The rival at the user's own rank counts as beaten because a win takes over that rank.
    /// </summary>
    public NotoriousPlayerState GetPlayerState(NotoriousPlayer notoriousPlayer)
    {
        // If the notorious Player is null e.g. there are no NotoriousPlayers displayed
        if (notoriousPlayer == null)
            return NotoriousPlayerState.NEXT_ON_THE_LIST;

        int userNotoriousPosition = UserNotoriousPosition;

        if (notoriousPlayer.notoriousListPosition < userNotoriousPosition)
        {
            if (userNotoriousPosition - notoriousPlayer.notoriousListPosition == 1)
            {
                if (IsChallengeRequirementFulfilled(notoriousPlayer))
                {
                    return NotoriousPlayerState.AVAILABLE;
                }
                return NotoriousPlayerState.NEXT_ON_THE_LIST;
            }
            return NotoriousPlayerState.TOO_HIGH_ON_THE_LIST;
        }
        return NotoriousPlayerState.BEATEN;
    }

    /// <summary>
    /// Checks that the rival and the WorldManager and StatusSymbolManager instances exist, treats
    /// rivals at or below the user's rank and NONE requirements as met, and then tests the
    /// requirement type. Count-based cases return true as soon as the count reaches amount; the
    /// others set the flag returned at the end. Any type not handled below yields false.
    /// </summary>
    public bool IsChallengeRequirementFulfilled(NotoriousPlayer notoriousPlayer)
    {
        if (notoriousPlayer == null)
        {
            Debug.LogError("[NotoriousList.cs] IsChallengeRequirementFulfilled(NotoriousPlayer notoriousPlayer) notoriousPlayer == null");
            return false;
        }

        if (WorldManager.Instance == null)
        {
            Debug.LogError("[NotoriousList.cs] IsChallengeRequirementFulfilled(NotoriousPlayer notoriousPlayer) WorldManager.Instance == null");
            return false;
        }

        if (StatusSymbolManager.Instance == null)
        {
            Debug.LogError("[NotoriousList.cs] IsChallengeRequirementFulfilled(NotoriousPlayer notoriousPlayer) StatusSymbolManager.Instance == null");
            return false;
        }

        if (notoriousPlayer.notoriousListPosition >= UserNotoriousPosition)
        {
            return true;
        }

        if (notoriousPlayer.challengeRequirement.type == ChallengeRequirementType.NONE)
        {
            return true;
        }

        ChallengeRequirement challengeRequirement = notoriousPlayer.challengeRequirement;
        bool challengeRequirementFulfilled = false;
        Spot spot = null;
        ClusterID id = ClusterID.NONE;
        List<Spot> spots = null;

        switch (challengeRequirement.type)
        {
            case ChallengeRequirementType.GOLDEN_TROPHY_AMOUNT_PER_CLUSTER:
                // The requirement name must match a ClusterID member exactly, or Enum.Parse throws
                // an ArgumentException.
                id = (ClusterID)Enum.Parse(typeof(ClusterID), challengeRequirement.name);
                spots = WorldManager.Instance.GetCluster(id).GetSpots();

                int spotCount = 0;
                for (int j = 0; j < spots.Count; j++)
                {
                    spot = spots[j];
                    // Only first places count. Example: amount 3 with gold on two spots of the
                    // cluster stays false.
                    if (spot.data.finishedAtPosition == 1)
                    {
                        spotCount += 1;
                    }
                }

                if (spotCount >= challengeRequirement.amount)
                {
                    return true;
                }
                break;

            case ChallengeRequirementType.TROPHY_AMOUNT_PER_CLUSTER:
                id = (ClusterID)Enum.Parse(typeof(ClusterID), challengeRequirement.name);
                spots = WorldManager.Instance.GetCluster(id).GetSpots();

                int finishedSpots = 0;
                for (int j = 0; j < spots.Count; j++)
                {
                    spot = spots[j];
                    // Any completed spot counts here, whatever place it finished at.
                    if (spot.state == SpotState.Completed)
                    {
                        finishedSpots += 1;
                    }
                }

                if (finishedSpots >= challengeRequirement.amount)
                {
                    return true;
                }

                break;

            case ChallengeRequirementType.GOLDEN_TROPHY_AT_SPOT:
                string spotName = challengeRequirement.name;
                spot = WorldManager.Instance.GetSpot(spotName);
                // A spot that can be completed without gold accepts places 1 to 3; otherwise only
                // first place meets the requirement.
                if (MatchManager.Instance.CanCompleteMainSpotWithoutGold(spot))
                {
                    if (spot.data.finishedAtPosition >= 1 && spot.data.finishedAtPosition <= 3)
                    {
                        challengeRequirementFulfilled = true;
                    }
                }
                else
                {
                    if (spot.data.finishedAtPosition == 1)
                    {
                        challengeRequirementFulfilled = true;
                    }
                }
                break;

            case ChallengeRequirementType.STATUS_SYMBOL:
                // Check if user own the status symbol in name
                string statusSymbolName = challengeRequirement.name;
                if (StatusSymbolManager.Instance.UserOwnsItem(statusSymbolName))
                {
                    challengeRequirementFulfilled = true;
                }
                break;

            case ChallengeRequirementType.STATUS_SYMBOL_AMOUNT_PER_CATEGORY:
                // The name must match a StatusSymbolType member; each owned symbol of that type
                // counts once toward amount.
                StatusSymbolType type = (StatusSymbolType)Enum.Parse(typeof(StatusSymbolType), challengeRequirement.name);

                List<StatusSymbolInfo> statusSymbolInfos = StatusSymbolManager.Instance.GetStatusSymbolListByType(type);

                int statusSymbolCount = 0;
                
                for(int j = 0; j < statusSymbolInfos.Count;j++ )
                {
                    if (StatusSymbolManager.Instance.UserOwnsItem(statusSymbolInfos[j]))
                    {
                        statusSymbolCount +=1;
                    }
                }

                if (statusSymbolCount >= challengeRequirement.amount)
                {
                    return true;
                }

                break;
        }

        return challengeRequirementFulfilled;
    }

    /// <summary>
    /// Rivals at or below the user's rank move down one display slot because the user takes that
    /// slot. Example with the user at 3: rival 2 stays 2, rival 3 becomes 4 and rival 5 becomes 6.
    /// </summary>
    public int GetCurrentNotoriousPlayerPlacement(int playerPosition)
    {
        int userNotoriousPosition = UserNotoriousPosition;
        if (userNotoriousPosition == playerPosition ||
            userNotoriousPosition < playerPosition)
        {
            return playerPosition + 1;
        }

        return playerPosition;
    }

}
