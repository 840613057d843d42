/*
 * Fetches the player's declined friend requests by sending a GameSparks LogEventRequest, then
 * returns the parsed list through APIManager. The response arrives asynchronously, so completion
 * or failure is reported from the Send callback rather than from ReportAction.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSparks;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class GSGetDeclinedFriendRequestsAPIProxy : IAPIProxy
{
    private List<string> _interestedActions = new List<string> {"backendGetDeclinedFriendRequests"};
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
        // Any routed action sends the same event key; actionName is only echoed back when
        // reporting.
        new LogEventRequest()
            .SetEventKey("GET_DECLINED_FRIEND_REQUESTS")
            .Send((response) => {

                if (!response.HasErrors)
                {
                    // ScriptData JSON is parsed with JsonUtility, so its field names must match
                    // DeclinedFriendRequests. The declinedRequests list becomes the completion
                    // payload.
                    DeclinedFriendRequests declinedFriendRequests = JsonUtility.FromJson<DeclinedFriendRequests>(response.ScriptData.JSON);

                    Debug.Log("declinedFriendRequests.friendIds.Count:" + declinedFriendRequests.declinedRequests.Count);

                    for (int i = 0; i < declinedFriendRequests.declinedRequests.Count; i++)
                    {
                        Debug.Log("declinedFriendRequests.friendIds[" + i + "]:" + declinedFriendRequests.declinedRequests[i]);
                    }

                    Singleton<APIManager>.Instance.CompleteAPIAction(actionName, this, "", declinedFriendRequests.declinedRequests);
                }
                else
                {
                    // On error, the errors JSON string becomes the failure message.
                    Singleton<APIManager>.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
                }
        });
    }

    public void Start()
    {
    }
}
