/*
 * Asks the backend for the signed-in player's account details and reports the result to
 * APIManager. On success it builds a UserAccountDetails with the country code and user id and
 * completes the action with it. On error it fails the action with the error JSON.
 */
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class GSAccountDetailsAPIProxy : IAPIProxy
{
	/// <summary>
	/// This is the one action name this proxy handles. ReportAction receives that name back and
	/// passes it on to APIManager in both outcomes.
	/// </summary>
	private List<string> _interestedActions = new List<string>() { "backendAccountDetails" };
	public List<string> interestedActions => _interestedActions;

	private int _instanceId;
	public int instanceId { get => _instanceId; set => _instanceId = value; }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
		new GameSparks.Api.Requests.AccountDetailsRequest()
    		.Send((response) => {
    		    if (!response.HasErrors) {
					UserAccountDetails account = new UserAccountDetails();
                    // A missing or empty country is stored as "UNKNOWN", so countryCode is never
                    // left null or empty.
                    account.countryCode = string.IsNullOrEmpty(response.Location.Country) ? "UNKNOWN" : response.Location.Country;
                    account.userId = response.UserId;

                    APIManager.Instance.CompleteAPIAction(actionName, this, "", account);
                } else {
                    APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
                }
            });
    }

    public void Start()
    {

    }
}
