/*
 * Keeps the player's received and sent friend requests, declined request ids and own friend code
 * in step with the backend, and loads avatars for the listed players. Each Backend method hands a
 * named request to RequestManager. Results come back through APIManager's completion event into
 * one switch, which updates the stored state, raises the static events and often chains another
 * fetch. Scene loads and push notifications about requests also start fetches. Init must run
 * before any of this, because it is the only place the handlers are subscribed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FriendRequestManager : Singleton<FriendRequestManager>
{
    public static Action OnFriendCodeRetrieved;
    public static Action<bool> OnFriendRequestsUpdated;

    /// <summary>
    /// Both lists are replaced with new list objects on each fetch result, never changed in place,
    /// so a reference taken earlier keeps the old contents.
    /// </summary>
    private List<FriendRequestItem> m_FriendRequestsList = new List<FriendRequestItem>();
    private List<FriendRequestItem> m_SentRequestsList = new List<FriendRequestItem>();

    private string m_PlayerFriendCode;

    /// <summary>
    /// Holds FriendRequestItem objects waiting for an avatar. It is a non-generic queue, so each
    /// entry is cast back when dequeued.
    /// </summary>
    private Queue m_LoadFriendAvatarQueue = new Queue();

    /// <summary>
    /// Stays null until a declined-requests result arrives; IsRequestDeclined treats null as "not
    /// declined".
    /// </summary>
    private List<string> m_DeclinedFriendRequests;
    /// <summary>
    /// Counts sends that the backend answered with error code 100 through 103's third case (102). A
    /// later successful send resets it only while it is below 3.
    /// </summary>
    private int m_FailedFriendRequestsSend;

    public List<FriendRequestItem> FriendRequestsList
    {
        get { return m_FriendRequestsList; }
    }

    public List<FriendRequestItem> SentRequestsList
    {
        get { return m_SentRequestsList; }
    }

    public string PlayerFriendCode
    {
        get { return m_PlayerFriendCode; }
    }

    public List<string> DeclinedFriendRequests
    {
        get { return m_DeclinedFriendRequests; }
    }

    public int FailedFriendRequestsSend
    {
        get { return m_FailedFriendRequestsSend; }
    }
    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Subscribes to API results, scene loads and request notifications; until this is called,
    /// results and notifications are ignored.
    /// </summary>
    public void Init()
    {
        APIManager.OnAPIActionComplete += OnAPIActionComplete;
        APIManager.OnAPIActionFail += OnAPIActionFail;

        SceneManager.sceneLoaded += OnSceneLoaded;

        GSChallengeMessagesListenerAPIProxy.OnFriendRequestReceived += OnFriendRequestReceived;
        GSChallengeMessagesListenerAPIProxy.OnFriendRequestAccepted += OnFriendRequestAccepted;
        GSChallengeMessagesListenerAPIProxy.OnFriendRequestDeclined += OnFriendRequestDeclined;
        GSChallengeMessagesListenerAPIProxy.OnFriendRequestWithdrawn += OnFriendRequestWithdrawn;
    }

    /// <summary>
    /// Removes every subscription made in Init so static events do not keep calling a destroyed
    /// instance.
    /// </summary>
    public override void OnDestroy()
    {
        APIManager.OnAPIActionComplete -= OnAPIActionComplete;
        APIManager.OnAPIActionFail -= OnAPIActionFail;

        SceneManager.sceneLoaded -= OnSceneLoaded;

        GSChallengeMessagesListenerAPIProxy.OnFriendRequestReceived -= OnFriendRequestReceived;
        GSChallengeMessagesListenerAPIProxy.OnFriendRequestAccepted -= OnFriendRequestAccepted;
        GSChallengeMessagesListenerAPIProxy.OnFriendRequestDeclined -= OnFriendRequestDeclined;
        GSChallengeMessagesListenerAPIProxy.OnFriendRequestWithdrawn -= OnFriendRequestWithdrawn;
    }

    /// <summary>
    /// Send friend request
    /// </summary>
    /// <param name="friendId"></param>
    public void BackendSendFriendRequest(string friendId)
    {
        // Forced, so RequestManager's time interval is skipped, but authentication and a
        // registered interval for the name are still required.
        Singleton<RequestManager>.Instance.SendRequest("backendCreateFriendRequest", true, friendId);
    }

    /// <summary>
    /// Send friend request by code
    /// </summary>
    /// <param name="friendCode"></param>
    public void BackendSendFriendRequestByCode(string friendCode)
    {
        Singleton<RequestManager>.Instance.SendRequest("backendAddFriendByCode", true, friendCode);
    }

    /// <summary>
    /// Accept or decline a friend request
    /// </summary>
    /// <param name="friendRequestId"></param>
    public void BackendCompleteFriendRequest(string friendRequestId, bool accept)
    {
        Singleton<RequestManager>.Instance.SendRequest("backendCompleteFriendRequest", true, friendRequestId, accept);
    }

    /// <summary>
    /// Get Friend Requests
    /// </summary>
    /// <param name="shortCode"></param>
    public void BackendGetFriendRequests(bool forced, int entryCount, string shortCode, string state)
    {
        // The forced flag is passed through. Scene-load fetches pass false and can be held back by
        // the interval, while the refreshes after user actions and notifications pass true.
        Singleton<RequestManager>.Instance.SendRequest("backendGetFriendRequests", forced, entryCount, shortCode, state);
    }

    /// <summary>
    /// Get Friend Code
    /// </summary>
    /// <param name="friendId"></param>
    public void BackendGetFriendCode(string friendId)
    {
        Singleton<RequestManager>.Instance.SendRequest("backendGetFriendCode", true, friendId);
    }

    /// <summary>
    /// Withdraws a sent friend request
    /// </summary>
    /// <param name="friendRequestId"></param>
    public void BackendWithdrawFriendRequest(string friendRequestId)
    {
        Singleton<RequestManager>.Instance.SendRequest("backendWithdrawFriendRequest", true, friendRequestId);
    }

    /// <summary>
    /// Get Declined Friend Requests
    /// </summary>
    public void BackendGetDeclinedFriendRequests()
    {
        Singleton<RequestManager>.Instance.SendRequest("backendGetDeclinedFriendRequests", true);
    }

    /// <summary>
    /// Handles completions for every API action and reacts only to the friend-request names below.
    /// The args layout depends on the action.
    /// </summary>
    private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
        switch (actionName)
        {
            case "backendGetFriendCode":
                // The code is stored only when the result carries one; otherwise no event fires.
                if (args.Length > 0)
                {
                    m_PlayerFriendCode = (string)args[0];
                    if (OnFriendCodeRetrieved != null)
                    {
                        OnFriendCodeRetrieved.Invoke();
                    }
                }
                break;
            case "backendCompleteFriendRequest":
                // args[0] holds the accept flag. On accept the friend list is refetched by a
                // forced request so the new friend appears.
                if ((bool)args[0])
                {
                    Singleton<RequestManager>.Instance.SendRequest("backendGetSocialFriendlist", true);
                    GameEvents.GameActionDone("friendRequest_accepted");
                }
                else
                {
                    GameEvents.GameActionDone("friendRequest_denied");
                }
                // Either way the received list is refetched, since the completed request should no
                // longer be in it.
                BackendGetFriendRequests(true, 50, "FRIEND_REQUEST", FriendRequestState.RECEIVED);
                break;
            case "backendWithdrawFriendRequest":
                BackendGetFriendRequests(true, 50, "FRIEND_REQUEST", FriendRequestState.ISSUED);
                break;
            case "backendGetFriendRequests":
                // args[0] is the state and args[1] the list. The list is copied so later changes
                // to the proxy's list do not reach the stored one.
                List<FriendRequestItem> _leaderboardProxyItems = new List<FriendRequestItem>((List<FriendRequestItem>)args[1]);
                string _state = (string)args[0];
                if (_state == FriendRequestState.RECEIVED)
                {
                    // Every received item is queued for an avatar, including items whose avatar is
                    // already pooled. Those are resolved from the pool without a download.
                    m_FriendRequestsList = new List<FriendRequestItem>(_leaderboardProxyItems);
                    for (int i = 0; i < m_FriendRequestsList.Count; i++)
                    {
                        m_LoadFriendAvatarQueue.Enqueue(m_FriendRequestsList[i]);
                    }
                    // The message gets the count and the first requester's name, for example 3 and
                    // the name at index 0. It is skipped when the list is empty.
                    if (m_FriendRequestsList.Count > 0 && FriendManager.OnShowFriendsMessage != null)
                    {
                        FriendManager.OnShowFriendsMessage.Invoke(FriendInviteMessageType.FRIEND_INVITE_RECEIVED, m_FriendRequestsList.Count, m_FriendRequestsList[0].displayName);
                    }
                }
                else if (_state == FriendRequestState.ISSUED)
                {
                    m_SentRequestsList = new List<FriendRequestItem>(_leaderboardProxyItems);
                    for (int i = 0; i < m_SentRequestsList.Count; i++)
                    {
                        m_LoadFriendAvatarQueue.Enqueue(m_SentRequestsList[i]);
                    }
                }
                // Loading starts only after the queue has been filled. A result that arrives while
                // a download is still running starts a second chain over the same queue.
                LoadAvatarInQueue();
                if (OnFriendRequestsUpdated != null)
                {
                    // The flag always reflects the received list, even when this result updated
                    // the sent list.
                    OnFriendRequestsUpdated.Invoke(m_FriendRequestsList.Count > 0);
                }
                break;
            case "backendAddFriendByCode":
            case "backendCreateFriendRequest":
                // Both send actions share this handling. Error codes are found by substring in the
                // message, and the first match decides which text is shown.
                if (message.Contains("errorCode:100"))
                {
                    MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("ALREADY_FRIENDS").ToUpper(), LanguageManager.GetText("ALREADY_FRIENDS_CONTENT"));
                }else if (message.Contains("errorCode:101"))
                {
                    MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("FRIEND_REQUEST").ToUpper(), LanguageManager.GetText("ALREADY_SENT"));
                }
                else if (message.Contains("errorCode:102"))
                {
                    m_FailedFriendRequestsSend++;
                    MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("INVALID_FRIEND_ID").ToUpper(), LanguageManager.GetText("INVALID_FRIEND_ID_CONTENT"));
                }
                else if (message.Contains("errorCode:103"))
                {
                    MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("FRIEND_REQUEST").ToUpper(), LanguageManager.GetText("ALREADY_SENT_BY_FRIEND"));
                }
                else
                {
                    // Only when no listed error code is present is the send treated as a success;
                    // the sent list is then refetched so IsRequestSent sees the new request.
                    BackendGetFriendRequests(true, 50, "FRIEND_REQUEST", FriendRequestState.ISSUED);

                    // Example: at 2 failures a success resets the count to 0; at 3 or more it
                    // keeps its value.
                    if (m_FailedFriendRequestsSend < 3)
                    {
                        m_FailedFriendRequestsSend = 0;
                    }

                    MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("FRIEND_REQUEST").ToUpper(), LanguageManager.GetText("REQUEST_SENT"));
                    if (actionName == "backendAddFriendByCode")
                    {
                        GameEvents.GameActionDone("friendRequest_sentWithID");
                    }
                    else if (actionName == "backendCreateFriendRequest")
                    {
                        GameEvents.GameActionDone("friendRequest_sentWithAddFriend");
                    }
                }
                break;
            case "backendGetDeclinedFriendRequests":
                // The list from the result is stored as is, not copied.
                List<string> tempDeclinedRequestsList = (List<string>)args[0];
                m_DeclinedFriendRequests = tempDeclinedRequestsList;
                break;
        }
    }

    private void OnAPIActionFail(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Only this scene triggers the fetches. Both fetches use the same request name, so a
        // recent completion of either state can hold back both, since they are not forced.
        if (scene.name == "WorldSceneNewV3")
        {
            BackendGetFriendRequests(false, 50, "FRIEND_REQUEST", FriendRequestState.RECEIVED);
            BackendGetFriendRequests(false, 50, "FRIEND_REQUEST", FriendRequestState.ISSUED);
        }
    }

    /// <summary>
    /// A received request changes the incoming list, and a withdrawn one removes an entry from it,
    /// so both refresh the received list.
    /// </summary>
    private void OnFriendRequestReceived()
    {
        BackendGetFriendRequests(true, 50, "FRIEND_REQUEST", FriendRequestState.RECEIVED);
    }

    /// <summary>
    /// Acceptance or decline by the other player changes this player's sent list. Acceptance also
    /// refreshes the friend list.
    /// </summary>
    private void OnFriendRequestAccepted()
    {
        BackendGetFriendRequests(true, 50, "FRIEND_REQUEST", FriendRequestState.ISSUED);
        Singleton<FriendManager>.Instance.BackendGetSocialFriendlist(true);
    }

    private void OnFriendRequestDeclined()
    {
        BackendGetFriendRequests(true, 50, "FRIEND_REQUEST", FriendRequestState.ISSUED);
    }

    private void OnFriendRequestWithdrawn()
    {
        BackendGetFriendRequests(true, 50, "FRIEND_REQUEST", FriendRequestState.RECEIVED);
    }

    /// <summary>
    /// Downloads one avatar, sized by FriendManager's image width and height, from the item's FB
    /// external id.
    /// </summary>
    IEnumerator LoadAvatar(FriendRequestItem playerItem)
    {
        string friendImageUrl = "https://graph.facebook.com/" + playerItem.externalIds.FB + "/picture?type=square&width="+ Singleton<FriendManager>.Instance.ImageWidth + "&height="+ Singleton<FriendManager>.Instance.ImageHeight;
        WWW www = new WWW(friendImageUrl);

        yield return www;

        // On a download error the item keeps no avatar, but the chain still moves on to the next
        // entry.
        if (string.IsNullOrEmpty(www.error))
        {
            // The sprite covers the whole texture, with its pivot at the centre.
            Sprite tempSprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
            playerItem.facebookAvatar = tempSprite;

            string tempString = Convert.ToBase64String(playerItem.facebookAvatar.texture.EncodeToPNG());
            // The avatar is pooled under the item id together with a base64 PNG of its texture, so
            // later loads find it in the pool.
            AvatarPool.Instance.AddAvatarToPool(playerItem.id, playerItem.facebookAvatar, tempString);

            if (FriendManager.OnFriendAvatarLoaded != null)
                FriendManager.OnFriendAvatarLoaded.Invoke(playerItem.facebookAvatar, playerItem.id);
        }

        // Continues with the next queued item, so downloads in one chain run one at a time.
        LoadAvatarInQueue();
    }

    /// <summary>
    /// Does nothing on an empty queue. Pooled items are handled at once by recursion, so a run of
    /// pooled items is processed in one call until a download is needed.
    /// </summary>
    private void LoadAvatarInQueue()
    {
        if (m_LoadFriendAvatarQueue.Count > 0)
        {
            FriendRequestItem tempPlayerItem = (FriendRequestItem)m_LoadFriendAvatarQueue.Dequeue();
            if (AvatarPool.Instance.AvatarExistsInPool(tempPlayerItem.id))
            {
                tempPlayerItem.facebookAvatar = AvatarPool.Instance.RetrieveFacebookAvatarFromPool(tempPlayerItem.id);
                LoadAvatarInQueue();
            }
            else
            {
                StartCoroutine(LoadAvatar(tempPlayerItem));
            }
        }
    }

    public bool IsRequestDeclined(string friendId)
    {
        // Returns false until the declined list has been fetched.
        if(m_DeclinedFriendRequests != null && m_DeclinedFriendRequests.IndexOf(friendId) != -1)
        {
            return true;
        }
        return false;
    }

    public bool IsRequestSent(string friendId)
    {
        // Matches by item id against the last fetched sent list, so a send that has just succeeded
        // counts only after the refetch completes.
        if(m_SentRequestsList.Find(f => f.id == friendId) != null)
        {
            return true;
        }
        return false;
    }
}
