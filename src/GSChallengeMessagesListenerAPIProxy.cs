/*
 * Turns GameSparks challenge and script messages into static friend-request events that other code
 * can subscribe to. Start attaches one handler to each of four GameSparks message listeners. Each
 * handler logs the message summary and invokes its Action only when it has subscribers, since
 * invoking a null delegate would throw. It handles no routed actions.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using GameSparks;
using GameSparks.Api;
using GameSparks.Core;
using GameSparks.Api.Messages;

public class GSChallengeMessagesListenerAPIProxy : IAPIProxy
{
    /// <summary>
    /// These are static, so subscribers are shared by every instance and outlive it. Assigning with
    /// = instead of += replaces earlier subscribers.
    /// </summary>
    public static Action OnFriendRequestReceived;
    public static Action OnFriendRequestWithdrawn;
    public static Action OnFriendRequestAccepted;
    public static Action OnFriendRequestDeclined;

    private const string FRIEND_REQUEST_ACCEPTED_MESSAGE = "FriendRequestAccepted";

    private List<string> _interestedActions = new List<string>();
    private int _instanceId;

    public List<string> interestedActions
    {
        get { return _interestedActions; }
    }

    public int instanceId
    {
        get { return _instanceId; }
        set
        {
            _instanceId = value;
        }
    }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
    }

    /// <summary>
    /// Calling Start more than once attaches the handlers again, and each event is then raised once
    /// per attachment.
    /// </summary>
    public void Start()
    {
        ChallengeIssuedMessage.Listener += ChallengeIssuedListener;
        ChallengeDeclinedMessage.Listener += ChallengeDeclinedListener;
        ChallengeWithdrawnMessage.Listener += ChallengeWithdrawnListener;
        ScriptMessage.Listener += ScriptMessagesListener;
    }

    /// <summary>
    /// Issued challenges are reported as received friend requests.
    /// </summary>
    private void ChallengeIssuedListener(ChallengeIssuedMessage message)
    {
        Debug.Log("ChallengeIssuedListener; message.summary:" + message.Summary);

        if(OnFriendRequestReceived != null)
        {
            OnFriendRequestReceived();
        }
    }

    private void ChallengeDeclinedListener(ChallengeDeclinedMessage message)
    {
        Debug.Log("ChallengeDeclinedListener; message.summary:" + message.Summary);

        if (OnFriendRequestDeclined != null)
        {
            OnFriendRequestDeclined();
        }
    }

    private void ChallengeWithdrawnListener(ChallengeWithdrawnMessage message)
    {
        Debug.Log("ChallengeWithdrawnListener; message.summary:" + message.Summary);

        if (OnFriendRequestWithdrawn != null)
        {
            OnFriendRequestWithdrawn();
        }
    }

    private void ScriptMessagesListener(ScriptMessage message)
    {
        Debug.Log("ScriptMessagesListener; message.summary:" + message.Summary);
        
        // Every script message raises OnFriendRequestWithdrawn before its extension code is
        // examined.
        if (OnFriendRequestWithdrawn != null)
        {
            OnFriendRequestWithdrawn();
        }

        string extCode = message.ExtCode;

        // Only an ExtCode equal to FriendRequestAccepted also raises OnFriendRequestAccepted;
        // other codes end here.
        if(extCode == FRIEND_REQUEST_ACCEPTED_MESSAGE)
        {
            if (OnFriendRequestAccepted != null)
            {
                OnFriendRequestAccepted();
            }
        }
    }
}
