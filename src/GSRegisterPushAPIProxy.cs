/*
 * Registers a device push token with the backend for the given device OS. Both outcomes are only
 * logged; this proxy calls neither CompleteAPIAction nor FailAPIAction.
 */
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;

public class GSRegisterPushAPIProxy : IAPIProxy
{
	private List<string> _interestedActions = new List<string>() { "registerPushToken" };
	public List<string> interestedActions => _interestedActions;

	private int _instanceId;
	public int instanceId { get => _instanceId; set => _instanceId = value; }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
		// args[0] is the token and args[1] the OS name. Both casts throw if args has fewer than
		// two items or if either item is not a string.
		string deviceToken = (string)args[0];
		string deviceOS = (string) args[1];

		Debug.Log("GSRegisterPushAPIProxy; " + deviceOS + " try to register token: "+deviceToken);

        new PushRegistrationRequest()
			.SetPushId(deviceToken)
			.SetDeviceOS(deviceOS)
			.Send( ( response ) => {
			if (!response.HasErrors)
			{
				Debug.Log("GSRegisterPushAPIProxy; setup "+deviceOS+" GameSparks push notifications");
			}
			else
			{
				  Debug.Log("GSRegisterPushAPIProxy; failed setup "+deviceOS+" GameSparks push notifications, errors: "+response.Errors);
			}
		    });
    }

    public void Start() {

    }
}
