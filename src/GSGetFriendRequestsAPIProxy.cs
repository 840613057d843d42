/*
 * Lists pending friend requests, which the backend stores as challenges: either the ones the
 * player sent or the ones the player received. The args give the entry count, the challenge short
 * code and the state to filter by. Each challenge becomes FriendRequestItem entries: one per
 * challenged player for sent requests, or one for the challenger for received ones. A single list
 * of seen ids drops repeated records, and the result is completed together with the requested
 * state.
 */
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class GSGetFriendRequestsAPIProxy : IAPIProxy
{
	private List<string> _interestedActions = new List<string>() { "backendGetFriendRequests" };
	public List<string> interestedActions => _interestedActions;

	private int _instanceId;
	public int instanceId { get => _instanceId; set => _instanceId = value; }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args) {
        Debug.Log("GSGetFriendRequestsAPIProxy");
		// These casts throw if args has fewer than three items or if the types are not int, string
		// and string in that order.
		int entryCount = (int)args[0];
		string shortCode = (string) args[1];
		string state = (string)args[2];

        new GameSparks.Api.Requests.ListChallengeRequest().
            SetEntryCount(entryCount).
            SetShortCode(shortCode).
			SetState(state).
            Send( ( response ) => {
                      if ( !response.HasErrors ) {

                          List<FriendRequestItem> requestList = new List<FriendRequestItem>();

                          GSEnumerable<ListChallengeResponse._Challenge> challengeList = response.ChallengeInstances;

                          // This list is shared across all challenges in the response. A player id
                          // seen in an earlier challenge is also skipped in later ones, so the
                          // first occurrence wins.
                          List<string> friendbackup = new List<string>();//WORKAROUND Bug GameSparks, sometimes sends back same record twice

                          foreach (var challengeItem in challengeList) {
							  
							  // For requests the player issued, the other side is each entry in
							  // Challenged, so one challenge can produce several items.
							  if(state == FriendRequestState.ISSUED) 
							  {
							  	foreach (ListChallengeResponse._Challenge._PlayerDetail friendRequest in challengeItem.Challenged) {
                                //WORKAROUND Bug GameSparks, sometimes sends back same record twice
									if(friendbackup.IndexOf(friendRequest.Id) == -1)
									{
								  		Debug.Log("GSGetFriendRequestsAPIProxy; friend request sent to: "+friendRequest.Name+", id:"+friendRequest.Id);

								  		// Only the "FB" external id is copied into externalIds.
								  		string facebookId = friendRequest.ExternalIds.GetString("FB");

								  		requestList.Add(new FriendRequestItem
											{
									  		id = friendRequest.Id,
									  		challengeId = challengeItem.ChallengeId,
									  		displayName = friendRequest.Name,
									  		externalIds = new PlayerIds()
									  		{
										  		FB = facebookId
									  		}
								  		});

                                  		friendbackup.Add(friendRequest.Id);
                              		}
                              		else
                              		{
                                  		Debug.Log("<color=red>GSGetFriendRequestsAPIProxy; FOUND DUPLICATE FRIEND REQUEST SENT!</color> name:" + friendRequest.Name + ", id:" + friendRequest.Id);
                              		}
                            	}
							 }

                             // For received requests the other side is the challenger, which gives
                             // at most one item per challenge. A state that matches neither
                             // constant leaves the list empty.
                             if(state == FriendRequestState.RECEIVED)
                             {
								//WORKAROUND Bug GameSparks, sometimes sends back same record twice
									if(friendbackup.IndexOf(challengeItem.Challenger.Id) == -1)
                                	{
										Debug.Log("GSGetFriendRequestsAPIProxy; friend request from: "+challengeItem.Challenger.Name+", id:"+challengeItem.Challenger.Id);

                                		string facebookId = challengeItem.Challenger.ExternalIds.GetString("FB");

                                		requestList.Add(new FriendRequestItem
										{
									  		id = challengeItem.Challenger.Id,
									  		challengeId = challengeItem.ChallengeId,
									  		displayName = challengeItem.Challenger.Name,
									  		externalIds = new PlayerIds()
									  		{
										  		FB = facebookId
									  		}
								  		});

										friendbackup.Add(challengeItem.Challenger.Id);
                              		}
                              		else
                              		{
                                  		Debug.Log("<color=red>GSGetFriendRequestsAPIProxy; FOUND DUPLICATE FRIEND REQUEST RECEIVED!</color> name:" + challengeItem.Challenger.Name + ", id:" + challengeItem.Challenger.Id);
                              		}
							  }
						  }
                          // The state is returned along with the list so a listener can tell which
                          // kind of request list it received.
                          APIManager.Instance.CompleteAPIAction(actionName, this, "", state, requestList);
                          
                      } else {
						  APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
                      }
                  } );
    }

	public void Start() {

	}
}
