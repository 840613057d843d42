/*
 * Asks the backend to delete the current player by logging a DELETE_PLAYER event, which takes no
 * arguments. It completes or fails the APIManager action depending on the response.
 */
using System.Collections.Generic;

public class GSDeletePlayerAPIProxy : IAPIProxy 
{
	private List<string> _interestedActions = new List<string>() { "backendDeletePlayer" };
	public List<string> interestedActions => _interestedActions;

	private int _instanceId;
	public int instanceId { get => _instanceId; set => _instanceId = value; }

	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        new GameSparks.Api.Requests.LogEventRequest()
            .SetEventKey("DELETE_PLAYER")
            .Send((response) => {
                if (!response.HasErrors) {
                    UnityEngine.Debug.Log("Player Deleted From GameSparks...");
					// The completion passes nothing beyond the action name and this proxy.
					APIManager.Instance.CompleteAPIAction(actionName, this);
                } else {
                    UnityEngine.Debug.LogError("Error Deleting Player...");
					APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
                }
            });
    }

    public void Start() {

    }
}
