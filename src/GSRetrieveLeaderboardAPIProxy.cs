/*
 * Fetches leaderboard entries for a short code, across all players or only the player's friends
 * depending on the social flag. The response JSON is parsed into GSLeaderboardData and completed
 * together with the short code, so listeners can tell which board the data belongs to.
 */
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class GSRetrieveLeaderboardAPIProxy : IAPIProxy 
{
	private List<string> _interestedActions = new List<string>() { "backendRetrieveLeaderboard" };
	public List<string> interestedActions => _interestedActions;

	private int _instanceId;
	public int instanceId { get => _instanceId; set => _instanceId = value; }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
		// The args are the maximum number of entries (int), whether to limit to friends (bool) and
		// the leaderboard short code (string), in that order.
		int maxResults = (int)args[0];
		bool isOwnFriends = (bool)args[1];
		string leaderboardShortCode = (string)args[2];

		new GameSparks.Api.Requests.LeaderboardDataRequest()
    		.SetEntryCount(maxResults)
    		.SetLeaderboardShortCode(leaderboardShortCode)
    		.SetSocial(isOwnFriends)
    		.Send((response) => {
    		    if (!response.HasErrors) {

                    string replacedJSON;
                    // JsonUtility matches JSON keys to field names, and a hyphenated key cannot be
                    // a C# field name. So "LAST-LEVEL" is renamed to "lastLevel" everywhere in the
                    // text before parsing.
                    if (response.JSONString.Contains("LAST-LEVEL"))
                    {
                        replacedJSON = response.JSONString.Replace("LAST-LEVEL", "lastLevel");
                    }
                    else
                    {
                        replacedJSON = response.JSONString; 
                    }

                    GSEnumerable<LeaderboardDataResponse._LeaderboardData> entries = response.Data;

                    GSLeaderboardData result = JsonUtility.FromJson<GSLeaderboardData>(replacedJSON);

					APIManager.Instance.CompleteAPIAction(actionName, this, "", leaderboardShortCode, result);
                } else {
					APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
                }
            });
    }

    public void Start() {

    }
}
