/*
 * Saves the player's profile to the backend as a single SAVE_PLAYER event. It reads chips,
 * tickets, level, statistics, avatar, notorious ranking and the DeltaDNA user id from their
 * singletons and picks the last played match. It then completes or fails the action depending on
 * the response.
 */
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class GSSavePlayerAPIProxy : IAPIProxy 
{
	private List<string> _interestedActions = new List<string>() {"backendSaveProfile"};
	public List<string> interestedActions => _interestedActions;

	private int _instanceId;
	public int instanceId { get => _instanceId; set => _instanceId = value; }

    private int trophyGoldCount;
	private int trophySilverCount;
	private int trophyBronzeCount;

	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
		// The last played match is chosen in this order: the last played spot if set; otherwise
		// the last tournament's spot id, unless that id contains "DAILYCHALLENGE"; otherwise
		// "MIAMI". For example, a daily challenge tournament with no spot set saves "MIAMI".
		string lastPlayedMatch;

        if(!string.IsNullOrEmpty(TournamentManager.Instance.LastPlayedSpot))
		{
			lastPlayedMatch = TournamentManager.Instance.LastPlayedSpot;
		}
		else if(TournamentManager.Instance.LastPlayedTournament != null && !TournamentManager.Instance.LastPlayedTournament.spotId.Contains("DAILYCHALLENGE"))
		{
			lastPlayedMatch = TournamentManager.Instance.LastPlayedTournament.spotId;
		}
		else
		{
			lastPlayedMatch = "MIAMI";
		}

		// Backend data handling
		GSRequestData statsJSON = new GSRequestData(JsonUtility.ToJson(Statistics.Instance.data));

		// The statistics were serialized with JsonUtility and wrapped in GSRequestData, so STATS
		// is sent as structured data along with the scalar attributes.
		new GameSparks.Api.Requests.LogEventRequest()
    		.SetEventKey("SAVE_PLAYER")
			.SetEventAttribute("CHIPS",PlayerManager.Instance.UserChips)
			.SetEventAttribute("TICKETS",PlayerManager.Instance.UserTickets)
			.SetEventAttribute("LEVEL",LevelManager.Instance.GetUserLevel())
			.SetEventAttribute("STATS", statsJSON)
			.SetEventAttribute("LASTPLAYEDMATCH",lastPlayedMatch)
			.SetEventAttribute("DDNAID",DeltaDNA.DDNA.Instance.UserID)
			.SetEventAttribute("AVATAR",PlayerManager.Instance.UserInfo.AvatarName)
            .SetEventAttribute("NOTORIOUSRANKING",NotoriousList.Instance.UserNotoriousPosition)
    		.Send((response) => {
    		    if (!response.HasErrors) {
    		        Debug.Log("Player Saved To GameSparks...");
					APIManager.Instance.CompleteAPIAction(actionName, this);
    		    } else {
    		        Debug.Log("Error Saving Player Data...");
					APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
    		    }
    		});
    }

    public void Start() {

    }
}
