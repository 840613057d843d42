/*
 * Fetches the friend code of a given player id by logging a GET_FRIEND_CODE event. The response's
 * script data is parsed into PlayerFriendCode, and only its playerFriendCode value is passed to
 * APIManager on completion.
 */
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class GSGetFriendCodeAPIProxy : IAPIProxy
{
	private List<string> _interestedActions = new List<string>() { "backendGetFriendCode" };
	public List<string> interestedActions => _interestedActions;

	private int _instanceId;
	public int instanceId { get => _instanceId; set => _instanceId = value; }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args) {

		string playerId = (string) args[0];

        new GameSparks.Api.Requests.LogEventRequest().
            SetEventKey("GET_FRIEND_CODE").
			SetEventAttribute("FriendID", playerId).
            Send( ( response ) => {
                      if ( !response.HasErrors ) {

						  // JsonUtility fills fields by matching JSON keys to field names. If the
						  // script data has no playerFriendCode key, that field keeps its default
						  // value.
						  PlayerFriendCode roomItem = JsonUtility.FromJson<PlayerFriendCode>(response.ScriptData.JSON);

						  APIManager.Instance.CompleteAPIAction(actionName, this, "", roomItem.playerFriendCode);

                      } else {
						  APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
                      }
                  } );
    }

    public void Start() {

    }
}
