/*
 * Withdraws a friend request the player sent, identified by request id, by logging a
 * WITHDRAW_FRIEND_REQUEST event. On success it completes the action with no data; otherwise it
 * fails the action with the error JSON.
 */
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class GSWithdrawFriendRequestAPIProxy : IAPIProxy
{
	/// <summary>
	/// This is the one action name this proxy handles. ReportAction receives that name back and
	/// reports against it.
	/// </summary>
	private List<string> _interestedActions = new List<string>() { "backendWithdrawFriendRequest" };
	public List<string> interestedActions => _interestedActions;

	private int _instanceId;
	public int instanceId { get => _instanceId; set => _instanceId = value; }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args) {

        // The argument is read with "as", so a first argument that is not a string yields null
        // instead of an exception.
        string friendRequestId = args[0] as string;

        new GameSparks.Api.Requests.LogEventRequest().
            SetEventKey("WITHDRAW_FRIEND_REQUEST").
            SetEventAttribute("friendRequestId", friendRequestId).
            Send( ( response ) => {
                      if ( !response.HasErrors ) {
                          Debug.Log( "Withdrawn friend request" );
						  APIManager.Instance.CompleteAPIAction(actionName, this);
                      } else {
                          Debug.Log( "Error withdrawing friend request" );
						  APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
                      }
                  } );
    }

    public void Start()
    {

    }
}
