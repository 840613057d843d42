/*
 * Sends a friend request to a player id by logging a CREATE_FRIEND_REQUEST event with an end time
 * ten years from now. On success the raw response JSON goes to APIManager; on failure the error
 * JSON does.
 */
using System;
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using System.Globalization;

public class GSSendFriendRequestAPIProxy : IAPIProxy
{
	private List<string> _interestedActions = new List<string>() { "backendCreateFriendRequest" };
	public List<string> interestedActions => _interestedActions;

	private int _instanceId;
	public int instanceId { get => _instanceId; set => _instanceId = value; }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args) {

        // The argument is read with "as", so a first argument that is not a string becomes null
        // instead of throwing.
        string friendId = args[0] as string;


        string endTime;
        DateTime dt = DateTime.Now;
        dt = dt.AddYears(10);
        endTime = dt.ToString("s", DateTimeFormatInfo.InvariantInfo);
        // The "s" format yields yyyy-MM-ddTHH:mm:ss. Cutting the last three characters removes
        // ":ss", and appending "Z" gives yyyy-MM-ddTHH:mmZ.
        endTime = (endTime.Substring(0, endTime.Length - 3)) + "Z";


        new GameSparks.Api.Requests.LogEventRequest().
            SetEventKey("CREATE_FRIEND_REQUEST").
            SetEventAttribute("friendId",friendId).
            SetEventAttribute("endTime",endTime).
            Send( ( response ) => {
                      if ( !response.HasErrors ) {
                          Debug.Log( "Created friend request" );
						  APIManager.Instance.CompleteAPIAction(actionName, this, response.JSONString);
                      } else {
                          Debug.Log( "Error creating friend request" );
						  APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
                      }
                  } );
    }

    public void Start() {

    }
}
