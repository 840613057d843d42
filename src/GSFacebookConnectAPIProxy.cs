/*
 * Handles BACKEND_AUTHENTICATE by sending the Facebook access token from args[0] to GameSparks as
 * a FacebookConnectRequest, then reporting success, or failure with the error JSON, back to
 * APIManager. Start subscribes a GameSparksAuthenticated handler that marks SocialManager as
 * authenticated. ReportAction removes that handler before sending, so it stays detached for later
 * authentications unless Start runs again.
 */
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine;

public class GSFacebookConnectAPIProxy:IAPIProxy
{
    private List<string> _interestedActions = new List<string>()
    {
        APIActionList.BACKEND_AUTHENTICATE
};

    private int _instanceId = 0;
    

    public List<string> interestedActions
    {
        get {return _interestedActions;}
    }
    
    public int instanceId
    {
        get {return _instanceId;}
        set {_instanceId = value;}
    }
    
    public void ReportAction (string actionName, BuildPlatform platform, params object[] args)
    {
	   GS.GameSparksAuthenticated -= HandleGameSparksAuthenticated;

		// args[0] must be present; a value that is not a string becomes a null token.
		string token = args[0] as string;

		Debug.Log("&&& GSFacebookConnectAPIProxy ReportAction");

		new FacebookConnectRequest()
			.SetAccessToken(token)
			.SetDoNotLinkToCurrentPlayer(false)
			.SetSwitchIfPossible(true)
			.Send((fbauth_response) => {
				// The callback captures actionName and this, so the reply is reported against the
				// same action and proxy that sent the request.
				if (!fbauth_response.HasErrors)
				{
					Singleton<APIManager>.Instance.CompleteAPIAction(actionName, this);
					Debug.Log("GameSparks Authenticated With Facebook");
				}
				else
				{
					Singleton<APIManager>.Instance.FailAPIAction(actionName, this,fbauth_response.Errors.JSON);
					Debug.Log("GameSparks Not Authenticated With Facebook");
				}
			
			});
    }
    
    void IAPIProxy.Start () {
	    GS.GameSparksAuthenticated += HandleGameSparksAuthenticated;
    }

    private void OnDestroy()
    {
	    GS.GameSparksAuthenticated -= HandleGameSparksAuthenticated;
    }
    
    void HandleGameSparksAuthenticated(string userId)
    {
	    Singleton<SocialManager>.Instance.SetGameSparksAuthentication(true, false);
    }
}
