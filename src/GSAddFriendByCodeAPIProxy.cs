/*
 * Sends a friend request identified by a friend code. It logs an ADD_FRIEND_BY_CODE event that
 * carries the code and an end time ten years from now. On success the raw response JSON goes to
 * APIManager; on failure the error JSON does.
 */
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using System.Globalization;
using System;

public class GSAddFriendByCodeAPIProxy : IAPIProxy 
{
	private List<string> _interestedActions = new List<string>() { "backendAddFriendByCode" };
	public List<string> interestedActions => _interestedActions;

	private int _instanceId;
	public int instanceId { get => _instanceId; set => _instanceId = value; }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args) {

        // The argument is read with "as", so a first argument that is not a string becomes null
        // instead of throwing.
        string friendCode = args[0] as string;

        string endTime;
        DateTime dt = DateTime.Now;
        dt = dt.AddYears(10);
        endTime = dt.ToString("s", DateTimeFormatInfo.InvariantInfo);
        // The "s" format gives yyyy-MM-ddTHH:mm:ss. Dropping the last three characters removes
        // ":ss", and appending "Z" leaves yyyy-MM-ddTHH:mmZ.
        endTime = (endTime.Substring(0, endTime.Length - 3)) + "Z";

        new GameSparks.Api.Requests.LogEventRequest().
            SetEventKey("ADD_FRIEND_BY_CODE").
            SetEventAttribute("FriendCode", friendCode).
            SetEventAttribute("EndTime", endTime).
            Send( ( response ) => {
                      if ( !response.HasErrors ) {
                          Debug.Log( "Created friend request by code" );
						  APIManager.Instance.CompleteAPIAction(actionName, this, response.JSONString);
                      } else {
                          Debug.Log( "Error creating friend request by code" );
						  APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
                      }
                  } );
    }

    public void Start() {

    }
}
