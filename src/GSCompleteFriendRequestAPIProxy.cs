/*
 * Accepts or declines a pending friend request by id, depending on a boolean in the arguments.
 * Each path logs its own backend event carrying the request id. It then completes the action with
 * true for accept or false for decline, so a listener can tell the outcome from the completion
 * data. Errors on either path fail the action with the error JSON.
 */
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class GSCompleteFriendRequestAPIProxy : IAPIProxy
{
	private List<string> _interestedActions = new List<string>() { "backendCompleteFriendRequest" };
	public List<string> interestedActions => _interestedActions;

	private int _instanceId;
	public int instanceId { get => _instanceId; set => _instanceId = value; }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args) {
        // Expects args[0] to be the request id string and args[1] a bool. Either cast throws if
        // the item is missing or of another type.
        string friendRequestId = (string)args[0];

        if ((bool) args[1])
        {
            AcceptRequest(actionName,friendRequestId);
        }
        else
        {
            DeclineRequest(actionName,friendRequestId);
        }
    }

    /// <summary>
    /// Both helpers take actionName so that the asynchronous callback reports against the same
    /// action that started the request.
    /// </summary>
    void AcceptRequest(string actionName, string friendRequestId)
    {
        new GameSparks.Api.Requests.LogEventRequest().
            SetEventKey("ACCEPT_FRIEND_REQUEST").
            SetEventAttribute("friendRequestId", friendRequestId).
            Send((response) => {
                if (!response.HasErrors) {
                    Debug.Log("Accepted friend request");
					APIManager.Instance.CompleteAPIAction(actionName, this, "", true);
                } else {
                    Debug.Log("Error accepting friend request");
					APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
                }
            });
    }

    void DeclineRequest(string actionName, string friendRequestId)
    {
        new GameSparks.Api.Requests.LogEventRequest().
            SetEventKey("DECLINE_FRIEND_REQUEST").
            SetEventAttribute("friendRequestId", friendRequestId).
            Send((response) => {
                if (!response.HasErrors) {
                    Debug.Log("Declined friend request");
                    APIManager.Instance.CompleteAPIAction(actionName, this, "", false);
                } else {
                    Debug.Log("Error declining friend request");
                    APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
                }
            });
    }

    public void Start() {

    }
}
